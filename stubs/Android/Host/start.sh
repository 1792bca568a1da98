#!/usr/bin/env bash
# Stand-in for the device: starts the buyer backend stand-in unless it already listens, then the app on the
# stand-in Android host, which reads commands from standard input and prints the screen (see README.md).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
listening() { (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; }

if ! listening; then
  log="${TMPDIR:-/tmp}/renlemex-buyer-backend.log"
  echo "starting the backend stand-in (log: $log)" >&2
  setsid bash "$here/../../BuyerBackend/start.sh" >"$log" 2>&1 &
  backend=$!
  trap 'kill -- -"$backend" 2>/dev/null || true' EXIT
  until listening; do
    kill -0 "$backend" 2>/dev/null || { echo "the backend stand-in stopped; see $log" >&2; exit 1; }
    sleep 1
  done
fi
dotnet build "$here/AndroidHost.csproj" -v q -nologo >&2
dotnet run --no-build --project "$here/AndroidHost.csproj" -- "$@"
