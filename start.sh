#!/bin/bash
# Builds and starts the site: MariaDB, the country service stand-in, Mono behind nginx on 127.0.0.1:$PORT.
# "./start.sh stop" stops what it started; RESET=1 reloads the database from db/schema.sql.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
RUN=/tmp/enterprise
mkdir -p $RUN
nginx -c $RUN/nginx.conf -p $RUN/ -s stop 2>/dev/null || true
pkill -f "fastcgi-mono-server4.exe|$RUN/countries.exe" || true
while pgrep -f "fastcgi-mono-server4.exe|$RUN/countries.exe|nginx -c $RUN" > /dev/null; do sleep 0.5; done
[ "$1" = stop ] && exit 0
(cd web && npm install --no-audit --no-fund --loglevel=error)
dotnet build framework -nologo -v q
mcs -nowarn:618 -target:library -r:System.Web -out:web/bin/Telerik.Web.UI.dll stubs/Telerik.Web.UI.cs
mcs -out:$RUN/countries.exe stubs/countries.cs
pgrep -x mariadbd >/dev/null || service mariadb start
if [ -n "$RESET" ] || ! mysql -e "USE enterprise" 2>/dev/null; then mysql < db/schema.sql; fi
mysql -e "CREATE USER IF NOT EXISTS enterprise@'127.0.0.1' IDENTIFIED BY 'enterprise'; GRANT ALL ON enterprise.* TO enterprise@'127.0.0.1'"
nohup mono $RUN/countries.exe > $RUN/countries.log 2>&1 &
nohup fastcgi-mono-server4 /applications=/:$PWD/web /socket=tcp:127.0.0.1:9000 > $RUN/mono.log 2>&1 &
sed "s|@PORT@|$PORT|; s|@ROOT@|$PWD/web|" nginx.conf > $RUN/nginx.conf
nginx -c $RUN/nginx.conf -p $RUN/
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:$PORT/error/Default.aspx && break; sleep 2; done
echo "Sales items:   http://127.0.0.1:$PORT/sales/items.aspx"
echo "Company setup: http://127.0.0.1:$PORT/admin (admin@localhost / admin)"
