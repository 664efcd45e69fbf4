#!/usr/bin/env bash
# The test command: builds outside the namespace (the package registry is not reachable inside),
# then runs the tests one after another inside it.
set -e
cd "$(dirname "$0")/.."
. scripts/umgebung.sh
dotnet build tests
ip netns exec xmnet dotnet test tests --no-build
