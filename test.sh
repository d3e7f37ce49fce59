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
# The DAX Optimizer/package/What's new and C# script tests pass alone but wait forever on their UI
# work after other garvotix tests ran in the same host (some state those leave behind, not yet found
# under Mono): each of the two classes runs in a test host of its own.
isolated=(garvotix.Tests.OptimizerTests garvotix.Tests.CSharpScriptTests)
test_host() {
  xvfb-run -a dotnet test "$1" --no-build --filter "$2" --blame-hang-timeout 90s --blame-hang-dump-type none 2>&1 | tee -a "$log"
  return "${PIPESTATUS[0]}"
}
run() {
  : > "$log"
  local rest="" status=0
  for c in "${isolated[@]}"; do rest="$rest${rest:+&}FullyQualifiedName!~$c"; done
  test_host WelriTia.sln "$rest" || status=1
  for c in "${isolated[@]}"; do test_host tests/garvotix.Tests/garvotix.Tests.csproj "FullyQualifiedName~$c" || status=1; done
  return $status
}
run && exit 0
for attempt in 2 3 4 5 6; do
  grep -q "Test Run Aborted" "$log" && ! grep -qE "Failed: +[1-9]" "$log" || exit 1
  echo "== a test host hung and was stopped; running the tests again (attempt $attempt) =="
  run && exit 0
done
exit 1
