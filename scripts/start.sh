#!/usr/bin/env bash
# The start command: builds if needed, starts two stand-in modules (stubs/) and the program from
# its output folder inside the namespace, passing the arguments on (-BE! shows the Admin menu).
# The stand-in ends when the program exits.
set -e
cd "$(dirname "$0")/.."
. scripts/umgebung.sh
dotnet build -v q src
dotnet build -v q stubs
ip netns exec xmnet mono stubs/bin/Debug/net48/XmNetStub.exe 100001=127.0.0.11 100002=127.0.0.12 &
trap "kill $!" EXIT
cd src/bin/Debug/net48
ip netns exec xmnet mono XM_Net_Konfigurator.exe "$@"
