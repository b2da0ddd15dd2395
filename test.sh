#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, MariaDB, curl, xdotool), starts the database and the web server stand-in,
# builds and runs the tests.
set -e
cd "$(dirname "$0")"
need=""
for p in mono-complete libgdiplus xvfb xauth mariadb-server curl xdotool; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
bash stubs/LabTech/db.sh 3306
bash stubs/WebServer/start.sh
export MONO_IOMAP=all
xvfb-run -a dotnet test tests/Tests.csproj "$@"
