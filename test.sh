#!/usr/bin/env bash
# Builds every project of WorkOrder.sln and runs every test: the net10.0 test projects with
# dotnet test, the net48 ones (desktop program) with xunit's console runner under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build WorkOrder.sln -c Release
dotnet test WorkOrder.sln -c Release --no-build
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe 2>/dev/null || true)
for dll in tests/*/bin/*/Release/net48/*.Tests.dll; do
  [ -e "$dll" ] || continue
  (cd "$(dirname "$dll")" && xvfb-run -a mono "$runner" "$(basename "$dll")" -parallel none)
done
