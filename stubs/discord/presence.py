#!/usr/bin/env python3
"""Stand-in for the Discord desktop client's local RPC socket, which the DiscordRichPresence
package talks to: listens on discord-ipc-0 in $XDG_RUNTIME_DIR (else $TMPDIR, else /tmp), answers
the handshake with READY and each command with its result, and prints every presence it receives.
Not Discord: nothing is shown anywhere.

Usage: python3 presence.py [FOLDER]
"""
import json
import os
import socket
import struct
import sys
import threading

HANDSHAKE, FRAME, CLOSE, PING, PONG = 0, 1, 2, 3, 4


def receive(conn, size):
    data = b""
    while len(data) < size:
        chunk = conn.recv(size - len(data))
        if not chunk:
            return None
        data += chunk
    return data


def send(conn, op, payload):
    data = json.dumps(payload).encode()
    conn.sendall(struct.pack("<II", op, len(data)) + data)


def client(conn):
    with conn:
        while True:
            header = receive(conn, 8)
            if header is None:
                return
            op, length = struct.unpack("<II", header)
            payload = json.loads(receive(conn, length) or b"{}")
            if op == HANDSHAKE:
                print(f"presence: handshake from application {payload.get('client_id')}", flush=True)
                send(conn, FRAME, {"cmd": "DISPATCH", "evt": "READY", "nonce": None, "data": {
                    "v": 1,
                    "config": {"cdn_host": "cdn.discordapp.com", "api_endpoint": "//discord.com/api", "environment": "production"},
                    "user": {"id": "1", "username": "stand-in", "discriminator": "0001", "avatar": None, "flags": 0, "premium_type": 0}}})
            elif op == FRAME:
                cmd = payload.get("cmd")
                data = {}
                if cmd == "SET_ACTIVITY":
                    data = payload.get("args", {}).get("activity") or {}
                    print("presence: " + json.dumps(data, sort_keys=True), flush=True)
                send(conn, FRAME, {"cmd": cmd, "evt": None, "nonce": payload.get("nonce"), "data": data})
            elif op == PING:
                send(conn, PONG, payload)
            elif op == CLOSE:
                return


def main():
    folder = sys.argv[1] if len(sys.argv) > 1 else os.environ.get("XDG_RUNTIME_DIR") or os.environ.get("TMPDIR") or "/tmp"
    path = os.path.join(folder, "discord-ipc-0")
    if os.path.exists(path):
        os.unlink(path)
    server = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
    server.bind(path)
    server.listen()
    print(f"presence: listening on {path}", flush=True)
    while True:
        conn, _ = server.accept()
        threading.Thread(target=client, args=(conn,), daemon=True).start()


if __name__ == "__main__":
    main()
