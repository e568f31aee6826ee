#!/bin/bash
# Starts the program: installs what is missing, builds, starts MariaDB (scripts/start-db.sh),
# fastcgi-mono-server4 on the application root (the repository root) and nginx on 127.0.0.1,
# then prints the address. Running it again restarts mono and nginx with a fresh build.
# Settings: PORT (nginx, default 8080), MONO_PORT (fastcgi, default 9100), DB_PORT (MariaDB, default 3307).
set -e
cd "$(dirname "$0")/.."
root=$(pwd)
data=$root/.data
port=${PORT:-8080}
monoport=${MONO_PORT:-9100}
export MONO_IOMAP=all

bash scripts/install.sh
dotnet build Lanravia.Member.csproj -nologo -v q
bash scripts/start-db.sh

mkdir -p "$data/nginx"
[ -f "$data/mono.pid" ] && kill "$(cat "$data/mono.pid")" 2>/dev/null && sleep 1
[ -f "$data/nginx/nginx.pid" ] && kill "$(cat "$data/nginx/nginx.pid")" 2>/dev/null && sleep 1

nohup fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$monoport >"$data/mono.log" 2>&1 &
echo $! > "$data/mono.pid"

sed -e "s#@ROOT@#$root#g" -e "s#@DATA@#$data/nginx#g" -e "s#@PORT@#$port#g" -e "s#@MONO_PORT@#$monoport#g" \
    scripts/nginx.conf.template > "$data/nginx/nginx.conf"
nginx -c "$data/nginx/nginx.conf" -p "$data/nginx"

# the first request starts the application (table creation, routes); wait for it
for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/admin/login" || true)
    [ "$code" = "200" ] && break
    sleep 1
done
echo "Running at http://127.0.0.1:$port/"
echo "Admin: http://127.0.0.1:$port/manager/1/Member_Manager/MemberUsersList (sign-in page /admin/login)"
