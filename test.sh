#!/usr/bin/env bash
# Builds everything, then runs every test project with xunit's console runner under Mono (VelriNor's
# under the 32-bit Mono), the Windows Forms ones under xvfb-run. Fails when any test fails; the last
# line gives the totals.
set -uo pipefail
cd "$(dirname "$0")"

mkdir -p stubs/bin
gcc -m32 -shared -fPIC -Wall -o stubs/bin/libwinstubs.so stubs/winstubs.c || exit 1
dotnet build SystemsAndNetworking.slnx || exit 1

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xunit="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0; status=0

# run DLL COMMAND...: runs the tests of DLL with COMMAND and adds up its summary line.
run() {
    local dll=$1 log; shift
    log=$(mktemp)
    "$@" "$xunit" "$dll" -noshadow 2>&1 | tee "$log"
    [ "${PIPESTATUS[0]}" -eq 0 ] || status=1
    read -r total errors fails skipped < <(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" |
        tail -n 1 | grep -oE '[0-9]+' | tr '\n' ' ')
    rm -f "$log"
    [ -n "${total:-}" ] || { status=1; return; }
    passed=$((passed + total - fails - skipped)); failed=$((failed + fails + errors))
}

run 001_part/tests/bin/Debug/net48/001_part.Tests.dll mono
run 002_VelriNor/tests/bin/Debug/net48/VelriNor.Tests.dll mono32
# Mono's file dialogs remember their last folder in the home folder: a fresh one keeps runs apart.
home=$(mktemp -d)
run 003_CrestProgram/tests/bin/Debug/net48/CrestProgram.Tests.dll env HOME="$home" xvfb-run -a mono
rm -rf "$home"

echo "$passed passed, $failed failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ]
