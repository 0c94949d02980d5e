#!/usr/bin/env bash
# Builds the library and the stand-in host, then runs each case as a fresh run of the host in a
# scratch folder of its own, since the static constructor runs once per process.
set -u
cd "$(dirname "$0")/.."
dotnet build src -v q -nologo || exit 1
dotnet build stubs -v q -nologo || exit 1
dll=Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster.dll
proxy=774cabf79af140b3987dfbdcb45a5497_Proxy.dll
values="Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster 774cabf79af140b3987dfbdcb45a5497 10.5.604.0"
scratch=$(mktemp -d)
trap 'rm -rf "$scratch"' EXIT
passed=0 failed=0

check() { # name, then a condition that must hold
  if eval "$2"; then passed=$((passed + 1)); echo "pass: $1"; else failed=$((failed + 1)); echo "FAIL: $1"; fi
}
fresh() { # a new folder holding the built DLL, the host and the template
  dir="$scratch/$1"
  mkdir "$dir" && cp src/bin/Debug/net48/$dll stubs/bin/Debug/net48/{Host.exe,ProxyDllTemplate.tpl} "$dir"
}
run() { # the host on this folder's DLL, calling the given methods; sets out and rc
  out=$(mono "$dir/Host.exe" "$dir/$dll" "$@" 2>&1); rc=$?
}
says() { [[ "$out" == *"$1"* ]]; }
mtime() { stat -c %Y "$dir/$proxy"; }

fresh first
run Draw GetLogicalNames GetInputParameters GetOutputParameters
check "missing proxy is compiled from the template" '[ -f "$dir/$proxy" ]'
for method in Draw GetLogicalNames GetInputParameters GetOutputParameters; do
  check "$method is forwarded to the proxy" 'grep -qx "$method: $values" <<< "$out"'
done
built="$dir/$proxy"

fresh newer-proxy
cp "$built" "$dir" && touch -d 2001-01-01 "$dir/$proxy" && touch -d 2000-01-01 "$dir/ProxyDllTemplate.tpl"
before=$(mtime)
run Draw
check "proxy newer than the template is kept and loaded" '[ "$rc/$(mtime)/$out" = "0/$before/Draw: $values" ]'

fresh older-proxy
cp "$built" "$dir" && touch -d 2000-01-01 "$dir/$proxy"
before=$(mtime)
run Draw
check "proxy older than the template is rebuilt" '[ "$rc/$out" = "0/Draw: $values" ] && [ "$(mtime)" -gt "$before" ]'

fresh no-template
cp "$built" "$dir" && rm "$dir/ProxyDllTemplate.tpl"
run Draw
check "proxy without a template is loaded as it is" '[ "$rc/$out" = "0/Draw: $values" ]'

fresh broken-template
echo "this is not C#" > "$dir/ProxyDllTemplate.tpl"
run Draw
check "template that does not compile fails the type's initialisation" \
  '[ $rc -ne 0 ] && says TypeInitializationException && says "Failed to compile assembly from source!"'

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
