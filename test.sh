#!/usr/bin/env bash
# Installs what is missing, builds the solution and runs every NUnit test assembly (*.Tests) under Mono.
# Exits non-zero on a build error or a failing test.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

# One install step before any test starts: the test assemblies run at once, and the packages that start.sh,
# tests/pg.sh, slapd.sh and dovecot.sh install when missing would otherwise be installed at the same moment.
need=()
for package in mono-complete xvfb xauth mono-fastcgi-server4 nginx-light postgresql python3 slapd ldap-utils \
    dovecot-pop3d dovecot-imapd; do
  dpkg -s $package >/dev/null 2>&1 || need+=($package)
done
if [ ${#need[@]} -gt 0 ]; then
  echo "slapd slapd/no_configuration boolean true" | debconf-set-selections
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
