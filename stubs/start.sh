#!/usr/bin/env bash
# Starts the launcher on http://127.0.0.1:5000 with its stand-ins (see README):
# the web services stand-in (stubs/api) on 127.0.0.1:8765, the Discord client stand-in
# (stubs/discord) on $XDG_RUNTIME_DIR/discord-ipc-0, and stubs/bin on PATH.
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
port=${STUB_PORT:-8765}
files=${STUB_FILES:-$root/stubs/api/files}
[ -f "$files/starbound/version.json" ] || python3 "$root/stubs/api/demo_files.py" "$files" "http://127.0.0.1:$port/"

export JALMETO_API_URL=${JALMETO_API_URL:-http://127.0.0.1:$port/api/}
export JALMETO_STARBOUND_URL=${JALMETO_STARBOUND_URL:-http://127.0.0.1:$port/files/starbound/version.json}
export GITHUB_API_URL=${GITHUB_API_URL:-http://127.0.0.1:$port/github/}
export DISCORD_API_URL=${DISCORD_API_URL:-http://127.0.0.1:$port/discord/}
export DISCORD_CHANNEL_ID=${DISCORD_CHANNEL_ID:-100}
export DISCORD_BOT_TOKEN=${DISCORD_BOT_TOKEN:-stub-bot-token}
export PATH="$root/stubs/bin:$PATH"
# Its own folder, so a real Discord client's socket is never touched.
export XDG_RUNTIME_DIR=$(mktemp -d)

python3 "$root/stubs/api/server.py" --port "$port" --data "${STUB_DATA:-$root/stubs/api/data.json}" --files "$files" &
pids=$!
python3 "$root/stubs/discord/presence.py" "$XDG_RUNTIME_DIR" &
pids="$pids $!"
trap 'kill $pids 2>/dev/null' EXIT
sleep 1
# With arguments, they are the command to run instead (e.g. node stubs/electron/main.js).
if [ $# -gt 0 ]; then "$@"; else dotnet run --project "$root/Jalmeto"; fi
