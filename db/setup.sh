#!/usr/bin/env bash
# Instaluje (gdy go brak) i uruchamia MariaDB, po czym laduje schemat bazy BackEnd.
set -e
cd "$(dirname "$0")"
if ! dpkg -s mariadb-server >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb -u root < schema.sql
