#!/bin/sh
# Starts MariaDB, loads db/schema.sql, builds and serves the site on http://127.0.0.1:8080/ once it answers.
set -e
cd "$(dirname "$0")"
service mariadb start
mysql < db/schema.sql
dotnet build src/mywebsite -nologo -v q
pkill -f fastcgi-mono-server4 || true
nginx -c /tmp/posweb-nginx.conf -s stop 2>/dev/null || true
setsid nohup fastcgi-mono-server4 /applications=/:"$PWD/src/mywebsite" /socket=tcp:127.0.0.1:9000 > /tmp/posweb-mono.log 2>&1 &
cat > /tmp/posweb-nginx.conf <<END
events { }
http {
    server {
        listen 127.0.0.1:8080;
        root $PWD/src/mywebsite;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
END
nginx -c /tmp/posweb-nginx.conf
for i in $(seq 120); do curl -sfo /dev/null http://127.0.0.1:8080/MainPage.aspx && exit 0; sleep 1; done
exit 1
