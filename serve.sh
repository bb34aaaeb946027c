#!/usr/bin/env bash
# Builds the Forgot Password site and serves it: MariaDB (WebAdmin database), fastcgi-mono-server4 behind nginx.
# PORT (default 8080) is the address's port, FASTCGI_PORT (default 9000) the one between nginx and Mono.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-8080}"
FASTCGI_PORT="${FASTCGI_PORT:-9000}"
SITE="$PWD/src/netTradingDS_MultiConnx_DietCode_17Oct"
RUN="${RUN_DIR:-/tmp/forgotpwd}"
mkdir -p "$RUN"

if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v mariadbd >/dev/null || [ ! -e /usr/lib/libgdiplus.so ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light libgdiplus mariadb-server
fi

# MariaDB and the WebAdmin database
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start
fi
mariadb -e "CREATE DATABASE IF NOT EXISTS WebAdmin CHARACTER SET utf8mb4;
    CREATE USER IF NOT EXISTS 'webadmin'@'localhost' IDENTIFIED BY 'webadmin';
    CREATE USER IF NOT EXISTS 'webadmin'@'127.0.0.1' IDENTIFIED BY 'webadmin';
    GRANT ALL ON WebAdmin.* TO 'webadmin'@'localhost';
    GRANT ALL ON WebAdmin.* TO 'webadmin'@'127.0.0.1';"
mariadb WebAdmin < db/WebAdmin.sql

dotnet build "$SITE/netTradingDS.csproj" -nologo -v q

# the site on Mono, behind nginx
if [ -f "$RUN/fastcgi.pid" ]; then kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true; fi
nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
if [ -f "$RUN/nginx.pid" ] && kill -0 "$(cat "$RUN/nginx.pid")" 2>/dev/null; then
    nginx -c "$RUN/nginx.conf" -s reload
else
    nginx -c "$RUN/nginx.conf"
fi

# the first request compiles the page
for i in $(seq 1 120); do
    if curl -sf -o /dev/null "http://127.0.0.1:$PORT/ForgotPwd.aspx"; then
        echo "Forgot Password page: http://127.0.0.1:$PORT/ForgotPwd.aspx"
        exit 0
    fi
    sleep 1
done
echo "the site did not answer; see $RUN/fastcgi.log" >&2
exit 1
