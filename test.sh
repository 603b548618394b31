#!/usr/bin/env bash
# Builds and runs the tests against a freshly loaded database and the started host, then stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
. host/settings.sh
LOG=/tmp/wcfhumanity-host.log
FRESH_DB=1 ./start.sh > "$LOG" 2>&1 &
host=$!
trap 'kill $host 2>/dev/null || true; wait $host 2>/dev/null || true' EXIT
until curl -s -o /dev/null -f "http://127.0.0.1:$PORT/Service1.svc"; do
    kill -0 $host 2>/dev/null || { cat "$LOG"; exit 1; }
    sleep 2
done
WCFHUMANITY_URL="http://127.0.0.1:$PORT" dotnet test tests
