#!/bin/bash
# Builds the program and runs every test under Xvfb and Mono, then prints 'N passed, N failed'.
set -o pipefail
cd "$(dirname "$0")/.."
log=$(mktemp)
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x800x24" dotnet test tests/CameraMonitor.Tests/CameraMonitor.Tests.csproj 2>&1 | tee "$log"
rc=$?
line=$(grep -E '^(Passed|Failed)!' "$log" | tail -1)
p=$(sed -nE 's/.*Passed: *([0-9]+).*/\1/p' <<<"$line"); f=$(sed -nE 's/.*Failed: *([0-9]+),.*/\1/p' <<<"$line")
rm -f "$log"
echo "${p:-0} passed, ${f:-0} failed"
exit $rc
