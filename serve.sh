#!/usr/bin/env bash
# Builds the site and serves it on 127.0.0.1: nginx in front, Mono's fastcgi-mono-server4 behind it,
# both in the foreground and both stopped together on Ctrl-C or TERM.
# Settings: PORT (default 8080), SITE (the site root, default src/), BUILD=0 to serve without building.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
SITE=$(cd "${SITE:-$here/src}" && pwd)
if [ "${BUILD:-1}" != 0 ]; then
  dotnet build "$here/src/HandheldApp.csproj" -nologo -v q
fi

run=$(mktemp -d)
user=""
[ "$(id -u)" = 0 ] && user="user root;"
cat > "$run/nginx.conf" <<EOF
$user
worker_processes 1;
error_log $run/error.log;
pid $run/nginx.pid;
events { worker_connections 64; }
http {
  include /etc/nginx/mime.types;
  access_log off;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location ~ \.(htm|html|css|js|gif|png|jpg|ico)$ { }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass unix:$run/mono.sock;
    }
  }
}
EOF

pids=""
stop() {
  trap - INT TERM EXIT
  kill $pids 2>/dev/null || true
  wait 2>/dev/null || true
  rm -rf "$run"
}
trap 'stop; exit 0' INT TERM
trap stop EXIT

fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix /filename="$run/mono.sock" /printlog=false &
pids="$!"
nginx -p "$run" -c "$run/nginx.conf" -g 'daemon off;' &
pids="$pids $!"
echo "Serving $SITE on http://127.0.0.1:$PORT/main.htm"
wait -n
