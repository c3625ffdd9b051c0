#!/usr/bin/env bash
# Builds the example, starts the stand-in of the software API server, then builds and runs the tests.
set -e
cd "$(dirname "$0")"
dotnet build examples/UpdateCheck
python3 stubs/software_api.py 5080 > /dev/null 2>&1 &
stub=$!
trap 'kill $stub' EXIT
until (echo > /dev/tcp/127.0.0.1/5080) 2> /dev/null; do sleep 0.2; done
export SOFTWARE_API_URL=http://127.0.0.1:5080
dotnet test tests/DaltaDor.Tests
