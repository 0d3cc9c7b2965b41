#!/usr/bin/env bash
# Runs the VRSRepository example against the stub repository server: ./vrs-example.sh <command> [arguments]
# The settings, the server's store and the profiles stay in run/vrs between runs. With VRS_NO_SERVER=1
# the server is not started.
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
. "$top/setup.sh"

install_mono
build 001_GaltarixVRSAdministrationConsole/example
run="$top/run/vrs"
mkdir -p "$run"
[ -f "$run/settings.txt" ] || cp "$top/001_GaltarixVRSAdministrationConsole/example/settings.txt" "$run/settings.txt"
export KFXCONFIGIO_FILE="$run/settings.txt" SERVICES_FOLDER="$run/services" MONO_IOMAP=all
port=$(sed -n 's/^.*\\PROFILEPUBLISHPORT=//Ip' "$run/settings.txt" | tr -d '\r')
profiles=$(sed -n 's/^.*\\SERVERPROFILEFOLDER=//Ip' "$run/settings.txt" | tr -d '\r')

if [ -z "${VRS_NO_SERVER:-}" ]; then
  # The server runs until its standard input, fd 4 here, closes.
  exec 4> >(exec mono "$top/stubs/VRSRepositoryServer/bin/Debug/net48/VRSRepositoryServer.exe" \
    "${port:-3581}" "$run/store" "${profiles:-Profiles}" > "$run/server.log" 2>&1)
  server=$!
  trap 'exec 4>&-; wait $server' EXIT
  for _ in $(seq 100); do
    grep -q listening "$run/server.log" 2>/dev/null && break
    kill -0 $server 2>/dev/null || { cat "$run/server.log" >&2; exit 1; }
    sleep 0.2
  done
fi

cd "$run"
xvfb-run -a mono "$top/001_GaltarixVRSAdministrationConsole/example/bin/Debug/net48/VRSRepositoryExample.exe" "$@"
