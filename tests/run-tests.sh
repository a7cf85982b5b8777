#!/bin/bash
# Builds the program and its tests, runs every test under Xvfb and Mono, then prints 'N passed, N failed'.
# The tests that start the main window run in a process of their own, since the window's start-up
# sets program-wide state (dialog owner, notification loop, camera list); the exit test, which closes
# and starts the window again, in a third; the trial-end test, which starts it with a trial that is
# over, in a fourth.
# Every run uses a fresh HOME,
# so the program's settings, licence and database files of one run never reach the next.
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build tests/CameraMonitor.Tests/CameraMonitor.Tests.csproj -nologo -v:q -clp:NoSummary || { echo "0 passed, 1 failed"; exit 1; }
export NUGET_PACKAGES=${NUGET_PACKAGES:-$HOME/.nuget/packages} DOTNET_CLI_HOME=${DOTNET_CLI_HOME:-$HOME}
rc=0; passed=0; failed=0
for filter in 'FullyQualifiedName!~MainWindowJobsTests&FullyQualifiedName!~ExitJobsTests&FullyQualifiedName!~TrialEndJobsTests' 'FullyQualifiedName~MainWindowJobsTests' 'FullyQualifiedName~ExitJobsTests' 'FullyQualifiedName~TrialEndJobsTests'; do
  log=$(mktemp)
  HOME=$(mktemp -d) MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x800x24" \
    dotnet test tests/CameraMonitor.Tests/CameraMonitor.Tests.csproj --no-build --filter "$filter" 2>&1 | tee "$log" || rc=1
  line=$(grep -E '^(Passed|Failed)!' "$log" | tail -1)
  p=$(sed -nE 's/.*Passed: *([0-9]+).*/\1/p' <<<"$line"); f=$(sed -nE 's/.*Failed: *([0-9]+),.*/\1/p' <<<"$line")
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
  [ -n "$line" ] || failed=$((failed + 1))
  rm -f "$log"
done
echo "$passed passed, $failed failed"
exit $rc
