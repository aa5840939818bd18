#!/usr/bin/env bash
# Serves the site in folder $1 on 127.0.0.1:${PORT:-8080} (nginx, fastcgi-mono-server4 on ${FCGI_PORT:-9000})
# with the licence-server stand-in on 127.0.0.1:8081, until stopped.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
site=$(cd "$1" && pwd)
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
sed "s|@SITE@|$site|; s|@PORT@|${PORT:-8080}|; s|@FCGI@|${FCGI_PORT:-9000}|" "$here/nginx.conf" >"$run/nginx.conf"
nginx -p "$run/" -e stderr -c "$here/stubs/license-server.conf" &
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"${FCGI_PORT:-9000}" &
nginx -p "$run/" -e stderr -c "$run/nginx.conf" &
echo "Serving http://127.0.0.1:${PORT:-8080}/Admin/AdminLogin.aspx (Ctrl-C stops)"
wait
