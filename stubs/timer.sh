#!/usr/bin/env bash
# Starts the timer's stand-in (stubs/timer_sim.py) on one end of a socat pty pair and runs the
# given program with the other end as its serial port, the pty preload library and MONO_IOMAP set.
# usage: stubs/timer.sh STATEDIR PROGRAM [ARGS...]   (the port is added as the last argument)
set -eu
here=$(cd "$(dirname "$0")" && pwd)
dir=$1
shift
make -s -C "$here" ptyserial.so
mkdir -p "$dir"
rm -f "$dir/pc" "$dir/timer"
socat pty,raw,echo=0,link="$dir/timer" pty,raw,echo=0,link="$dir/pc" &
socat_pid=$!
for i in $(seq 50); do [ -e "$dir/pc" ] && [ -e "$dir/timer" ] && break; sleep 0.1; done
python3 "$here/timer_sim.py" "$dir/timer" "$dir" &
sim_pid=$!
trap 'kill $sim_pid $socat_pid 2>/dev/null || true' EXIT
status=0
LD_PRELOAD="$here/ptyserial.so" MONO_IOMAP=all "$@" "$dir/pc" || status=$?
exit $status
