#!/usr/bin/env bash
# Starts the game: the game server stand-in on this machine, then the host running the boot scene.
# Options are passed to the host (--seconds N: simulated seconds to run, default 120).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj -v q -nologo
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo
PORT="${GAME_SERVER_PORT:-8085}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
for _ in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.1; done
# The game's server, time server and tuning sheet host names (as the code holds them), sent to the stand-in.
export GAME_HOSTS="${GAME_HOSTS:-game-server.example=127.0.0.1:$PORT,time.example=127.0.0.1:$PORT,docs.google.com=127.0.0.1:$PORT}"
export GAME_PREFS="${GAME_PREFS:-$HOME/.tank-game/playerprefs.json}"
dotnet example/bin/Debug/net10.0/Example.dll "$@"
