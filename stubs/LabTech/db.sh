#!/usr/bin/env bash
# Starts a MariaDB server for the host stand-in (database labtech, lower_case_table_names=1,
# user labtech/labtech) and loads the host's tables. Usage: db.sh [PORT] [DATADIR]
set -e
PORT=${1:-3306}
DIR=${2:-/var/tmp/labtech-db-$PORT}
here=$(cd "$(dirname "$0")" && pwd)
if ! mariadb-admin --protocol=tcp -h127.0.0.1 -P"$PORT" -ulabtech -plabtech ping >/dev/null 2>&1; then
  if [ ! -d "$DIR/mysql" ]; then
    mkdir -p "$DIR"
    mariadb-install-db --user=root --datadir="$DIR" >"$DIR/install.log" 2>&1
  fi
  (setsid mariadbd --user=root --datadir="$DIR" --port="$PORT" --socket="$DIR/mysqld.sock" \
    --pid-file="$DIR/mysqld.pid" --bind-address=127.0.0.1 --lower_case_table_names=1 \
    --skip-log-bin --group_concat_max_len=1048576 >"$DIR/server.log" 2>&1 &)
  for i in $(seq 60); do mariadb-admin --socket="$DIR/mysqld.sock" ping >/dev/null 2>&1 && break; sleep 1; done
  mariadb --socket="$DIR/mysqld.sock" -e "CREATE USER IF NOT EXISTS 'labtech'@'%' IDENTIFIED BY 'labtech';
    CREATE USER IF NOT EXISTS 'labtech'@'localhost' IDENTIFIED BY 'labtech';
    GRANT ALL ON *.* TO 'labtech'@'%' WITH GRANT OPTION; GRANT ALL ON *.* TO 'labtech'@'localhost' WITH GRANT OPTION;"
fi
mariadb --protocol=tcp -h127.0.0.1 -P"$PORT" -ulabtech -plabtech < "$here/host.sql"
