#!/bin/sh
# Starts a throwaway PostgreSQL 15 cluster for the tests: 127.0.0.1:${PGPORT:-5433}, user postgres, trust auth.
# Installs Debian's postgresql when missing. Safe to run again: an already running cluster is left as it is.
set -e
PGPORT=${PGPORT:-5433}
PGDATA=${PGDATA:-/tmp/renridor-pg}
BIN=/usr/lib/postgresql/15/bin
if [ ! -x $BIN/postgres ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
if [ "$(id -u)" = 0 ]; then AS="runuser -u postgres --"; else AS=""; fi
if [ ! -f "$PGDATA/PG_VERSION" ]; then
    mkdir -p "$PGDATA"
    [ -n "$AS" ] && chown postgres "$PGDATA"
    $AS $BIN/initdb -D "$PGDATA" -U postgres -A trust >/dev/null
fi
if ! $AS $BIN/pg_ctl -D "$PGDATA" status >/dev/null 2>&1; then
    $AS $BIN/pg_ctl -D "$PGDATA" -l "$PGDATA/server.log" -w \
        -o "-h 127.0.0.1 -p $PGPORT -k /tmp -N 300" start >/dev/null
fi
$BIN/pg_isready -h 127.0.0.1 -p "$PGPORT"
