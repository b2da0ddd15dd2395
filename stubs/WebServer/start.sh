#!/usr/bin/env bash
# Starts the web server stand-in on port 80 in the background (data folder /var/tmp/webserver) unless it
# already answers there, and maps the *.example host names to this machine in /etc/hosts where missing.
set -e
cd "$(dirname "$0")/../.."
for name in updates.example statistics.example; do
  grep -qw "$name" /etc/hosts || echo "127.0.0.1 $name" >> /etc/hosts
done
up() { curl -sf -m 2 -o /dev/null http://updates.example/RMM/Resources/LT_DEPENDENCY/601/SOLVEREN_Definitions.rpt; }
up && exit 0
dotnet build stubs/WebServer/WebServer.csproj -v q -nologo >/dev/null
(setsid mono stubs/WebServer/bin/Debug/net48/WebServer.exe 80 GarmeVio/src/Properties/Resources/dependencies.xml \
  /var/tmp/webserver >/var/tmp/webserver.log 2>&1 &)
for i in $(seq 30); do up && exit 0; sleep 1; done
echo "The web server stand-in did not start (/var/tmp/webserver.log)" >&2
exit 1
