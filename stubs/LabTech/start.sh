#!/usr/bin/env bash
# Starts the host stand-in with both plug-ins: no argument opens the Control Center window,
# `sync` and `daily` run the background syncs.
set -e
root=$(cd "$(dirname "$0")/../.." && pwd)
bash "$root/stubs/LabTech/db.sh" 3306
bash "$root/stubs/WebServer/start.sh"
dotnet build "$root/stubs/LabTech/Host/Host.csproj" -v q -nologo >/dev/null
dotnet build "$root/QuasaRa/QuasaRa.csproj" -v q -nologo >/dev/null
export LT_PLUGINS="$root/QuasaRa/bin/Debug/net48"
if [ -f "$root/GarmeVio/GarmeVio.csproj" ] && dotnet build "$root/GarmeVio/GarmeVio.csproj" -v q -nologo >/dev/null; then
  LT_PLUGINS="$root/GarmeVio/bin/Debug/net48:$LT_PLUGINS"
fi
export MONO_IOMAP=all
host="$root/stubs/LabTech/Host/bin/Debug/net48/LabTechHost.exe"
if [ -z "$DISPLAY" ] && [ -z "$1" ]; then exec xvfb-run -a mono "$host" "$@"; fi
exec mono "$host" "$@"
