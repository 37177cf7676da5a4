#!/bin/bash
# Starts the web application on 127.0.0.1 and prints its URL: PostgreSQL 15 (tests/pg.sh), an SMTP sink that
# saves each mail as a file in $MAIL_DIR, fastcgi-mono-server4 (MONO_IOMAP=all) on the web root, nginx in front.
# Run as root; installs what is missing. "./start.sh stop" stops them again.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
WEBROOT=${WEBROOT:-$ROOT/Renridor.ServiceDesk.WebUserInterface/src}
RUN=${RUN:-/tmp/renridor-run}
HTTP_PORT=${HTTP_PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
SMTP_PORT=${SMTP_PORT:-25}
MAIL_DIR=${MAIL_DIR:-$RUN/mail}
export PGPORT=${PGPORT:-5433} PGDATA=${PGDATA:-/tmp/renridor-pg}
PG_CTL=/usr/lib/postgresql/15/bin/pg_ctl

if [ "$1" = stop ]; then
    for name in fastcgi smtp; do
        if [ -f "$RUN/$name.pid" ]; then kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true; rm -f "$RUN/$name.pid"; fi
    done
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
    # PostgreSQL is stopped only when this script started it (tests may share the cluster of tests/pg.sh).
    if [ -f "$RUN/pg.started" ]; then
        runuser -u postgres -- $PG_CTL -D "$(cat "$RUN/pg.started")" -w stop >/dev/null || true
        rm -f "$RUN/pg.started"
    fi
    exit 0
fi

missing=""
for package in mono-complete mono-fastcgi-server4 nginx-light postgresql python3; do
    dpkg -s $package >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
mkdir -p "$RUN" "$MAIL_DIR"

if ! runuser -u postgres -- $PG_CTL -D "$PGDATA" status >/dev/null 2>&1; then
    sh "$ROOT/tests/pg.sh" >/dev/null
    echo "$PGDATA" > "$RUN/pg.started"
fi

if ! { [ -f "$RUN/smtp.pid" ] && kill -0 "$(cat "$RUN/smtp.pid")" 2>/dev/null; }; then
    cat > "$RUN/smtpsink.py" <<'EOF'
import asyncore, os, smtpd, sys, time

class Sink(smtpd.SMTPServer):
    count = 0

    def process_message(self, peer, mailfrom, rcpttos, data, **kwargs):
        Sink.count += 1
        name = os.path.join(sys.argv[2], '%d-%d.eml' % (time.time() * 1000, Sink.count))
        with open(name + '.tmp', 'wb') as f:
            f.write(data)
        os.rename(name + '.tmp', name)

Sink(('127.0.0.1', int(sys.argv[1])), None, decode_data=False)
asyncore.loop()
EOF
    nohup python3 -W ignore "$RUN/smtpsink.py" "$SMTP_PORT" "$MAIL_DIR" >"$RUN/smtp.log" 2>&1 &
    echo $! > "$RUN/smtp.pid"
fi

if ! { [ -f "$RUN/fastcgi.pid" ] && kill -0 "$(cat "$RUN/fastcgi.pid")" 2>/dev/null; }; then
    MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:$FASTCGI_PORT \
        >"$RUN/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
fi

cat > "$RUN/nginx.conf" <<EOF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log $RUN/nginx-access.log;
    client_max_body_size 50m;
    # Mono's FastCGI server now and then ends a request without an answer; nginx then asks it once more
    # (GET and other idempotent requests only).
    upstream mono {
        server 127.0.0.1:$FASTCGI_PORT max_fails=0;
        server 127.0.0.1:$FASTCGI_PORT max_fails=0 backup;
    }
    server {
        listen 127.0.0.1:$HTTP_PORT;
        root $WEBROOT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_next_upstream error timeout invalid_header;
            fastcgi_pass mono;
        }
    }
}
EOF
if [ -f "$RUN/nginx.pid" ] && kill -0 "$(cat "$RUN/nginx.pid")" 2>/dev/null; then
    nginx -c "$RUN/nginx.conf" -s reload 2>/dev/null
else
    nginx -c "$RUN/nginx.conf"
fi

for i in $(seq 30); do
    (exec 3<>/dev/tcp/127.0.0.1/$FASTCGI_PORT) 2>/dev/null && break
    sleep 1
done
echo "http://127.0.0.1:$HTTP_PORT/"
