#!/usr/bin/env bash
# The README's test command: builds everything, starts the SQL Server stand-in on 127.0.0.1 with a fresh
# data folder, runs all the tests, and stops the stand-in again.
set -euo pipefail
cd "$(dirname "$0")/.."
port=14330  # the port of tests/Library.Tests/App.config
dotnet build Weldavia.sln
data=$(mktemp -d)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$port" sql/schema.sql "$data" > "$data/standin.log" 2>&1 &
standin=$!
trap 'kill $standin 2>/dev/null; rm -rf "$data"' EXIT
for _ in $(seq 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done
dotnet test Weldavia.sln --no-build
