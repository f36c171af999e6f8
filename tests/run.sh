#!/bin/bash
# Drives EasyBanca over HTTP as a browser does (curl, a cookie jar, the anti-forgery token read from
# the form), on a copy of the site with a fresh database made from App_Data/EasyBanca.sql.
cd "$(dirname "$0")/.."
port=${PORT:-8090}
t=$(mktemp -d)
dotnet build src/EasyBanca/EasyBanca -nologo -v q > "$t/build" || { cat "$t/build"; exit 1; }
cp -a src/EasyBanca/EasyBanca "$t/app" && rm -f "$t/app/App_Data/EasyBanca.db"
APP=$t/app PORT=$port setsid ./start.sh > "$t/log" 2>&1 &
trap "kill -- -$!" EXIT
for i in $(seq 60); do curl -sf -o /dev/null "127.0.0.1:$port/Home/About" && break; sleep 2; done

# get PATH: the page's body; post PATH [curl options]: the form at PATH sent with them,
# redirects followed, the final page's body and then its address on the last line.
get() { curl -s -b "$t/jar" -c "$t/jar" "127.0.0.1:$port$1"; }
post() {
  local token=$(get "$1" | sed -n 's/.*name="__RequestVerificationToken" type="hidden" value="\([^"]*\)".*/\1/p')
  curl -s -L -b "$t/jar" -c "$t/jar" -w '\n%{url_effective}' -d "__RequestVerificationToken=$token" "${@:2}" "127.0.0.1:$port$1"
}
cidades() { curl -s -X POST "127.0.0.1:$port$1" | grep -o '"Text":"[^"]*"' | cut -d'"' -f4 | paste -sd,; }

passed=0 failed=0
check() { if "$@"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $*"; fi; }

about_and_contact() {
  get /Home/About | grep -q 'Your application description page.' && get /Home/Contact | grep -q 'Your contact page.'
}
cities_of_a_state_in_order() {
  [ "$(cidades /Home/GetCidades/1)" = 'Selecione...,Campinas,Santos' ] &&
  [ "$(cidades /Home/AddMateriaSugerida/2)" = 'Selecione...,Belo Horizonte,Uberlândia' ]
}

check about_and_contact
check cities_of_a_state_in_order

echo "$passed passed, $failed failed"
[ $failed = 0 ]
