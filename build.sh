#!/usr/bin/env bash
# Builds everything (the native stand-ins, then every project of Flamingo.sln) and runs all tests.
# OutRoot=<dir>/ in the environment puts the build there instead of out/.
set -euo pipefail
cd "$(dirname "$0")"
export OutRoot="${OutRoot:-$PWD/out/}"
make -s -C stubs/native OUT="${OutRoot}bin"
dotnet build Flamingo.sln -nologo -v:q -clp:NoSummary
[ "${1:-}" = "--no-tests" ] && exit 0
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results="${OutRoot}test-results.xml"
rm -f "$results"
set +e
MONO_IOMAP=all xvfb-run -a mono "$runner" "${OutRoot}bin/Flamingo.Tests.dll" -noshadow -nologo -xml "$results" "$@"
code=$?
set -e
[ -f "$results" ] || { echo "0 passed, 1 failed (the test run did not finish)"; exit 1; }
passed=$(grep -o 'passed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
echo "$passed passed, $failed failed"
[ "$code" -eq 0 ] && [ "$failed" -eq 0 ]
