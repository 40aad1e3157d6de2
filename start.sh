#!/usr/bin/env bash
# The start: builds, starts the game server's stand-in on 127.0.0.1, and plays the game with the proxy
# setting pointing every URL the game names at it. Arguments go to the game (a scene to play instead).
cd "$(dirname "$0")" || exit 1
dotnet build Game.sln -v q -nologo -clp:ErrorsOnly >&2 || exit 1
PORT=${GAME_SERVER_PORT:-8765}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
http_proxy=http://127.0.0.1:$PORT dotnet example/bin/Debug/net10.0/Example.dll "$@"
