#!/bin/bash
# Puts a self-signed RSA certificate with its key into the current user's Mono store, for the signer stand-in.
set -e
cd "$(mktemp -d)"
openssl req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 365 -subj /CN=signer 2>/dev/null
openssl pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:signer -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
certmgr -importKey -c -p signer My cert.pfx
certmgr -add -c -p signer My cert.pfx
