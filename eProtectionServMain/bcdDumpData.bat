#!/bin/sh
# Writes the current boot entry, as bcdedit.exe lists it, to bcdData.txt beside this script.
cd "$(dirname "$0")" && bcdedit.exe /enum {current} > bcdData.txt
