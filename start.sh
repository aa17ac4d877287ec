#!/bin/bash
# Starts the report site: installs what is missing, builds the stand-ins, starts MariaDB, the Mono FastCGI host and nginx.
set -e
cd "$(dirname "$0")"
root=$PWD
if ! command -v mcs fastcgi-mono-server4 nginx mariadbd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel mono-fastcgi-server4 nginx-light mariadb-server >/dev/null
fi
dotnet build stubs -nologo -v q
service mariadb start >/dev/null
mariadb < db/POS.sql

mkdir -p log
cat > log/nginx.conf <<CONF
pid $root/log/nginx.pid;
error_log $root/log/nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
pkill -f fastcgi-mono-server4 || true
pkill -f "nginx -c .*/log/nginx.conf" || true
sleep 1
setsid fastcgi-mono-server4 --applications=/:"$root/src" --socket=tcp:127.0.0.1:9000 >log/mono.log 2>&1 </dev/null &
nginx -c "$root/log/nginx.conf" </dev/null >>log/nginx.log 2>&1

for i in $(seq 120); do
    curl -sf -o /dev/null -m 60 http://localhost:8080/MainPage.aspx && break
    sleep 1
done
echo "http://localhost:8080/MainPage.aspx"
