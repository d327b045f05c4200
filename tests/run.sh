#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, in a virtual display, with a fresh HOME
# (Mono keeps the registry and the add-in's config folder under HOME).
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/MeetingServer/make-cert.sh > /dev/null   # the stand-in's TLS certificate, trusted by Mono
dotnet build ConnectOutlookAddIn.slnx -nologo -v q
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all HOME="$(mktemp -d)"
xvfb-run -a mono "$runner" tests/ConnectOutlookAddIn.Tests/bin/Debug/net48/ConnectOutlookAddIn.Tests.dll -noshadow -parallel none "$@"
