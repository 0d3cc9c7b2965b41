#!/usr/bin/env bash
# Runs the FoX.Care2 example under the 32-bit mono: ./care2-example.sh <id>...
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
. "$top/setup.sh"

install_mono
build 002_part/example
if ! setup_mono32; then
  echo "No 32-bit runtime starts on this machine, and FoX.Care2 works only in a 32-bit process." >&2
  exit 1
fi
mono32 "$top/002_part/example/bin/Debug/net48/FoX.Care2.Example.exe" "$@"
