#!/usr/bin/env python3
"""Stand-in for the local notice service that OrderSync.msgsend writes to: it listens on
TCP 127.0.0.1:19730 and prints each message (raw UTF-8, one connection a message) on a line."""
import socketserver


class Notice(socketserver.StreamRequestHandler):
    def handle(self):
        print(self.rfile.read().decode("utf-8"), flush=True)


socketserver.TCPServer.allow_reuse_address = True
with socketserver.ThreadingTCPServer(("127.0.0.1", 19730), Notice) as server:
    server.serve_forever()
