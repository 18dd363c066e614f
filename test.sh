#!/usr/bin/env bash
# Builds everything and runs every test (under xvfb-run: the game and Windows Forms need an X display).
set -euo pipefail
cd "$(dirname "$0")"
run() { if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a -s "-screen 0 1280x720x24" "$@"; fi; }

# The CAD plug-in (net48, under mono); the two builds share the plug-in project, so they run one after the other.
dotnet build examples/CamBamHost/CamBamHost.csproj
dotnet build tests/CentroidPlugin.Tests/CentroidPlugin.Tests.csproj
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
run mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/CentroidPlugin.Tests/bin/Debug/net48/CentroidPlugin.Tests.dll

# The game (net10.0, a real MonoGame window under Xvfb; ALSOFT_DRIVERS=null lets OpenAL start with no sound card).
ALSOFT_DRIVERS=null run dotnet test tests/Centroid.Tests
