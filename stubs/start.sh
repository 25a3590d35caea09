#!/bin/bash
# README command 2: builds, starts the BaseLinker and operator web API stand-ins on 127.0.0.1 and the
# Android host stand-in, which launches TalveDex.Droid.SplashActivity with the app's settings
# pointing at them. Type the host's commands (scan, otg, camera, answer, quit) on standard input.
cd "$(dirname "$0")/.."
dotnet build TalveDex.sln -v q -nologo >/dev/null || exit 1
mono stubs/BaseLinkerServer/bin/Debug/net48/BaseLinkerServer.exe --port 8081 &
mono stubs/OperatorApiServer/bin/Debug/net48/OperatorApiServer.exe --port 8082 --baselinker http://127.0.0.1:8081/connector.php &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
sleep 2
TALVEDEX_API_URL=http://127.0.0.1:8082 ANDROID_MANUFACTURER=${ANDROID_MANUFACTURER:-zebra technologies} \
  mono stubs/AndroidHost/bin/Debug/net48/AndroidHost.exe
