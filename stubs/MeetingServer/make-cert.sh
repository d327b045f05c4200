#!/usr/bin/env bash
# Makes a local test CA and a server certificate for 127.0.0.1 / localhost for MeetingServer's
# TLS port, and makes Mono trust the CA so that certificate validation reports no errors.
#
#   bash make-cert.sh [out-dir]        (default: certs/ beside this script)
#
# Writes out-dir/ca.crt, server.crt, server.key and server.pfx (password "meetingserver",
# the server's default); the CA key is deleted once used. Nothing here is committed: run it
# before building, so the build copies server.pfx beside MeetingServer.exe.
# As root the CA is trusted machine-wide (system store + Mono's machine store), which holds for
# every HOME; otherwise only in the current user's Mono store.
# If out-dir already holds a certificate, it is kept and only the trust step runs again.
set -euo pipefail

here="$(cd "$(dirname "$0")" && pwd)"
out="${1:-$here/certs}"
mkdir -p "$out"
cd "$out"

if [ ! -f server.pfx ] || [ ! -f ca.crt ]; then
    # The CA.
    openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
        -keyout ca.key -out ca.crt -subj "/CN=MeetingServer Test CA" \
        -addext "basicConstraints=critical,CA:TRUE" \
        -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null

    # The server certificate, signed by the CA.
    openssl req -newkey rsa:2048 -nodes -sha256 -keyout server.key -out server.csr \
        -subj "/CN=127.0.0.1" 2>/dev/null
    cat > server.ext <<'EOF'
basicConstraints=CA:FALSE
keyUsage=critical,digitalSignature,keyEncipherment
extendedKeyUsage=serverAuth
subjectAltName=IP:127.0.0.1,DNS:localhost,DNS:127.0.0.1
EOF
    openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial \
        -days 825 -sha256 -extfile server.ext -out server.crt 2>/dev/null
    rm -f server.csr server.ext ca.srl

    # Mono reads PKCS#12 only with the older 3DES/SHA1 protection.
    openssl pkcs12 -export -out server.pfx -inkey server.key -in server.crt -certfile ca.crt \
        -passout pass:meetingserver -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
    # The CA key is not needed once the server certificate is signed; drop it so no one can
    # sign more certificates with a CA this machine trusts.
    rm -f ca.key
    chmod 600 server.key server.pfx
    echo "make-cert: made $out/server.pfx"
fi

# cert-sync makes a Mono store hold exactly the certificates it is given, so always give it the
# whole system bundle (plus the test CA), never the test CA alone.
if [ "$(id -u)" = 0 ]; then
    mkdir -p /usr/local/share/ca-certificates
    cp ca.crt /usr/local/share/ca-certificates/meetingserver-test-ca.crt
    update-ca-certificates >/dev/null
    # update-ca-certificates runs cert-sync through Mono's hook when ca-certificates-mono is
    # installed; run it here too in case the hook is missing.
    cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
    echo "make-cert: CA trusted machine-wide"
else
    bundle="$(mktemp)"
    cat /etc/ssl/certs/ca-certificates.crt ca.crt > "$bundle"
    cert-sync --quiet --user "$bundle"
    rm -f "$bundle"
    echo "make-cert: CA trusted for this user only ($HOME)"
fi
