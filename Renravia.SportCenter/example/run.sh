#!/usr/bin/env bash
# The example host: builds the web app and serves it on 127.0.0.1 with fastcgi-mono-server4 behind nginx.
#   bash run.sh [start]   install what is missing, build, start both, wait until the app answers, print the URL
#   bash run.sh stop      stop both
# Env: PORT (default 8080), RUN_DIR (default /tmp/renravia-host: nginx.conf, pid files, logs, socket),
# NO_BUILD=1 to skip the build.
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${PORT:-8080}"
RUN_DIR="${RUN_DIR:-/tmp/renravia-host}"
SOCK="$RUN_DIR/fastcgi.sock"

install_missing() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
  command -v nginx >/dev/null || need+=(nginx-light)
  if [[ ${#need[@]} -gt 0 ]]; then
    local sudo=""; [[ $(id -u) == 0 ]] || sudo=sudo
    $sudo env DEBIAN_FRONTEND=noninteractive apt-get update -qq
    $sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
  fi
  command -v dotnet >/dev/null || { echo "the .NET SDK (dotnet) is needed to build" >&2; exit 1; }
}

stop() {
  for name in nginx mono; do
    local pidf="$RUN_DIR/$name.pid"
    if [[ -f "$pidf" ]]; then
      local pid; pid="$(cat "$pidf")"
      if kill -0 "$pid" 2>/dev/null; then
        if [[ $name == nginx ]]; then kill -QUIT "$pid"; else kill "$pid"; fi
        for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
        kill -0 "$pid" 2>/dev/null && kill -9 "$pid" || true
      fi
      rm -f "$pidf"
    fi
  done
  rm -f "$SOCK"
}

start() {
  stop
  install_missing
  mkdir -p "$RUN_DIR"/{client_body,fastcgi,proxy,scgi,uwsgi}
  if [[ "${NO_BUILD:-}" != 1 ]]; then
    dotnet build "$ROOT" -nologo >"$RUN_DIR/build.log" 2>&1 || { cat "$RUN_DIR/build.log" >&2; exit 1; }
  fi

  # nginx's workers must be able to connect to the unix socket, which belongs to the starting user.
  local user_line=""
  [[ $(id -u) == 0 ]] && user_line="user root root;"
  cat > "$RUN_DIR/nginx.conf" <<NGINX
$user_line
worker_processes 1;
daemon on;
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx-error.log;
events { worker_connections 256; }
http {
  access_log $RUN_DIR/nginx-access.log;
  client_body_temp_path $RUN_DIR/client_body;
  fastcgi_temp_path $RUN_DIR/fastcgi;
  proxy_temp_path $RUN_DIR/proxy;
  scgi_temp_path $RUN_DIR/scgi;
  uwsgi_temp_path $RUN_DIR/uwsgi;
  server {
    listen 127.0.0.1:$PORT;
    server_name localhost;
    root $ROOT;
    # Mono's static file handler would send these as files (bin/*.dll, obj/*): keep them private.
    location ~* ^/(bin|obj|App_Data)(/|\$) { return 404; }
    location ~* \.(sh|md|csproj)\$ { return 404; }
    location / {
      fastcgi_pass unix:$SOCK;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_read_timeout 300s;
    }
  }
}
NGINX

  # --socket=unix --filename=PATH ("unix:PATH" forms log errors or listen elsewhere); no fastcgi_index above.
  nohup fastcgi-mono-server4 --applications="/:$ROOT" --socket=unix --filename="$SOCK" \
      --printlog --loglevels=Standard </dev/null >"$RUN_DIR/mono.log" 2>&1 &
  echo $! > "$RUN_DIR/mono.pid"
  for _ in $(seq 120); do
    [[ -S $SOCK ]] && break
    kill -0 "$(cat "$RUN_DIR/mono.pid")" 2>/dev/null || { echo "fastcgi-mono-server4 died:" >&2; tail -30 "$RUN_DIR/mono.log" >&2; exit 1; }
    sleep 0.5
  done

  nginx -e "$RUN_DIR/nginx-error.log" -c "$RUN_DIR/nginx.conf"

  # The first request starts the app (engine, plug-in install) and compiles the first views:
  # 000/502 mean fastcgi-mono-server4 is not listening yet; any other code is the app's answer.
  local url="http://127.0.0.1:$PORT/" code=000
  for _ in $(seq 120); do
    code="$(curl -s -o "$RUN_DIR/first-response.html" -w '%{http_code}' --max-time 300 "$url" || true)"
    [[ $code != 000 && $code != 502 ]] && break
    kill -0 "$(cat "$RUN_DIR/mono.pid")" 2>/dev/null || { echo "fastcgi-mono-server4 died:" >&2; tail -30 "$RUN_DIR/mono.log" >&2; exit 1; }
    sleep 0.5
  done
  if [[ $code != 200 ]]; then
    echo "the app answered $code at $url (see $RUN_DIR/first-response.html and $RUN_DIR/mono.log)" >&2; exit 1
  fi
  echo "Example host: $url  (stop: bash $ROOT/run.sh stop)"
}

case "${1:-start}" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 [start|stop]" >&2; exit 2 ;;
esac
