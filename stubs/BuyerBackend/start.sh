#!/usr/bin/env bash
# Stand-in for the buyer backend: makes a local CA and a certificate for localhost and 127.0.0.1 (once, outside the repository),
# has this machine trust the CA, then runs the server. "--cert-only" stops after the certificate; other arguments go to the server.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
certs="${XDG_DATA_HOME:-$HOME/.local/share}/renlemex-buyer-backend"
trusted=/usr/local/share/ca-certificates/renlemex-buyer-backend-ca.crt

if [ ! -s "$certs/localhost.crt" ] || [ ! -s "$certs/localhost.key" ] || [ ! -s "$certs/ca.crt" ]; then
  mkdir -p "$certs"
  openssl req -x509 -newkey rsa:2048 -nodes -days 825 -subj "/CN=RenleMex buyer backend stand-in CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout "$certs/ca.key" -out "$certs/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout "$certs/localhost.key" -out "$certs/localhost.csr" 2>/dev/null
  printf 'subjectAltName=DNS:localhost,IP:127.0.0.1\nbasicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n' > "$certs/localhost.ext"
  openssl x509 -req -in "$certs/localhost.csr" -CA "$certs/ca.crt" -CAkey "$certs/ca.key" -CAcreateserial -days 825 \
    -extfile "$certs/localhost.ext" -out "$certs/localhost.crt" 2>/dev/null
  chmod 600 "$certs/ca.key" "$certs/localhost.key"
fi

if ! cmp -s "$certs/ca.crt" "$trusted"; then
  if [ -w "$(dirname "$trusted")" ]; then
    cp "$certs/ca.crt" "$trusted"
    update-ca-certificates >/dev/null 2>&1
  else
    echo "start.sh: cannot write $trusted; trust $certs/ca.crt by hand for the wss socket" >&2
  fi
fi

if [ "${1:-}" = "--cert-only" ]; then
  echo "$certs/localhost.crt"
  exit 0
fi
exec dotnet run --project "$here/BuyerBackend.csproj" -- --cert "$certs/localhost.crt" --key "$certs/localhost.key" "$@"
