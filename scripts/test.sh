#!/bin/bash
# Runs the tests: installs what is missing, builds, starts MariaDB (scripts/start-db.sh), runs the xunit project.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/install.sh
dotnet build Lanravia.Member.csproj -nologo -v q
bash scripts/start-db.sh
dotnet test tests/Lanravia.Member.Tests.csproj -nologo
