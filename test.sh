#!/usr/bin/env bash
# Installs what a new machine lacks, builds, and runs all tests under Xvfb, with a HOME of their
# own so they never touch the user's settings (Mono keeps the registry under $HOME/.mono).
set -euo pipefail
cd "$(dirname "$0")"
command -v mono >/dev/null && command -v xvfb-run >/dev/null && command -v xauth >/dev/null ||
	{ apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth; }
mkdir -p stubs/obj
gcc -shared -fPIC -o stubs/obj/pty_modem_lines.so stubs/pty_modem_lines.c -ldl
dotnet build tests -nologo -v q
export NUGET_PACKAGES=${NUGET_PACKAGES:-$HOME/.nuget/packages} DOTNET_CLI_HOME=$HOME
test_home=$(mktemp -d)
trap 'rm -rf "$test_home"' EXIT
HOME=$test_home LD_PRELOAD="$PWD/stubs/obj/pty_modem_lines.so" xvfb-run -a dotnet test tests --no-build -nologo "$@"
