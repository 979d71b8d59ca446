#!/usr/bin/env bash
# Starts XSpeedTool under Mono with the indicator stand-in on /dev/ttyUSB0.
# Without a DISPLAY it starts Xvfb on the first free display from :99 and says which, and openbox
# if installed. The stand-in reads control lines (e.g. "load 12.5") from /tmp/device.ctl:
# echo "load 12.5" > /tmp/device.ctl
set -e
cd "$(dirname "$0")/.."
dotnet build XSpeedTool.sln -v q -nologo
gcc -shared -fPIC -O2 -o stubs/ptyshim/ptyshim.so stubs/ptyshim/ptyshim.c -ldl
if [ -z "$DISPLAY" ]; then
    n=99; while [ -e /tmp/.X$n-lock ]; do n=$((n+1)); done
    Xvfb :$n -screen 0 1600x1000x24 -nolisten tcp & XVFB=$!
    export DISPLAY=:$n; echo "display :$n"
    sleep 1
    if command -v openbox >/dev/null; then openbox & WM=$!; fi
fi
mono stubs/Device/bin/Debug/net48/Device.exe --link /dev/ttyUSB0 --fifo /tmp/device.ctl $DEVICE_ARGS & DEVICE=$!
trap 'kill $DEVICE ${WM:-} ${XVFB:-} 2>/dev/null' EXIT
sleep 1
cd XSpeedTool/bin/Debug/net48
LD_PRELOAD="$OLDPWD/stubs/ptyshim/ptyshim.so" MONO_IOMAP=all mono XSpeedTool.exe "$@"
