#!/bin/sh
# Gives https://localhost:1989/ a self-signed certificate for Mono's HttpListener (which reads it
# from ~/.config/.mono/httplistener), as Windows would bind one to the port. Run once a machine.
set -e
port=${1:-1989}
dir=$(mktemp -d)
openssl req -x509 -newkey rsa:2048 -nodes -keyout "$dir/k.pem" -out "$dir/c.pem" -days 3650 -subj /CN=localhost 2>/dev/null
openssl x509 -in "$dir/c.pem" -outform DER -out "$dir/c.cer"
openssl rsa -in "$dir/k.pem" -outform PVK -pvk-none -out "$dir/k.pvk" 2>/dev/null
httpcfg -del -port "$port" >/dev/null 2>&1 || true
httpcfg -add -port "$port" -pvk "$dir/k.pvk" -cert "$dir/c.cer"
rm -rf "$dir"
