#!/bin/sh
# Starts a throwaway dovecot for the scheduler tests: POP3 on 127.0.0.1:${POP3PORT:-10110}, IMAP on
# 127.0.0.1:${IMAPPORT:-10143}, user "helpdesk" password "secret", whose mailbox holds the two mails
# given as arguments (files). Installs Debian's dovecot-pop3d/dovecot-imapd when missing. Needs root.
set -e
DIR=${DOVECOTDIR:-/tmp/renridor-dovecot}
if ! command -v dovecot >/dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends dovecot-pop3d dovecot-imapd
fi
if [ -f "$DIR/run/master.pid" ]; then
    PID=$(cat "$DIR/run/master.pid")
    kill "$PID" 2>/dev/null || true
    while kill -0 "$PID" 2>/dev/null; do sleep 0.2; done
fi
rm -rf "$DIR" && mkdir -p "$DIR/run" "$DIR/home/helpdesk/Maildir/cur" "$DIR/home/helpdesk/Maildir/new" "$DIR/home/helpdesk/Maildir/tmp"
n=0
for mail in "$@"; do n=$((n+1)); cp "$mail" "$DIR/home/helpdesk/Maildir/new/100000000$n.M$n.test"; done
chown -R mail:mail "$DIR/home"
echo "helpdesk:{PLAIN}secret" > "$DIR/passwd"
cat > "$DIR/dovecot.conf" <<CONF
protocols = pop3 imap
listen = 127.0.0.1
base_dir = $DIR/run
log_path = $DIR/dovecot.log
ssl = no
disable_plaintext_auth = no
first_valid_uid = 8
pop3_uidl_format = %08Xu%08Xv
mail_location = maildir:~/Maildir
passdb {
  driver = passwd-file
  args = scheme=PLAIN $DIR/passwd
}
userdb {
  driver = static
  args = uid=mail gid=mail home=$DIR/home/%u
}
service pop3-login {
  inet_listener pop3 {
    port = ${POP3PORT:-10110}
  }
}
service imap-login {
  inet_listener imap {
    port = ${IMAPPORT:-10143}
  }
  inet_listener imaps {
    port = 0
  }
}
CONF
dovecot -c "$DIR/dovecot.conf" </dev/null >"$DIR/start.log" 2>&1 || { cat "$DIR/start.log"; exit 1; }
