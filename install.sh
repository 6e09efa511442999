#!/usr/bin/env bash
# Installs, on a fresh Debian machine and as root, what the build, the tests and the starts need.
# Running it again installs nothing new.
set -euo pipefail

apt-get update
apt-get install -y --no-install-recommends mono-devel xvfb xauth netcat-openbsd

# 002_VelriNor is 32-bit code: its tests and example run under Debian's i386 Mono runtime, unpacked
# into MONO32 beside the 64-bit Mono, whose managed assemblies it shares.
MONO32=/opt/mono-i386
dpkg --print-foreign-architectures | grep -qx i386 || { dpkg --add-architecture i386 && apt-get update; }
apt-get install -y --no-install-recommends libc6:i386 zlib1g:i386 libgssapi-krb5-2:i386 gcc-multilib
if [ ! -x "$MONO32/usr/bin/mono-sgen" ]; then
    debs=$(mktemp -d)
    (cd "$debs" && apt-get download mono-runtime-sgen:i386 mono-runtime-common:i386)
    for deb in "$debs"/*.deb; do dpkg -x "$deb" "$MONO32"; done
    rm -rf "$debs" "$MONO32/usr/lib/mono"
    ln -s /usr/lib/mono "$MONO32/usr/lib/mono"
    sed "s#\$mono_libdir#$MONO32/usr/lib#g" "$MONO32/etc/mono/config" > "$MONO32/etc/mono/config32"
fi
printf '#!/bin/sh\nexec %s --config %s "$@"\n' "$MONO32/usr/bin/mono-sgen" "$MONO32/etc/mono/config32" > /usr/local/bin/mono32
chmod +x /usr/local/bin/mono32
