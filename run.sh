#!/usr/bin/env bash
# Builds, starts and tests the PDA back end on 127.0.0.1.
#   ./run.sh start   build, then start the database stand-in (stubs/), fastcgi-mono-server4 and nginx
#                    on the ports of Web.config (web 8080, database 14330); prints the base URL
#   ./run.sh stop    stop what `start` started
#   ./run.sh test    build, start everything on free ports with an empty database built from
#                    db/schema.sql, run the xunit tests under Mono, stop everything
#                    (PDA_KEEP=1 leaves them running and prints their addresses; TEST_ARGS passes
#                    arguments to the xunit runner, e.g. TEST_ARGS="-class PDAWcf.Tests.ConfigTests")
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
SITE=$ROOT/src/PDAWcf
STANDIN=stubs/SqlServerStandIn

build() {
  dotnet build -nologo -v q PDAWcf.csproj
  dotnet build -nologo -v q -c Release $STANDIN
  if [ "${1:-}" = tests ]; then dotnet build -nologo -v q tests/PDAWcf.Tests.csproj; fi
}

free_port() { python3 -c 'import socket;s=socket.socket();s.bind(("127.0.0.1",0));print(s.getsockname()[1])'; }

wait_port() {
  for _ in $(seq 1 100); do
    (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
    sleep 0.2
  done
  echo "nothing listens on 127.0.0.1:$1" >&2; return 1
}

# start_all RUNDIR SITEDIR WEBPORT DBPORT
start_all() {
  local run=$1 site=$2 web=$3 db=$4 fcgi
  fcgi=$(free_port)
  mkdir -p "$run/nginx"
  dotnet $STANDIN/bin/Release/net10.0/SqlServerStandIn.dll --port "$db" --schema db/schema.sql --procs stubs/procs \
    > "$run/standin.log" 2>&1 & echo $! > "$run/standin.pid"
  wait_port "$db"
  MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$fcgi" /printlog=false \
    > "$run/fastcgi.log" 2>&1 & echo $! > "$run/fastcgi.pid"
  cat > "$run/nginx/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events { worker_connections 64; }
http {
  access_log off;
  include /etc/nginx/mime.types;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$web;
    root $site;
    location /FitImage/ { }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param HTTP_X_REAL_IP \$remote_addr;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF
  nginx -c "$run/nginx/nginx.conf" -p "$run/nginx"
  wait_port "$fcgi"
  wait_port "$web"
  # the first request compiles the site; wait for it before anyone calls
  for _ in $(seq 1 120); do
    curl -sf "http://127.0.0.1:$web/Pelvalio_Android_PDAService.svc/GetServerTime" > /dev/null && return 0
    sleep 1
  done
  echo "the site did not answer; see $run/fastcgi.log" >&2; return 1
}

stop_all() {
  local run=$1
  [ -f "$run/nginx/nginx.pid" ] && nginx -c "$run/nginx/nginx.conf" -p "$run/nginx" -s stop 2>/dev/null || true
  for p in fastcgi standin; do
    [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null || true
    rm -f "$run/$p.pid"
  done
}

case "${1:-}" in
  start)
    build
    run=$ROOT/.run/start
    stop_all "$run"; mkdir -p "$run"
    start_all "$run" "$SITE" 8080 14330
    echo "PDA back end: http://127.0.0.1:8080/  e.g. http://127.0.0.1:8080/Pelvalio_Android_PDAService.svc/GetServerTime"
    ;;
  stop)
    stop_all "$ROOT/.run/start"
    ;;
  test)
    build tests
    run=$ROOT/.run/test
    stop_all "$run"; rm -rf "$run"; mkdir -p "$run/site"
    web=$(free_port); db=$(free_port)
    cp -r "$SITE"/Web.config "$SITE"/Global.asax "$SITE"/*.svc "$SITE"/bin "$run/site/"
    sed -i -e "s/127.0.0.1,14330/127.0.0.1,$db/" -e "s/127.0.0.1:8080/127.0.0.1:$web/g" "$run/site/Web.config"
    [ -n "${PDA_KEEP:-}" ] || trap 'stop_all "$run"' EXIT
    start_all "$run" "$run/site" "$web" "$db"
    export PDA_BASE_URL="http://127.0.0.1:$web" PDA_SITE="$run/site" \
      PDA_DB="Data Source=127.0.0.1,$db;Initial Catalog=PDA;User ID=sa;Password=sa;Encrypt=false;"
    [ -z "${PDA_KEEP:-}" ] || echo "PDA_BASE_URL=$PDA_BASE_URL PDA_DB='$PDA_DB' (stop: ./run.sh stop-test)"
    status=0
    mono tests/bin/xunit.console.exe tests/bin/PDAWcf.Tests.dll -parallel none -xml "$run/results.xml" ${TEST_ARGS:-} || status=$?
    python3 -c 'import sys,xml.etree.ElementTree as E; a=E.parse(sys.argv[1]).getroot().find("assembly"); print("%s passed, %s failed" % (a.get("passed"), int(a.get("failed"))+int(a.get("errors"))))' "$run/results.xml" || true
    exit $status
    ;;
  stop-test)
    stop_all "$ROOT/.run/test"
    ;;
  *)
    echo "usage: $0 start|stop|test|stop-test" >&2; exit 2
    ;;
esac
