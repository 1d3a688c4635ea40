#!/usr/bin/env bash
# Builds every part (and the stand-ins in stubs/) and runs the xunit tests under Mono.
set -e
cd "$(dirname "$0")"
dotnet build All.slnx -c Release -nologo -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/net48/Tests.dll -noshadow "$@"
