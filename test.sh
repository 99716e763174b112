#!/bin/bash
# Builds everything, starts it on a fresh database, runs the tests and stops what it started.
cd "$(dirname "$0")"
RESET=1 ./start.sh || exit 1
dotnet test tests
rc=$?
./start.sh stop
exit $rc
