#!/bin/bash
# Builds EasyBanca, makes its database if missing and serves it on 127.0.0.1:$PORT; APP names another site folder.
set -e
cd "$(dirname "$0")"
app=${APP:-$PWD/src/EasyBanca/EasyBanca}
port=${PORT:-8080}
dotnet build "$app" -nologo -v q
[ -f "$app/App_Data/EasyBanca.db" ] || sqlite3 "$app/App_Data/EasyBanca.db" < "$app/App_Data/EasyBanca.sql"
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off; pid $run/nginx.pid; error_log $run/error.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$port; root $app; rewrite ^/$ /Home last;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$((port + 1));
    }
  }
}
CONF
x=/opt/mono-amd64 fcgi=fastcgi-mono-server4
[ -d $x ] && fcgi="qemu-x86_64-static -L $x $x/usr/bin/mono-sgen --interpreter /usr/lib/mono/4.5/$fcgi.exe"
$fcgi /applications=/:"$app" /socket=tcp:127.0.0.1:$((port + 1)) &
trap "kill $!" EXIT
nginx -c "$run/nginx.conf"
