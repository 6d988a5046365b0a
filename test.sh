#!/usr/bin/env bash
# Builds every project of WorkOrder.sln and runs every test: the net10.0 test projects with
# dotnet test, the net48 ones (desktop program) with xunit's console runner under Mono and Xvfb.
# Ends with one line: 'N passed, N failed'.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
log=$(mktemp)
status=0
dotnet build WorkOrder.sln -c Release
dotnet test WorkOrder.sln -c Release --no-build | tee -a "$log" || status=1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe 2>/dev/null || true)
for dll in tests/*/bin/*/Release/net48/*.Tests.dll; do
  [ -e "$dll" ] || continue
  (cd "$(dirname "$dll")" && xvfb-run -a mono "$runner" "$(basename "$dll")" -parallel none) | tee -a "$log" || status=1
done
python3 - "$log" <<'PY'
import re, sys
text = open(sys.argv[1]).read()
passed = failed = 0
for f, p in re.findall(r'Failed:\s+(\d+), Passed:\s+(\d+)', text):
    passed += int(p); failed += int(f)
for t, e, f, s in re.findall(r'Total: (\d+), Errors: (\d+), Failed: (\d+), Skipped: (\d+)', text):
    passed += int(t) - int(f) - int(s); failed += int(f) + int(e)
print(f'{passed} passed, {failed} failed')
PY
rm -f "$log"
exit $status
