#!/usr/bin/env bash
# Builds the uninstaller once, then runs it per case in a fresh working directory with a recording pip first on PATH.
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/src" -o "$root/src/bin/test" -v q --nologo >/dev/null || { echo "build failed"; exit 1; }
base=$(mktemp -d); trap 'rm -rf "$base"' EXIT
passed=0 failed=0
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1: $2"; fi; }

# run ANSWERS [no-tool]: lays out the folders and runs the program; sets $tool, $temp, $out, $rc.
run() {
  dir=$(mktemp -d -p "$base"); cd "$dir"
  tool='C:\AnonimTool' temp="C:\\Users\\$(id -un)\\AppData\\Local\\Temp"
  mkdir -p "$tool/a/b" "$tool/.git" "$temp/sub" bin
  touch "$tool/top.txt" "$tool/a/b/deep.txt" "$tool/uninstall.exe" "$tool/.git/HEAD" "$temp/t.tmp" "$temp/sub/s.tmp"
  [ -z "${2:-}" ] || rm -r "$tool"
  printf '#!/bin/sh\necho "$*" >> "%s/pip.log"\n' "$dir" > bin/pip; chmod +x bin/pip; touch pip.log
  out=$(printf "$1" | PATH="$dir/bin:$PATH" "$root/src/bin/test/uninstall" 2>&1); rc=$?
}

run 'n\n'
check "cancel exits 1" '[ $rc = 1 ]'
check "cancel deletes nothing" '[ $(find C:* -type f | wc -l) = 6 ]'

run 'y\n0\n'
check "install folder keeps uninstall.exe and .git" '[ "$(cd "$tool" && find . -mindepth 1 | sort | tr "\n" " ")" = "./.git ./uninstall.exe " ]'
check "temp folder emptied" '[ -z "$(ls -A "$temp")" ]'
check "0 runs no pip" '[ ! -s pip.log ]'

run 'y\n1\n'
libs="bs4 pystyle colorama pyfiglet folium phonenumbers requests asyncio psutil uuid datetime faker pyperclip keyboard torch torchvision legacy pillow openai==0.28 telethon gitpython beautifulsoup4"
check "pip uninstalls each lib in order" '[ "$(cat pip.log)" = "$(printf "uninstall -y %s\n" $libs)" ]'
check "goodbye printed" '[[ $out == *"Successfully deleted AnonimTool, Bye :( .."* ]]'

run 'y\n0\n' no-tool
check "missing install folder prints Error" '[[ $out == *"Error:"* ]]'
check "temp folder still emptied" '[ -z "$(ls -A "$temp")" ]'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
