#!/bin/bash
# Drives EasyBanca over HTTP as a browser does, on a copy of the site with a fresh database.
cd "$(dirname "$0")/.."
port=${PORT:-8090}
t=$(mktemp -d)
dotnet build src/EasyBanca/EasyBanca -nologo -v q > "$t/build" || { cat "$t/build"; exit 1; }
cp -a src/EasyBanca/EasyBanca "$t/app" && rm -f "$t/app/App_Data/EasyBanca.db"
APP=$t/app PORT=$port setsid ./start.sh > "$t/log" 2>&1 &
trap "kill -- -$!" EXIT
for i in $(seq 60); do curl -sf -o /dev/null "127.0.0.1:$port/Home/About" && break; sleep 2; done

# post PATH [curl options]: sends the form at PATH; the last line is the final address.
get() { curl -s -b "$t/jar" -c "$t/jar" "127.0.0.1:$port$1" | unescape; }
unescape() { python3 -c 'import html, sys; print(html.unescape(sys.stdin.read()))'; }
post() {
  local token=$(get "$1" | sed -n 's/.*name="__RequestVerificationToken" type="hidden" value="\([^"]*\)".*/\1/p')
  curl -s -L -b "$t/jar" -c "$t/jar" -w '\n%{url_effective}' -d "__RequestVerificationToken=$token" "${@:2}" "127.0.0.1:$port$1" | unescape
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
home_lists_subjects_and_states() {
  local page=$(get /)
  for item in Português Matemática História Geografia Acre 'Minas Gerais' 'São Paulo'; do
    grep -q "$item" <<< "$page" || return 1
  done
}

# register NOME LOGIN EMAIL TIPO: the registration form, subjects 1 and 3 checked
register() {
  post /Usuarios/Create -d "Nome=$1" -d "Login=$2" -d Senha=segredo -d "Email=$3" -d "TipoUsuario=$4" \
    -d Materia[0].Codigo=1 -d Materia[0].Selecionado=true -d Materia[1].Codigo=2 -d Materia[1].Selecionado=false \
    -d Materia[2].Codigo=3 -d Materia[2].Selecionado=true -d Materia[3].Codigo=4 -d Materia[3].Selecionado=false
}
sql() { sqlite3 "$t/app/App_Data/EasyBanca.db" "$1"; }
users() { sql 'SELECT count(*) FROM Usuarios'; }
register_logs_in_with_subjects() {
  local page=$(register Ana ana ana@x.br USUARIO)
  grep -q '/Usuarios/IndexUsuario$' <<< "$page" && grep -q '<td>Ana</td>' <<< "$page" || return 1
  page=$(get "$(grep -o '/Usuarios/Details/[0-9]*' <<< "$page")")
  grep -q 'Português' <<< "$page" && grep -q 'História' <<< "$page" && ! grep -q 'Matemática' <<< "$page" &&
  [ "$(sql 'SELECT Senha FROM Usuarios')" != segredo ]
}
register_refuses_repeats_and_empty_login() {
  register Outra ana outra@x.br USUARIO | grep -q 'Login informado já existe.' &&
  register Outra outra ana@x.br USUARIO | grep -q 'Email informado já existe.' &&
  register Outra '' outra@x.br USUARIO | grep -q 'The Login field is required.' && [ "$(users)" = 1 ]
}
login() { post /Usuarios/Login -d "Login=$1" -d "Senha=$2" | tail -1; }
refused() { curl -s -b "$t/jar" -o /dev/null -w '%{redirect_url}' "127.0.0.1:$port$1" | grep -q /Usuarios/Login; }
login_lands_by_type_and_logout() {
  register Adm adm adm@x.br ADMINISTRADOR > /dev/null && register Mod mod mod@x.br MODERADOR > /dev/null &&
  [[ $(login adm segredo) == */Usuarios/IndexUsuario ]] && refused /Usuarios/Index &&
  sql "UPDATE Usuarios SET TipoUsuario = CASE Login WHEN 'adm' THEN 2 WHEN 'mod' THEN 1 ELSE 0 END" &&
  post /Usuarios/Login -d Login=ana -d Senha=errada | grep -q 'Login ou Senha incorretos.' &&
  [[ $(login ana segredo) == */Usuarios/IndexUsuario ]] &&
  [[ $(login mod segredo) == */Usuarios/IndexModerador ]] &&
  [[ $(login adm segredo) == */Usuarios ]] &&
  [[ $(curl -s -b "$t/jar" -c "$t/jar" -o /dev/null -w '%{redirect_url}' 127.0.0.1:$port/Usuarios/Logout) == *:$port/ ]] &&
  refused /Usuarios/Index
}
details_needs_a_known_id() {
  login adm segredo > /dev/null
  [ "$(curl -s -b "$t/jar" -o /dev/null -w '%{http_code}' 127.0.0.1:$port/Usuarios/Details)" = 400 ] &&
  [ "$(curl -s -b "$t/jar" -o /dev/null -w '%{http_code}' 127.0.0.1:$port/Usuarios/Details/99)" = 404 ]
}
# edit CODIGO NOME LOGIN EMAIL: user 1's form sent for user CODIGO as ADMINISTRADOR
edit() { post /Usuarios/Edit/1 -d Codigo=$1 -d Nome=$2 -d Login=$3 -d Senha=segredo -d Email=$4 -d TipoUsuario=ADMINISTRADOR; }
edit_changes_name_and_email() {
  login ana segredo > /dev/null && edit 1 Ana3 ana ana@x.br | grep -q '<td>Ana3</td>' && edit 2 Outro adm adm@x.br > /dev/null &&
  [ "$(sql 'SELECT Nome || TipoUsuario FROM Usuarios WHERE Codigo < 3')" = $'Ana30\nAdm2' ] &&
  login adm segredo > /dev/null && edit 1 Ana2 ana ana2@x.br | grep -q '<td>Ana2</td><td>ana</td><td>ana2@x.br</td>'
}
delete_keeps_the_subjects() {
  ! post /Usuarios/Delete/1 | grep -q '<td>ana</td>' && [ "$(users)" = 2 ] &&
  [ "$(sql 'SELECT count(*) FROM Materias')" = 4 ]
}

check about_and_contact
check cities_of_a_state_in_order
check home_lists_subjects_and_states
check register_logs_in_with_subjects
check register_refuses_repeats_and_empty_login
check login_lands_by_type_and_logout
check details_needs_a_known_id
check edit_changes_name_and_email
check delete_keeps_the_subjects

echo "$passed passed, $failed failed"
[ $failed = 0 ]
