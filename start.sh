#!/usr/bin/env bash
# Builds the FOG server stand-in and the example, starts the server on this machine in the background, runs the
# example against it through WWW_HOST, and stops the server when the example ends.
# Usage: bash start.sh [WIDTH HEIGHT [SOURCE_VALUE]]   (commands on standard input)
set -e
cd "$(dirname "$0")"
port=${FOG_PORT:-8090}
dotnet build stubs/FogServer/FogServer.csproj -nologo -v q >&2
dotnet build example/Example.csproj -nologo -v q >&2
mono stubs/FogServer/bin/Debug/net48/FogServer.exe "$port" stubs/FogServer/users.json >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.1; done
WWW_HOST=127.0.0.1:$port mono example/bin/Debug/net48/Example.exe "$@"
