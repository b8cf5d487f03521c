#!/bin/sh
# Starts the receiver stand-in: a pseudo-terminal pair made by socat, with the stand-in
# (receiver/receiver.py) on one end. The program opens the other end, DIR/ttyGNSS, as a COM
# device, with the pty shim preloaded:  LD_PRELOAD=DIR/ptyshim.so mono bin/Debug/net48/Alteza.exe
#
#     sh stubs/start-receiver.sh [DIR]      (DIR defaults to /tmp/alteza-rx)
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dir="${1:-/tmp/alteza-rx}"
mkdir -p "$dir"
gcc -shared -fPIC -o "$dir/ptyshim.so" "$here/ptyshim.c" -ldl
socat pty,raw,echo=0,link="$dir/ttyRX" pty,raw,echo=0,link="$dir/ttyGNSS" &
socat_pid=$!
trap 'kill $socat_pid 2>/dev/null' EXIT INT TERM
while [ ! -e "$dir/ttyRX" ] || [ ! -e "$dir/ttyGNSS" ]; do sleep 0.1; done
python3 "$here/receiver/receiver.py" "$dir/ttyRX"
