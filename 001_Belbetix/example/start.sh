#!/bin/bash
# Starts the example site: builds the library, fills the site's bin/, starts
# fastcgi-mono-server4 behind nginx on 127.0.0.1, waits for the first HTTP 200 and prints the
# URL. Both servers run until this script is stopped (Ctrl-C or SIGTERM), which stops them by
# their PIDs. PORT, FCGI_PORT and WORK_DIR may be set to change the defaults.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
site=$here/site
work=${WORK_DIR:-$here/.work}
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}
export MONO_IOMAP=all

dotnet build "$here/../src/Belbetix.csproj" -c Release -nologo -v q -o "$work/build" >&2
mkdir -p "$site/bin" "$work/tmp"
cp "$work/build/"*.dll "$site/bin/"

sed -e "s|@PORT@|$port|; s|@FCGI_PORT@|$fcgi_port|; s|@SITE@|$site|" "$here/nginx.conf" > "$work/nginx.conf"

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap 'stop; exit 0' INT TERM
trap stop EXIT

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
