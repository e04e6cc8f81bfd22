#!/usr/bin/env bash
# Starts the stand-in fiscal printer (a device, not rebuilt) on a socat pseudo-terminal pair.
# Usage: stubs/start-printer.sh [DIR] [ARTICLE_CAPACITY]
# Builds serial-line.so and the stand-in when missing, starts socat and the stand-in in DIR
# (default /tmp/alletec), writes what the stand-in prints to DIR/printer.log and its process ids
# to DIR/pids, and prints the program's end of the line: the port to enter in the window.
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
dir=${1:-/tmp/alletec}
mkdir -p "$dir"
if [ -f "$dir/pids" ]; then
  kill $(cat "$dir/pids") 2>/dev/null || true
  # the old socat removes its links as it ends: wait, so that it takes none of the new ones
  for i in $(seq 50); do [ -e "$dir/printer" ] || [ -e "$dir/com" ] || break; sleep 0.1; done
fi
rm -f "$dir/pids" "$dir/com" "$dir/printer"

[ -f "$stubs/serial-line.so" ] || gcc -shared -fPIC -o "$stubs/serial-line.so" "$stubs/serial-line.c" -ldl
exe="$stubs/FiscalPrinter/bin/Debug/net48/FiscalPrinter.exe"
[ -f "$exe" ] || dotnet build -nologo -v q "$stubs/FiscalPrinter/FiscalPrinter.csproj" >&2

socat "pty,raw,echo=0,link=$dir/printer" "pty,raw,echo=0,link=$dir/com" </dev/null >/dev/null 2>&1 &
echo $! >> "$dir/pids"
for i in $(seq 50); do [ -e "$dir/printer" ] && [ -e "$dir/com" ] && break; sleep 0.1; done
LD_PRELOAD="$stubs/serial-line.so" mono "$exe" "$dir/printer" ${2:+"$2"} </dev/null > "$dir/printer.log" 2>&1 &
echo $! >> "$dir/pids"
for i in $(seq 100); do grep -q SPREMAN "$dir/printer.log" 2>/dev/null && break; sleep 0.1; done
echo "$dir/com"
