#!/usr/bin/env bash
# Builds everything, starts the stand-ins from stubs/ and runs every test under Mono (xvfb-run gives
# the WinForms tests a display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Renrivan.slnx
source stubs/standins.sh
xvfb-run -a dotnet test tests/Renrivan.Tests --no-build
