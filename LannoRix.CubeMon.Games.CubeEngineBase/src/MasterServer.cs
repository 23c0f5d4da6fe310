using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace LannoRix.CubeMon.Games.CubeEngineBase {
    /// <summary>
    /// a typical master server implementation supporting any addserver responsive Uri
    /// </summary>
    public class MasterServer : IMasterServer {
        /// <summary>
        /// the Uri reference to the server list
        /// </summary>
        private Uri uri;
        /// <summary>
        /// the Uri reference to the server list
        /// </summary>
        public Uri MasterUri {
            get { return uri; }
            set { uri = value; }
        }

        /// <summary>
        /// the default port to connect to the servers, e.g. if assuming the master server responds localhost:28765, the real adress of the server is probably a :28763 (competition)
        /// </summary>
        private Int32 defaultPort;
        /// <summary>
        /// the default port to connect to the servers, e.g. if assuming the master server responds localhost:28765, the real adress of the server is probably a :28763 (competition)
        /// </summary>
        public Int32 DefaultPort {
            get { return defaultPort; }
            set { defaultPort = value; }
        }
       
        /// <summary>
        /// constructs a new MasterServer instance
        /// </summary>
        public MasterServer() { }
        /// <summary>
        /// constructs a new MasterServer instance
        /// </summary>
        /// <param name="masterUri">the uri that returns the list of servers</param>
        /// <param name="defaultPort">the default port to connect to the servers, e.g. if assuming the master server responds localhost:28765, the real adress of the server is probably a :28763 (competition)</param>
        public MasterServer (Uri masterUri, int defaultPort) {
            this.MasterUri = masterUri;
            this.DefaultPort = defaultPort;            
        }

        /// <summary>
        /// fetches the addservers from the MasterUri and parses them
        /// </summary>
        /// <returns>the list of IPEndPoints which can be returned by servers, or <tt>null</tt> if the master server could not be reached</returns>
        /// <exception cref="System.InvalidOperationException">the MasterUri is not set</exception>
        /// <exception cref="System.ApplicationException">unexpected abort while processing</exception>
        public IPEndPoint[] GetServerAddresses() {
            // A null Uri is a usage error that throws, unlike an unreachable server, which returns
            // null.
            if (uri == null)
                throw new InvalidOperationException("the Uri has not been set");

            HttpWebResponse response;
            try {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

                // Any request failure, including an HTTP error status, makes this method return
                // null instead of throwing.
                response = (HttpWebResponse)request.GetResponse();
            } catch (Exception) {
                return null;
            }

            Stream stream;
            StreamReader reader;
            try {
                stream = response.GetResponseStream();
                reader = new StreamReader(stream);
            } catch (Exception e) {
                response.Close();
                throw new ApplicationException("Could not handle the data retrieved from the Master Server", e);
            }

            List<IPEndPoint> addresses = new List<IPEndPoint>();

            String line;
            // The pattern matches only lines that start exactly with "addserver " and captures the
            // next token, which is the address without a port.
            System.Text.RegularExpressions.Regex parser = new System.Text.RegularExpressions.Regex("^addserver (?<server>\\S+)",
                                                                                                   System.Text.RegularExpressions.RegexOptions.Compiled);
            // The loop body runs before the EndOfStream check, and a null line also ends the loop,
            // so an empty response gives an empty array, not null.
            // Disposing the reader closes the response stream, which gives the connection back,
            // also when reading fails.
            using (reader)
                do {
                    line = reader.ReadLine();
                    if (line == null) break;

                    // check if the line is an addserver entry
                    System.Text.RegularExpressions.Match parsed = parser.Match(line);
                    if (parsed.Success) { // then fetch the server string
                        // create endpoint from server string
                        IPEndPoint server;
                        try {
                            // Any port on the line is ignored and defaultPort is always used, while a
                            // token that is not a plain IP address, such as a host name, is skipped.
                            server = new IPEndPoint(IPAddress.Parse(parsed.Groups["server"].Value), defaultPort);
                            addresses.Add(server);
                        }
                        catch (FormatException) { /* server string is not an IP address */ }
                        catch (ArgumentNullException) { }
                    }
                } while (!reader.EndOfStream);

            return addresses.ToArray();
        } // end parser
    } // end master server
}
