#!/usr/bin/env bash
# Starts GALMERIX Commander together with the terminal's stand-in (stubs/galmerix_device.py).
# The stand-in serves the folder given as the first argument (default: a new one with volumes
# DF and SD and a few files) and prints the port to type into "Port:".
set -euo pipefail
cd "$(dirname "$0")"
command -v mono >/dev/null && command -v xvfb-run >/dev/null && command -v xauth >/dev/null ||
	{ apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth; }
dotnet build src -nologo -v q
mkdir -p stubs/obj
gcc -shared -fPIC -o stubs/obj/pty_modem_lines.so stubs/pty_modem_lines.c -ldl

folder=${1:-}
if [ -z "$folder" ]; then
	folder=$(mktemp -d /tmp/galmerix-device.XXXXXX)
	mkdir -p "$folder/DF/config" "$folder/SD/logs"
	printf 'terminal_id=00000001\nmerchant=Demo shop\n' > "$folder/DF/config/terminal.ini"
	printf 'Hello from the terminal.\n' > "$folder/DF/readme.txt"
	printf '2026-12-01 10:00 payment 12.50\n' > "$folder/SD/logs/day.log"
fi

coproc DEVICE { exec python3 -u stubs/galmerix_device.py "$folder"; }
trap 'kill $DEVICE_PID 2>/dev/null || true' EXIT
read -r port <&"${DEVICE[0]}"
echo "Device stand-in serves $folder on port $port: type $port into \"Port:\"."
LD_PRELOAD="$PWD/stubs/obj/pty_modem_lines.so" mono src/bin/Debug/net48/BrineVex.exe
