#!/usr/bin/env bash
# Builds the device-library stand-ins as Windows x64 DLLs into stubs/devices/bin/.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
for lib in RtHIDLib VIALib GenLib FreqLib CmediaLib; do
	x86_64-w64-mingw32-gcc -std=c99 -O2 -Wall -Wno-unused-parameter -shared -s -o "bin/$lib.dll" "$lib.c" -ladvapi32
done
