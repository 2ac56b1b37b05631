#!/usr/bin/env bash
# Prepara o banco local do TELVOVIO.Calc (como root): sobe o cluster PostgreSQL 15 quando está
# parado, cria o papel e o banco telvovio quando faltam e carrega db/schema.sql. Pode rodar de novo.
set -euo pipefail
cd "$(dirname "$0")"

pg_lsclusters -h | grep -q '^15 \+main ' || pg_createcluster 15 main
pg_lsclusters -h | grep -q '^15 \+main .* online' || pg_ctlcluster 15 main start

psql_pg() { runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 "$@"; }
psql_pg -c "DO \$\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'telvovio') THEN CREATE ROLE telvovio LOGIN PASSWORD 'telvovio'; END IF; END \$\$;"
psql_pg -tAc "SELECT 1 FROM pg_database WHERE datname = 'telvovio'" | grep -q 1 || psql_pg -c "CREATE DATABASE telvovio OWNER telvovio"
psql_pg -d telvovio -c "SET ROLE telvovio" -f schema.sql
