#!/usr/bin/env python3
# Stand-in for a Cube or ActionCube game server: answers the info query on a loopback address and UDP
# port until stopped, with the values given, encoded the way the clients decode them: the query's
# first byte echoed, then each field; for Cube all after the first byte XORed with 0x61.
# Usage: gameserver.py cube ADDRESS PORT PROTOCOL MODE CLIENTS MINUTES MAP DESCRIPTION
#        gameserver.py actioncube ADDRESS PORT PROTOCOL MODE CLIENTS MINUTES MAP DESCRIPTION MAXCLIENTS [GAMEPORT]
import socket
import struct
import sys


def encode(value):
    if isinstance(value, str):
        return b"".join(encode(character) for character in value.encode()) + b"\0"
    if 0 <= value < 0x80:
        return bytes([value])
    if 0 <= value < 0x10000:
        return b"\x80" + struct.pack("<H", value)
    return b"\x81" + struct.pack("<i", value)


game, address, port = sys.argv[1], sys.argv[2], int(sys.argv[3])
fields = [int(value) for value in sys.argv[4:8]] + sys.argv[8:10] + [int(value) for value in sys.argv[10:]]
listener = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
listener.bind((address, port))
while True:
    query, sender = listener.recvfrom(256)
    reply = b"".join(encode(field) for field in fields)
    if game == "cube":
        reply = bytes(byte ^ 0x61 for byte in reply)
    listener.sendto(query[:1] + reply, sender)
