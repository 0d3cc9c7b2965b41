#!/usr/bin/env bash
# Installs what is missing, builds everything and runs all tests.
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
. "$top/setup.sh"

install_mono
build tests/VRSRepository.Tests tests/FoX.Care2.Tests \
  001_GaltarixVRSAdministrationConsole/example 002_part/example
xunit=$(xunit_console)
failed=0

echo "== VRSRepository tests"
(cd "$top/tests/VRSRepository.Tests/bin/Debug/net48" &&
  MONO_IOMAP=all xvfb-run -a mono "$xunit" VRSRepository.Tests.dll -noshadow) || failed=1

echo "== FoX.Care2 tests (32-bit)"
if setup_mono32; then
  (cd "$top/tests/FoX.Care2.Tests/bin/Debug/net48" && mono32 "$xunit" FoX.Care2.Tests.dll -noshadow) || failed=1
else
  echo "No 32-bit runtime starts on this machine: the FoX.Care2 tests were not run."
fi
exit $failed
