#!/usr/bin/env bash
# The README's test command: builds everything and runs all the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet test Weldavia.sln
