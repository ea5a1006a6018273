#!/usr/bin/env bash
# Starts the game: the game server stand-in on this machine, then the host running the boot scene.
# Options are passed to the host (--seconds N: simulated seconds to run, default 120).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx -v q -nologo
PORT="${GAME_SERVER_PORT:-8085}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
sleep 1
# The game's server, time server and tuning sheet host names, sent to the stand-in on this machine.
export GAME_HOSTS="${GAME_HOSTS:-$(cat stubs/GameServer/hosts.txt | sed "s/\$/=127.0.0.1:$PORT/" | paste -sd,)}"
export GAME_PREFS="${GAME_PREFS:-$HOME/.tank-game/playerprefs.json}"
dotnet example/bin/Debug/net10.0/Example.dll "$@"
