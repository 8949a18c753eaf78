#!/bin/sh
# Stand-in for bspatch.exe, which patch.bat runs as: bspatch.exe "<old>" "<new>" "<patch>"
# Hands the arguments on to bspatch from Debian's bsdiff package.
exec bspatch "$1" "$2" "$3"
