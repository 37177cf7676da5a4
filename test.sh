#!/usr/bin/env bash
# Installs what is missing, builds the solution and runs every NUnit test assembly (*.Tests) under Mono.
# Exits non-zero on a build error or a failing test.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
for f in tests/*.sh; do [ -e "$f" ] && bash "$f"; done

dotnet build RenridorServiceDesk.sln -nologo -v q -clp:ErrorsOnly

runner=$(ls ~/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe)
dlls=()
while read -r proj; do
  name=$(basename "$proj" .csproj)
  dlls+=("$(dirname "$proj")/bin/Debug/net48/$name.dll")
done < <(dotnet sln RenridorServiceDesk.sln list | grep '\.Tests\.csproj$')
# Windows Forms tests need a display.
xvfb-run -a mono "$runner" --noheader --work=bin "${dlls[@]}"
