#!/usr/bin/env bash
# Sets up the stand-in server (run as root): maps the host names that the code calls to 127.0.0.1,
# makes one self-signed certificate whose names cover the HTTPS hosts, gives it to Mono's
# HttpListener for port 443 and trusts it for Mono's clients.
set -euo pipefail
https_hosts="www.pretvornik-eracun.si demo.zzi.si ws.zzi.si wwwt.ajpes.si www.ajpes.si"
http_hosts="vat-registry.example"

hosts=$(grep -v '# back-end stand-ins' /etc/hosts || true)
printf '%s\n127.0.0.1 %s %s # back-end stand-ins\n' "$hosts" "$https_hosts" "$http_hosts" > /etc/hosts

dir="$HOME/.config/.mono/httplistener"
mkdir -p "$dir"
work=$(mktemp -d)
san=$(printf 'DNS:%s,' $https_hosts); san=${san%,}
# Mono cannot give the listener a key whose private numbers are shorter than full length: make another.
until
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=back-end stand-ins" \
		-addext "subjectAltName=$san" -keyout "$work/key.pem" -out "$work/cert.pem" 2>/dev/null
	openssl rsa -in "$work/key.pem" -traditional 2>/dev/null | openssl asn1parse |
		awk -F: '/INTEGER/ { n++; l = length($NF); if (n > 3 && l != 512 && l != 256) short = 1 } END { exit short }'
do :; done
openssl x509 -in "$work/cert.pem" -outform DER -out "$dir/443.cer"
openssl rsa -in "$work/key.pem" -outform PVK -pvk-none -out "$dir/443.pvk" 2>/dev/null
# An earlier stand-in certificate in the trust store has the same subject: it goes first.
for old in "$HOME"/.config/.mono/certs/Trust/*.cer "$HOME"/.config/.mono/new-certs/Trust/*; do
	[ -f "$old" ] || continue
	openssl x509 -in "$old" -inform "$([ "${old##*.}" = cer ] && echo DER || echo PEM)" -noout -subject 2>/dev/null |
		grep -q 'back-end stand-ins' && rm -f "$old"
done
cert-sync --user "$work/cert.pem" >/dev/null
rm -rf "$work"
