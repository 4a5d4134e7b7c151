#!/usr/bin/env bash
# Stand-in for the update server: builds the stand-in updater, lays out an update folder
# (version.txt and update.zip) and serves it on 127.0.0.1 at the port of src/config.ini's URL
# until stopped. Usage: stubs/serve-update.sh [VERSION], by default one above CurrentVer.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
ini="$root/src/config.ini"
current=$(sed -n 's/^CurrentVer=//p' "$ini" | tr -d '\r')
version=${1:-$(echo "$current" | awk -F. -v OFS=. '{ $NF += 1; print }')}
port=$(sed -n 's|^URL=.*:\([0-9]*\).*|\1|p' "$ini" | tr -d '\r')

out=$(mktemp -d)
dotnet build "$root/stubs/Updater" -o "$out/package/Updater"
sed "s/^CurrentVer=.*/CurrentVer=$version/" "$ini" > "$out/package/config.ini"
mkdir "$out/www"
echo "$version" > "$out/www/version.txt"
(cd "$out/package" && python3 -m zipfile -c "$out/www/update.zip" Updater config.ini)

echo "Serving version $version at http://127.0.0.1:$port/"
exec python3 -m http.server "$port" --bind 127.0.0.1 --directory "$out/www"
