#!/bin/sh
# Builds the program and its tests, runs the tests under mono and Xvfb, and ends with "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q Alteza.Tests.csproj
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# Serial-port tests open pseudo-terminals, which need the stand-in's modem lines
gcc -shared -fPIC -o bin/ptyshim.so ../../stubs/ptyshim.c -ldl
set +e
xvfb-run -a -s "-screen 0 1280x900x24" env LD_PRELOAD="$PWD/bin/ptyshim.so" mono "$runner" bin/Debug/net48/Alteza.Tests.dll -noshadow -parallel none | tee /tmp/alteza-tests.log
status=$?
set -e
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/alteza-tests.log | tail -1 | {
	read total errors failed skipped || { echo "0 passed, 1 failed"; exit 1; }
	echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
	[ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
}
