#!/usr/bin/env bash
# Installs, on a fresh Debian machine and as root, what the build, the tests and the starts need.
# Running it again installs nothing new.
set -euo pipefail

apt-get update
apt-get install -y --no-install-recommends mono-devel xvfb xauth netcat-openbsd
