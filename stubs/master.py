#!/usr/bin/env python3
# Stand-in for a master server: serves over HTTP on 127.0.0.1, at any path, an "addserver <IP>" line
# for each address given. Usage: master.py PORT ADDRESS...
import http.server
import sys


class ServerList(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        body = "".join("addserver %s\n" % address for address in sys.argv[2:]).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), ServerList).serve_forever()
