#!/usr/bin/env bash
# Starts the stand-in server on 127.0.0.1:8480, then the launcher (on $DISPLAY, else under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/GameClient -v q -nologo
dotnet build stubs/StandInServer -v q -nologo
dotnet build AppLauncher -v q -nologo
mkdir -p stubs/site/updates/current/Game
cp stubs/GameClient/bin/Debug/net48/GameClient.exe stubs/site/updates/current/Game/
mono stubs/StandInServer/bin/Debug/net48/StandInServer.exe --root stubs/site --port 8480 &
server=$!
trap 'kill $server' EXIT
sleep 2
if [ -n "${DISPLAY:-}" ]; then
    mono AppLauncher/bin/Debug/net48/AppLauncher.exe
else
    xvfb-run -a mono AppLauncher/bin/Debug/net48/AppLauncher.exe
fi
