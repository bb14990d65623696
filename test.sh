#!/usr/bin/env bash
# Builds every program with its stand-ins and tests, runs all tests, and ends with the totals as
# "N passed, N failed". Exits non-zero when a build or a test failed.
set -u
cd "$(dirname "$0")"
passed=0
failed=0
status=0
work=$(mktemp -d)

# Adds the totals of an xunit XML report ($1) to passed/failed; a missing report counts as one failure.
count() {
  local r
  if r=$(python3 -c 'import sys, xml.etree.ElementTree as E
a = E.parse(sys.argv[1]).getroot().findall("assembly")
print(sum(int(x.get("passed")) for x in a), sum(int(x.get("failed")) + int(x.get("errors", 0)) for x in a))' "$1" 2>/dev/null); then
    passed=$((passed + ${r% *}))
    failed=$((failed + ${r#* }))
  else
    failed=$((failed + 1))
  fi
}

# RENDATOR: Windows Forms on net48, tests run by xunit's console runner under Mono in Xvfb.
# MONO_IOMAP=all lets the program's backslash paths work; its scratch files go to a temp folder.
echo "== RENDATOR: build"
if dotnet build tests/RENDATOR.Tests/RENDATOR.Tests.csproj -nologo -v q; then
  echo "== RENDATOR: tests"
  runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
  (cd tests/RENDATOR.Tests/bin/Debug/net48 &&
    XDG_CONFIG_HOME="$work/config" MONO_IOMAP=all timeout 1200 \
    xvfb-run -a -s "-screen 0 1920x1080x24" mono "$runner" RENDATOR.Tests.dll -noshadow -parallel none -xml "$work/rendator.xml") || status=1
  count "$work/rendator.xml"
else
  status=1
  failed=$((failed + 1))
fi

# FENNORIX: the phone app with its stand-ins, started through stubs/Phone against stubs/Server.
echo "== FENNORIX: build"
if dotnet build tests/FENNORIX.Tests/FENNORIX.Tests.csproj -nologo -v q; then
  echo "== FENNORIX: tests"
  timeout 1800 dotnet test tests/FENNORIX.Tests/FENNORIX.Tests.csproj --no-build -nologo \
    --logger "trx;LogFileName=$work/fennorix.trx" || status=1
  if r=$(python3 -c 'import sys, re
c = re.search(r"<Counters [^>]*", open(sys.argv[1]).read()).group(0)
g = lambda k: int(re.search(k + r"=\"(\d+)\"", c).group(1))
print(g("passed"), g("failed") + g("error") + g("timeout") + g("aborted"))' "$work/fennorix.trx" 2>/dev/null); then
    passed=$((passed + ${r% *}))
    failed=$((failed + ${r#* }))
  else
    failed=$((failed + 1))
  fi
else
  status=1
  failed=$((failed + 1))
fi

rm -rf "$work"
echo "$passed passed, $failed failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ]
