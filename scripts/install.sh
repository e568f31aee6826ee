#!/bin/bash
# Installs with apt-get the Debian packages the program needs, only those that are missing.
set -e
pkgs="mono-complete mono-fastcgi-server4 nginx-light mariadb-server libjs-jquery fonts-dejavu-core libgdiplus libmono-microsoft-web-infrastructure1.0-cil"
missing=""
for p in $pkgs; do
    dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update
    apt-get install -y --no-install-recommends $missing
fi
