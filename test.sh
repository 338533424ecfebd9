#!/usr/bin/env bash
# Builds the libraries, stand-ins, tests and examples, starts the stand-ins and runs every test
# under Mono (in Xvfb for the certificate dialog). Run as root: the stand-ins use ports 80 and 443.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Backend.slnx -nologo -v q -clp:ErrorsOnly

bash stubs/setup.sh
export FILEBOX_API_KEY=test-kljuc
filebox=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true; rm -rf "$filebox"' EXIT
mono stubs/StandInServer/bin/Debug/net48/StandInServer.exe --filebox-key "$FILEBOX_API_KEY" --filebox-dir "$filebox" & pids+=($!)
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 >/dev/null 2>&1 & pids+=($!)
for port in 2525 80 443; do
	for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
curl -s -o /dev/null "http://127.0.0.1/renviliogetmessage?guid=warm-up" || true

export MONO_IOMAP=all
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log=$(mktemp)
status=0
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Backend.Tests.dll 2>&1 | tee "$log" || status=$?
summary=$(grep -E 'Total: [0-9]+' "$log" | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed)) passed, $((failed + errors)) failed"
exit "$status"
