#!/usr/bin/env bash
# Starts the SQL Server stand-in and the example site on 127.0.0.1 and prints the addresses to open;
# Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-8080}
dotnet build Weldavia.sln > /dev/null
data=$(mktemp -d)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 sql/schema.sql "$data" &
standin=$!
mono stubs/WebHost/bin/Debug/net48/WebHost.exe "$port" examples &
webhost=$!
trap 'kill $standin $webhost 2>/dev/null; rm -rf "$data"' EXIT INT TERM
cat <<TEXT
Open:
  http://127.0.0.1:$port/Home/SignIn?id=7&name=Tester  signs in (session, forms ticket) and keeps a cookie
  http://127.0.0.1:$port/Home/Me                       who am I: UIdentity, Current and the cookie
  http://127.0.0.1:$port/Home/Forget                   sets a whole cookie and deletes the kept one
  http://127.0.0.1:$port/Home/Code                     a partial view rendered to a string, with Html.ValidateImage
  http://127.0.0.1:$port/Home/Order                    creates a tour order and pays for it
TEXT
wait
