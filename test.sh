#!/usr/bin/env bash
# Builds the library, the stand-in and the tests, then runs the tests under Mono and Xvfb.
# ThreadTests run in a process of their own: on Mono, Application.ExitThread ends only the message
# loop of the first thread that used Windows Forms in the process.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/FendaLin.Basic.Tests.csproj -nologo -v quiet
run() {
  MONO_IOMAP=all xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/FendaLin.Basic.Tests.dll -noshadow -appdomains denied "$@"
}
run -class FendaLin.Basic.Tests.ThreadTests
run -noclass FendaLin.Basic.Tests.ThreadTests
