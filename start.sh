#!/usr/bin/env bash
# Starts the installer against the stand-ins from stubs/ (under xvfb-run when there is no display).
# Arguments go to the SharePoint stand-in, for example --no-approve.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Renrivan.slnx
source stubs/standins.sh "$@"
installer=src/SharePoint/Installer/bin/Debug/net48/RenrivanDeploymentToolkit.exe
sed -i 's#https://licensing.vendor.example/#https://localhost:18443/#g' "$installer.config"
if [ -n "${DISPLAY:-}" ]; then
    mono "$installer"
else
    xvfb-run -a mono "$installer"
fi
