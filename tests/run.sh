#!/usr/bin/env bash
# The README's test command: builds everything, starts the SQL Server stand-in (127.0.0.1:14330, the port
# of tests/Library.Tests/App.config and examples/Web.config) with a fresh data folder and the example site
# (127.0.0.1:18080), runs all the tests, and stops both again.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Weldavia.sln
data=$(mktemp -d)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 sql/schema.sql "$data" > "$data/standin.log" 2>&1 &
standin=$!
mono stubs/WebHost/bin/Debug/net48/WebHost.exe 18080 examples > "$data/webhost.log" 2>&1 &
webhost=$!
trap 'kill $standin $webhost 2>/dev/null; rm -rf "$data"' EXIT
for port in 14330 18080; do
  for _ in $(seq 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.2
  done
done
dotnet test Weldavia.sln --no-build
