#!/bin/bash
# Starts MariaDB with its own data folder (.data/mysql) on 127.0.0.1:${DB_PORT:-3307} and creates the database
# and user that Web.config's connection string names. Does nothing when it is already running.
set -e
cd "$(dirname "$0")/.."
root=$(pwd)/.data
port=${DB_PORT:-3307}
mkdir -p "$root"
if ! mariadb-admin --socket="$root/mysql.sock" ping >/dev/null 2>&1; then
    if [ ! -d "$root/mysql/mysql" ]; then
        mariadb-install-db --user=root --datadir="$root/mysql" --auth-root-authentication-method=socket >/dev/null
    fi
    mariadbd --user=root --datadir="$root/mysql" --socket="$root/mysql.sock" --port="$port" \
        --bind-address=127.0.0.1 --pid-file="$root/mysql.pid" --log-error="$root/mysql.log" \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci >/dev/null 2>&1 &
    for i in $(seq 1 60); do
        mariadb-admin --socket="$root/mysql.sock" ping >/dev/null 2>&1 && break
        sleep 1
    done
fi
mariadb --socket="$root/mysql.sock" -u root -e "CREATE DATABASE IF NOT EXISTS lanravia CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'lanravia'@'127.0.0.1' IDENTIFIED BY 'lanravia';
CREATE USER IF NOT EXISTS 'lanravia'@'localhost' IDENTIFIED BY 'lanravia';
GRANT ALL ON *.* TO 'lanravia'@'127.0.0.1'; GRANT ALL ON *.* TO 'lanravia'@'localhost';"
