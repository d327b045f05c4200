#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, in a virtual display, with a fresh HOME
# (Mono keeps the registry and the add-in's config folder under HOME).
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/MeetingServer/make-cert.sh > /dev/null   # the stand-in's TLS certificate, trusted by Mono
dotnet build ConnectOutlookAddIn.slnx -nologo -v q
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results="$(mktemp -d)/results.xml"
export MONO_IOMAP=all HOME="$(mktemp -d)"
# Mono's WinForms may crash while finalizing the dialogs at exit, after the results are written:
# the results file decides.
timeout 300 xvfb-run -a mono "$runner" tests/ConnectOutlookAddIn.Tests/bin/Debug/net48/ConnectOutlookAddIn.Tests.dll \
    -noshadow -noappdomain -parallel none -xml "$results" "$@" 2>&1 | grep -v '^\s*at \|GDI+\|UnhandledException' || true
passed=$(grep -o 'passed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
errors=$(grep -o 'errors="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
echo "$passed passed, $((failed + errors)) failed"
[ "$passed" -gt 0 ] && [ "$failed" = 0 ] && [ "$errors" = 0 ]
