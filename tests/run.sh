#!/usr/bin/env bash
# Builds everything and runs all the tests under Mono in Xvfb, in a temporary copy of the run
# folder, with the registry and the rates server's proxy setting of the test run's own.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
cp -r run/. tests/bin/. "$tmp"/
cd "$tmp"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$tmp/registry" http_proxy=http://127.0.0.1:18765
status=0
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	Tests.dll -noshadow -noappdomain -parallel none -xml results.xml "$@" || status=$?
python3 -c "import sys,xml.etree.ElementTree as E; a=E.parse('results.xml').getroot().find('assembly'); print('%s passed, %s failed, %s skipped' % (a.get('passed'), a.get('failed'), a.get('skipped')))" || true
exit $status
