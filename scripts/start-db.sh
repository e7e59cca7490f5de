#!/usr/bin/env bash
# Starts the PostgreSQL server that nhibernate.config.xml names (localhost:5433) in a data folder of
# its own, and makes its login and database; running it again does no harm.
set -eu
ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || { apt-get update && apt-get install -y postgresql; }
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
data=/var/tmp/nhibernateusingapp-pg
as_postgres() { runuser -u postgres -- "$@"; }
if [ ! -f "$data/PG_VERSION" ]; then
    mkdir -p "$data" && chown postgres "$data"
    as_postgres "$bin/initdb" -D "$data" -A trust -U postgres >/dev/null
fi
as_postgres "$bin/pg_ctl" -D "$data" status >/dev/null ||
    as_postgres "$bin/pg_ctl" -D "$data" -o "-p 5433 -k /tmp" -l "$data/server.log" -w start >/dev/null
sql() { as_postgres "$bin/psql" -h /tmp -p 5433 -U postgres -d postgres -tAc "$1"; }
[ "$(sql "SELECT 1 FROM pg_roles WHERE rolname = 'library'")" = 1 ] || sql "CREATE ROLE library LOGIN"
[ "$(sql "SELECT 1 FROM pg_database WHERE datname = 'library'")" = 1 ] || sql "CREATE DATABASE library OWNER library"
