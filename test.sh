#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in a virtual X display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/ValsaraAdvantage.Tests.csproj -c Release -nologo -v q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/bin/Release/net48/ValsaraAdvantage.Tests.dll -noshadow -parallel none "$@"
