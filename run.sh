#!/usr/bin/env bash
# Builds the site and serves it on http://127.0.0.1:8080 (Mono's FastCGI server behind nginx, PostgreSQL database, loaded anew).
# "run.sh test" serves it in the background and runs the tests against it.
set -e
cd "$(dirname "$0")"
SITE_ROOT=$PWD
export DEBIAN_FRONTEND=noninteractive
if ! (command -v fastcgi-mono-server4 && command -v mcs && command -v nginx && command -v pg_ctlcluster) >/dev/null; then
    apt-get update && apt-get install -y mono-fastcgi-server4 mono-mcs nginx-light postgresql curl
fi
pg_ctlcluster 15 main start 2>/dev/null || true
su postgres -c "psql -q" <<'SQL'
DROP DATABASE IF EXISTS mfbackoffice WITH (FORCE);
DROP ROLE IF EXISTS mfadmin;
CREATE ROLE mfadmin LOGIN PASSWORD 'mfadmin';
CREATE DATABASE mfbackoffice OWNER mfadmin;
SQL
PGPASSWORD=mfadmin psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U mfadmin mfbackoffice -f db/MandateRegistration.sql
dotnet build MandateRegistration.csproj -nologo -v q

[ -f /tmp/mf-nginx.pid ] && kill "$(cat /tmp/mf-nginx.pid)" 2>/dev/null || true
pkill -f "fastcgi-mono-server4.exe /applications=/:$SITE_ROOT" || true
sleep 1
cat > /tmp/mf-nginx.conf <<NGINX
daemon off;
pid /tmp/mf-nginx.pid;
error_log /tmp/mf-nginx-error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        location / {
            root $SITE_ROOT;
            fastcgi_pass 127.0.0.1:9001;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
NGINX
fastcgi-mono-server4 /applications=/:$SITE_ROOT /socket=tcp:127.0.0.1:9001 > /tmp/mf-fastcgi.log 2>&1 &
nginx -c /tmp/mf-nginx.conf > /tmp/mf-nginx.log 2>&1 &
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/stubs/Login.aspx && break; sleep 2; done
echo "Site: http://127.0.0.1:8080/stubs/Login.aspx"
if [ "$1" = test ]; then
    trap 'kill $(jobs -p) 2>/dev/null' EXIT
    dotnet test tests
else
    wait
fi
