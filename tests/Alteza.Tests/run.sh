#!/bin/sh
# Builds the program and its tests, runs the tests under mono and Xvfb, and ends with "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q Alteza.Tests.csproj
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# The stand-in's modem lines for the pseudo-terminals the tests open as serial ports.
gcc -shared -fPIC -o bin/ptyshim.so ../../stubs/ptyshim.c -ldl
log=$(mktemp)
set +e
LD_PRELOAD="$PWD/bin/ptyshim.so" xvfb-run -a -s "-screen 0 1280x900x24" mono "$runner" bin/Debug/net48/Alteza.Tests.dll -noshadow -parallel none | tee "$log"
status=$?
set -e
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -1 | {
	read total errors failed skipped || { echo "0 passed, 1 failed"; exit 1; }
	echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
	[ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
}
