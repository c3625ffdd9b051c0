#!/usr/bin/env bash
# Builds and runs the tests.
set -e
cd "$(dirname "$0")"
dotnet test tests/DaltaDor.Tests
