#!/usr/bin/env bash
# Builds the solution and runs every test project (net48 ones under Mono, WinForms under Xvfb).
# Under Mono a git process started through CliWrap now and then never reports its exit (about one
# run in a hundred), and the test host would wait for it forever. A test host idle for 3 minutes is
# stopped (--blame-hang-timeout); when the run was only aborted that way and no test failed, it is
# run once more.
set -u
cd "$(dirname "$0")"
dotnet build WelriTia.sln || exit 1
log=$(mktemp)
run() {
  xvfb-run -a dotnet test WelriTia.sln --no-build --blame-hang-timeout 3m --blame-hang-dump-type none 2>&1 | tee "$log"
  return "${PIPESTATUS[0]}"
}
run && exit 0
if grep -q "Test Run Aborted" "$log" && ! grep -qE "Failed: +[1-9]" "$log"; then
  echo "== a test host hung and was stopped; running the tests once more =="
  run && exit 0
fi
exit 1
