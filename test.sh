#!/usr/bin/env bash
# Builds the library, the stand-in and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/FendaLin.Basic.Tests.csproj -nologo -v quiet
MONO_IOMAP=all xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/FendaLin.Basic.Tests.dll -noshadow -appdomains denied "$@"
