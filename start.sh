#!/usr/bin/env bash
# Starts the site on 127.0.0.1: installs what is missing, starts MariaDB (for SQL Server), loads the schema,
# builds, and runs fastcgi-mono-server4 behind nginx (for IIS), in the foreground until stopped.
# FRESH_DB=1 drops the database before loading the schema.
set -euo pipefail
cd "$(dirname "$0")"
. host/settings.sh
SITE=$PWD/src/wcfhumanity
RUN=/tmp/wcfhumanity-host
FASTCGI=127.0.0.1:9000

missing=""
for p in mono-complete mono-fastcgi-server4 nginx mariadb-server; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

pids=()
stop() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; done; wait; }
trap stop EXIT
trap 'exit 130' INT TERM

if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    mariadbd --user=mysql & pids+=($!)
    until mariadb-admin ping >/dev/null 2>&1; do sleep 1; done
fi
if [ "${FRESH_DB:-0}" = 1 ]; then mariadb -e "DROP DATABASE IF EXISTS wcfhumanity"; fi
mariadb -e "CREATE DATABASE IF NOT EXISTS wcfhumanity;
    CREATE USER IF NOT EXISTS 'wcfhumanity'@'%' IDENTIFIED BY 'wcfhumanity';
    GRANT ALL ON wcfhumanity.* TO 'wcfhumanity'@'%';"
mariadb wcfhumanity < "$SITE/App_Data/wcfhumanity.sql"

dotnet build "$SITE/wcfhumanity.csproj"

rm -rf "$RUN" && mkdir -p "$RUN"
sed -e "s|@PORT@|$PORT|" -e "s|@SITE@|$SITE|" -e "s|@FASTCGI@|$FASTCGI|" -e "s|@RUN@|$RUN|g" host/nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" & pids+=($!)
fastcgi-mono-server4 /applications=/:"$SITE"/ /socket=tcp:"$FASTCGI" & pids+=($!)
echo "wcfhumanity: http://127.0.0.1:$PORT/EventService.svc and /Service1.svc"
wait
