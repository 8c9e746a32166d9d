#!/usr/bin/env bash
# Starts the stand-in update server (stubs/WS_WRS1) with a prepared GrowAccount01.zip, and the updater
# under Xvfb, in a run folder laid out like the Windows machine that the updater expects.
# Usage, after dotnet build: bash stubs/start.sh [http|service] [PORT]
#   http (default): the zip is served for the HTTP download and by the web service;
#   service: only by the web service, so the HTTP download fails and timer1 fetches it block by block.
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
way=${1:-http} port=${2:-8080}
run=$(mktemp -d /tmp/ugrowaccount01.XXXX)
mkdir -p "$run/C:/GrowAccount" "$run/home/Desktop" "$run/web/Downloads" "$run/service" "$run/package"
echo "[InternetShortcut] placeholder for the installed program's shortcut" > "$run/package/GrowAccount.lnk"
head -c 40000 /dev/urandom > "$run/package/GrowAccount01.dat"
(cd "$run/package" && python3 -m zipfile -c "$run/service/GrowAccount01.zip" GrowAccount.lnk GrowAccount01.dat)
[ "$way" = service ] || cp "$run/service/GrowAccount01.zip" "$run/web/Downloads/"
mono "$top/stubs/WS_WRS1/bin/Debug/net48/WS_WRS1.exe" "$port" "$run/web" "$run/service" &
trap "kill $!" EXIT
echo "run folder: $run"
cd "$run"
HOME="$run/home" MONO_IOMAP=all http_proxy=http://127.0.0.1:$port xvfb-run -a mono "$top/src/UGrowAccount01/bin/Debug/net48/UGrowAccount01.exe"
