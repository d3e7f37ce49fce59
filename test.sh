#!/usr/bin/env bash
# Builds the solution and runs every test project (net48 ones under Mono, WinForms under Xvfb).
# Under Mono a git process started through CliWrap now and then never reports its exit (about one
# run in a hundred), and the test host would wait for it forever. A test host idle for 90 seconds is
# stopped (--blame-hang-timeout); when the run was only aborted that way and no test failed, it is
# run again, up to five more times.
set -u
cd "$(dirname "$0")"
dotnet build WelriTia.sln || exit 1
log=$(mktemp)
run() {
  xvfb-run -a dotnet test WelriTia.sln --no-build --blame-hang-timeout 90s --blame-hang-dump-type none 2>&1 | tee "$log"
  return "${PIPESTATUS[0]}"
}
run && exit 0
for attempt in 2 3 4 5 6; do
  grep -q "Test Run Aborted" "$log" && ! grep -qE "Failed: +[1-9]" "$log" || exit 1
  echo "== a test host hung and was stopped; running the tests again (attempt $attempt) =="
  run && exit 0
done
exit 1
