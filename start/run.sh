#!/usr/bin/env bash
# Starts the backend replacement on 127.0.0.1 and the program with its console (commands on stdin).
set -euo pipefail
cd "$(dirname "$0")/.."
port=${SERVER_PORT:-8080}
content=${SERVER_CONTENT:-content}
mkdir -p "$content"
dotnet build stubs/Server/Server.csproj --nologo -v q >/dev/null
dotnet build start/Start.csproj --nologo -v q >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" "$content" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
SERVER_URL=http://127.0.0.1:$port dotnet start/bin/Debug/net10.0/Start.dll
