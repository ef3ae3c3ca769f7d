# Sourced by test.sh and start.sh once the solution is built: starts the stand-ins from stubs/ on
# loopback and stops them when the calling script exits.
#   SharePoint 2010 site collection: http://localhost:18080/, user CONTOSO\administrator, password
#   pass@word1; its data in a new folder. Extra arguments (such as --no-approve) go to it.
#   Licensing and download host: https://localhost:18443/, with a self-signed certificate made
#   once with openssl and trusted for Mono with cert-sync; its downloads are two sample solutions
#   and two sample manuals.
standins_dir=$(mktemp -d)
certificate_dir="$HOME/.local/share/renrivan-standins"
if [ ! -f "$certificate_dir/cert.pvk" ]; then
    mkdir -p "$certificate_dir"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
        -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
        -keyout "$certificate_dir/key.pem" -out "$certificate_dir/cert.pem" 2>/dev/null
    openssl rsa -in "$certificate_dir/key.pem" -outform PVK -pvk-none -out "$certificate_dir/cert.pvk" 2>/dev/null
    openssl x509 -in "$certificate_dir/cert.pem" -outform DER -out "$certificate_dir/cert.cer"
fi
cert-sync --user "$certificate_dir/cert.pem" >/dev/null

mkdir -p "$standins_dir/downloads"
for name in RenrivanSolution1.wsp RenrivanSolution2.wsp RenrivanManual1.pdf RenrivanManual2.pdf; do
    echo "sample $name" > "$standins_dir/downloads/$name"
done

mono stubs/SharePointSite/bin/Debug/net48/SharePointSite.exe http://localhost:18080/ "$standins_dir/site" 'CONTOSO\administrator' 'pass@word1' "$@" &
standin_pids=$!
mono stubs/LicensingServer/bin/Debug/net48/LicensingServer.exe https://localhost:18443/ "$certificate_dir/cert.cer" "$certificate_dir/cert.pvk" "$standins_dir/downloads" &
standin_pids="$standin_pids $!"
trap 'kill $standin_pids 2>/dev/null; rm -rf "$standins_dir"' EXIT

for _ in $(seq 50); do
    if curl -s -o /dev/null http://localhost:18080/ && curl -sk -o /dev/null https://localhost:18443/; then
        break
    fi
    sleep 0.2
done
