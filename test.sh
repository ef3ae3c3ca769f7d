#!/usr/bin/env bash
# Builds everything and runs every test under Mono (xvfb-run gives the WinForms tests a display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Renrivan.sln
xvfb-run -a dotnet test tests/Renrivan.Tests --no-build
