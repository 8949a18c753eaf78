#!/bin/sh
# Stand-in for md5.exe, which patch.bat runs as: md5.exe -c<MD5> "<file>"
# Exits 0 when the file's MD5 is <MD5> (case aside), 1 when it is not or the file can't be read.
expected=$(printf '%s' "${1#-c}" | tr 'A-F' 'a-f')
actual=$(md5sum 2>/dev/null < "$2") || exit 1
[ "${actual%% *}" = "$expected" ]
