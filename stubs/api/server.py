#!/usr/bin/env python3
"""Stand-in for every outside web service the launcher calls, on one local address.

Not the real services: a small in-memory server for tries and tests, seeded from a JSON data file.
  /api/      the project's web API (token login, users, permissions, password reset, save backups,
             server stats); the caller is known by "Authorization: token <key>".
  /files/    the file host: serves the files of the folder given with --files.
  /github/   GitHub's REST call repos/{owner}/{repo}/releases/latest, built from the data's releases
             (the digest and download address are computed from the served file).
  /discord/  Discord's REST calls GET/POST channels/{id}/messages, behind "Authorization: Bot <token>".

Usage: python3 server.py --port 8765 --data data.json --files folder
"""
import argparse
import datetime
import hashlib
import json
import os
import re
import secrets
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

LOCK = threading.Lock()


def now():
    return datetime.datetime.now(datetime.timezone.utc).isoformat().replace("+00:00", "Z")


class State:
    """Everything the server knows, loaded from the data file."""

    def __init__(self, data, files):
        self.files = os.path.abspath(files)
        self.permissions = {p["codename"]: p for p in data.get("permissions", [])}
        self.users = {}
        for user in data.get("users", []):
            self.users[user["username"]] = {
                "username": user["username"],
                "password": user["password"],
                "email": user.get("email", user["username"]),
                "is_staff": user.get("is_staff", False),
                "permissions": list(user.get("permissions", [])),
                "token": user.get("token") or secrets.token_hex(20),
            }
        self.backups = {b["save_id"]: dict(b) for b in data.get("backups", [])}
        self.services = data.get("services", [])
        self.releases = data.get("releases", {})
        self.discord = data.get("discord", {})
        self.messages = {}
        for channel, messages in self.discord.get("channels", {}).items():
            self.messages[channel] = [dict(m) for m in messages]
        self.reset_tokens = {}
        self.next_message = 1

    def user_by_token(self, header):
        parts = (header or "").split()
        if len(parts) != 2 or parts[0].lower() != "token":
            return None
        return next((u for u in self.users.values() if u["token"] == parts[1]), None)

    def public_user(self, user):
        perms = [self.permissions[c] for c in user["permissions"] if c in self.permissions]
        return {"username": user["username"], "user_permissions": perms}


def read_cpu():
    with open("/proc/stat") as f:
        values = [int(v) for v in f.readline().split()[1:]]
    return values[3] + values[4], sum(values)


def cpu_percent():
    idle1, total1 = read_cpu()
    time.sleep(0.1)
    idle2, total2 = read_cpu()
    total = total2 - total1
    return round(100.0 * (1 - (idle2 - idle1) / total), 1) if total else 0.0


def memory_percent():
    info = {}
    with open("/proc/meminfo") as f:
        for line in f:
            key, value = line.split(":")
            info[key] = int(value.split()[0])
    return round(100.0 * (info["MemTotal"] - info["MemAvailable"]) / info["MemTotal"], 1)


def running(name):
    for pid in os.listdir("/proc"):
        if pid.isdigit():
            try:
                with open(f"/proc/{pid}/comm") as f:
                    if f.read().strip() == name:
                        return True
            except OSError:
                pass
    return False


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    state = None

    def log_message(self, fmt, *args):
        print("stub:", fmt % args, flush=True)

    def send(self, status, body=None, content_type="application/json"):
        data = b"" if body is None else (body if isinstance(body, bytes) else json.dumps(body).encode())
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(data)

    def body(self):
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length else b""

    def form(self):
        raw = self.body().decode()
        if "json" in (self.headers.get("Content-Type") or ""):
            return json.loads(raw or "{}")
        return {k: v[0] for k, v in parse_qs(raw, keep_blank_values=True).items()}

    def route(self):
        path = self.path.split("?")[0]
        with LOCK:
            if path.startswith("/api/"):
                return self.api(path[len("/api/"):])
            if path.startswith("/files/"):
                return self.file(path[len("/files/"):])
            if path.startswith("/github/"):
                return self.github(path[len("/github/"):])
            if path.startswith("/discord/"):
                return self.discord(path[len("/discord/"):])
        self.send(404, {"detail": "Not found."})

    do_GET = do_POST = do_PUT = do_DELETE = do_HEAD = route

    # --- the project's API -------------------------------------------------------------------
    def api(self, path):
        s = self.state
        m = self.command
        if path == "api-token-auth/" and m == "POST":
            f = self.form()
            user = s.users.get(f.get("username", ""))
            if user and user["password"] == f.get("password"):
                return self.send(200, {"token": user["token"]})
            return self.send(400, {"non_field_errors": ["Unable to log in with provided credentials."]})
        if path == "reset-password/" and m == "POST":
            email = self.form().get("email", "")
            user = next((u for u in s.users.values() if email and email in (u["email"], u["username"])), None)
            if not user:
                return self.send(400, {"email": ["There is no active user associated with this e-mail address."]})
            token = secrets.token_hex(8)
            s.reset_tokens[token] = user["username"]
            print(f"stub: mail to {user['email']}: password reset token {token}", flush=True)
            return self.send(200, {"status": "OK"})
        if path == "reset-password/confirm/" and m == "POST":
            f = self.form()
            name = s.reset_tokens.pop(f.get("token", ""), None)
            if not name or name not in s.users or not f.get("password"):
                return self.send(400, {"detail": "The token is not valid."})
            s.users[name]["password"] = f["password"]
            return self.send(200, {"status": "OK"})
        if path == "v2/user" and m == "POST":
            f = self.form()
            if not f.get("username") or not f.get("password") or f["username"] in s.users:
                return self.send(400, {"username": ["A user with that username already exists or is empty."]})
            s.users[f["username"]] = {"username": f["username"], "password": f["password"], "email": f["username"],
                                      "is_staff": False, "permissions": [], "token": secrets.token_hex(20)}
            return self.send(201, s.public_user(s.users[f["username"]]))

        caller = s.user_by_token(self.headers.get("Authorization"))
        if caller is None:
            return self.send(401, {"detail": "Invalid token."})
        if path == "ResetToken/" and m == "GET":
            caller["token"] = secrets.token_hex(20)
            return self.send(200, {"token": caller["token"]})
        if path == "v2/user":
            if not caller["is_staff"]:
                return self.send(403, {"detail": "You do not have permission to perform this action."})
            if m == "GET":
                return self.send(200, [s.public_user(u) for u in s.users.values()])
            f = self.form()
            target = s.users.get(f.get("username", ""))
            perm = f.get("perm", "")
            if target is None or perm not in s.permissions:
                return self.send(400, {"detail": "Unknown user or permission."})
            if m == "PUT" and perm not in target["permissions"]:
                target["permissions"].append(perm)
            elif m == "DELETE" and perm in target["permissions"]:
                target["permissions"].remove(perm)
            return self.send(200, s.public_user(target))
        if path == "v2/user/username":
            if m == "GET":
                return self.send(200, s.public_user(caller))
            if m == "PUT":
                password = self.form().get("password")
                if not password:
                    return self.send(400, {"password": ["This field may not be blank."]})
                caller["password"] = password
                return self.send(200, s.public_user(caller))
            if m == "DELETE":
                del s.users[caller["username"]]
                return self.send(204)
        if path == "v2/Backups/List" and m == "GET":
            mine = [b for b in s.backups.values() if b.get("owner", caller["username"]) == caller["username"]]
            return self.send(200, [{k: b.get(k) for k in ("save_id", "name", "created_at", "Serveur", "alias", "restored_at")}
                                   for b in mine])
        match = re.fullmatch(r"v2/Backups/(\d+)", path)
        if match:
            backup = s.backups.get(int(match.group(1)))
            if backup is None or backup.get("owner", caller["username"]) != caller["username"]:
                return self.send(404, {"detail": "Not found."})
            if m == "PUT":
                backup["alias"] = self.form().get("name")
                return self.send(200, backup)
            if m == "DELETE":
                del s.backups[backup["save_id"]]
                return self.send(204)
            if m == "POST":
                backup["restored_at"] = now()
                print(f"stub: backup {backup['save_id']} ({backup['name']}) restored on {backup['Serveur']}", flush=True)
                return self.send(200, backup)
        if path == "v2/Serveur/" and m == "GET":
            return self.send(200, {"memory": memory_percent(), "cpu": cpu_percent(),
                                   "services": {name: running(name) for name in s.services}})
        self.send(404, {"detail": "Not found."})

    # --- file host ---------------------------------------------------------------------------
    def file(self, path):
        full = os.path.abspath(os.path.join(self.state.files, path))
        if not full.startswith(self.state.files + os.sep) or not os.path.isfile(full):
            return self.send(404, {"detail": "Not found."})
        with open(full, "rb") as f:
            self.send(200, f.read(), "application/octet-stream")

    # --- GitHub ------------------------------------------------------------------------------
    def github(self, path):
        match = re.fullmatch(r"repos/([^/]+/[^/]+)/releases/latest", path)
        release = self.state.releases.get(match.group(1)) if match else None
        if release is None:
            return self.send(404, {"message": "Not Found"})
        host = f"http://{self.headers.get('Host')}"
        assets = []
        for asset in release.get("assets", []):
            with open(os.path.join(self.state.files, asset["file"]), "rb") as f:
                digest = "sha256:" + hashlib.sha256(f.read()).hexdigest()
            assets.append({"name": asset["name"], "node_id": asset["node_id"],
                           "digest": asset.get("digest", digest),
                           "browser_download_url": f"{host}/files/{asset['file']}"})
        self.send(200, {"tag_name": release.get("tag_name", "latest"), "updated_at": release["updated_at"],
                        "assets": assets})

    # --- Discord -----------------------------------------------------------------------------
    def discord(self, path):
        s = self.state
        if self.headers.get("Authorization") != f"Bot {s.discord.get('bot_token')}":
            return self.send(401, {"message": "401: Unauthorized", "code": 0})
        match = re.fullmatch(r"channels/([^/]+)/messages", path)
        if not match:
            return self.send(404, {"message": "Unknown route"})
        messages = s.messages.setdefault(match.group(1), [])
        if self.command == "GET":
            return self.send(200, sorted(messages, key=lambda x: x["timestamp"], reverse=True))
        if self.command == "POST":
            f = self.form()
            message = {"id": str(s.next_message), "channel_id": match.group(1), "timestamp": now(),
                       "content": f.get("content", ""), "embeds": f.get("embeds", []),
                       "author": {"id": "1", "username": s.discord.get("bot_name", "Jalmeto"), "bot": True}}
            s.next_message += 1
            messages.append(message)
            return self.send(200, message)
        self.send(405, {"message": "405: Method Not Allowed"})


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8765)
    parser.add_argument("--data", default=os.path.join(os.path.dirname(__file__), "data.json"))
    parser.add_argument("--files", default=os.path.join(os.path.dirname(__file__), "files"))
    args = parser.parse_args()
    with open(args.data) as f:
        Handler.state = State(json.load(f), args.files)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print(f"stub: listening on http://127.0.0.1:{server.server_address[1]}/", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
