#!/bin/bash
# Builds every part and runs all tests under mono, inside Xvfb (the README's test command).
set -eo pipefail
cd "$(dirname "$0")/.."
dotnet build BackEnd.slnx -nologo -v quiet
export MONO_IOMAP=all
# Mono gives new AppDomains the first domain's base folder: the plug-ins' domains of an
# aggregator that a test runs find the gateway's assemblies through MONO_PATH.
export MONO_PATH="$PWD/tests/out"
# The tests write the configuration where 003 puts it: under a folder of their own.
export XDG_CONFIG_HOME="$(mktemp -d)"
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
status=0
xvfb-run -a mono "$runner" tests/out/BackEnd.Tests.dll -parallel none "$@" | tee tests/out/result.txt || status=$?
# The plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' tests/out/result.txt |
    awk '{ t += $1; e += $2; f += $3; s += $4 } END { printf "%d passed, %d failed, %d skipped\n", t - f - s, f + e, s }'
exit $status
