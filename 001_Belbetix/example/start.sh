#!/bin/bash
# Starts the example site: builds the library, fills the site's bin/ and copies the library's
# templates storage into it, starts MariaDB (its data
# folder under the work folder, on 127.0.0.1) and loads schema.sql, starts fastcgi-mono-server4
# behind nginx on 127.0.0.1, waits for the first HTTP 200 and prints the URL. The servers run
# until this script is stopped (Ctrl-C or SIGTERM), which stops them by their PIDs. PORT,
# FCGI_PORT and WORK_DIR may be set to change the defaults; the database's port, 3307, is the
# one site/web.config names.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
site=$here/site
work=${WORK_DIR:-$here/.work}
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}
db_port=3307
db=$work/mariadb
export MONO_IOMAP=all

dotnet build "$here/../src/Belbetix.csproj" -c Release -nologo -v q -o "$work/build" >&2
mkdir -p "$site/bin" "$site/smartDBtemplates" "$work/tmp"
cp "$work/build/"*.dll "$site/bin/"
cp "$here/../src/smartDBtemplates/"*.ascx "$site/smartDBtemplates/"

sed -e "s|@PORT@|$port|; s|@FCGI_PORT@|$fcgi_port|; s|@SITE@|$site|" "$here/nginx.conf" > "$work/nginx.conf"

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap 'stop; exit 0' INT TERM
trap stop EXIT

if [ ! -d "$db/data/mysql" ]; then
    mkdir -p "$db"
    mariadb-install-db --no-defaults --datadir="$db/data" --user="$(id -un)" \
        --auth-root-authentication-method=normal --skip-test-db >"$work/mariadb-install.log" 2>&1
fi
mariadbd --no-defaults --datadir="$db/data" --socket="$db/mysqld.sock" --pid-file="$db/mysqld.pid" \
    --port=$db_port --bind-address=127.0.0.1 --skip-name-resolve --user="$(id -un)" >"$work/mariadb.log" 2>&1 &
pids+=($!)
for i in $(seq 1 60); do
    mariadb-admin --no-defaults --socket="$db/mysqld.sock" -uroot ping >/dev/null 2>&1 && break
    sleep 0.5
done
mariadb --no-defaults --socket="$db/mysqld.sock" -uroot < "$here/schema.sql"

fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:$fcgi_port >"$work/fastcgi.log" 2>&1 &
pids+=($!)
nginx -p "$work/" -c "$work/nginx.conf" &
pids+=($!)

url=http://127.0.0.1:$port/
for i in $(seq 1 120); do
    if [ "$(curl -s -o /dev/null -w '%{http_code}' "$url" || true)" = 200 ]; then
        echo "$url"
        wait
        exit 0
    fi
    sleep 1
done
echo "the site did not answer at $url; see $work/fastcgi.log and $work/error.log" >&2
exit 1
