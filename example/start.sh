#!/usr/bin/env bash
# Builds everything, starts the meeting-server stand-in (HTTP 8080, TLS 8443) and the host
# example with the add-in; the server stops when the host's main window closes.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/MeetingServer/make-cert.sh > /dev/null
dotnet build ConnectOutlookAddIn.slnx -nologo -v q
export MONO_IOMAP=all
mono stubs/MeetingServer/bin/Debug/net48/MeetingServer.exe 8080 8443 --quiet &
server=$!
trap 'kill $server' EXIT
mono example/bin/Debug/net48/HostExample.exe "$@"
