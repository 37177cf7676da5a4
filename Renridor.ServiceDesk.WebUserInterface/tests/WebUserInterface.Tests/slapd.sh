#!/bin/sh
# Starts a throwaway slapd standing in for Active Directory: LDAP on 127.0.0.1:${LDAPPORT:-3890},
# base dc=example,dc=org (manager cn=admin,dc=example,dc=org password "secret") holding the unit
# ou=People and the one user uid=ann.ldap in it. Installs Debian's slapd/ldap-utils when missing.
# Needs root.
set -e
DIR=${SLAPDDIR:-/tmp/renridor-slapd}
PORT=${LDAPPORT:-3890}
if ! command -v slapd >/dev/null || ! command -v ldapsearch >/dev/null; then
    echo "slapd slapd/no_configuration boolean true" | debconf-set-selections
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends slapd ldap-utils
fi
if [ -f "$DIR/slapd.pid" ]; then
    PID=$(cat "$DIR/slapd.pid")
    kill "$PID" 2>/dev/null || true
    while kill -0 "$PID" 2>/dev/null; do sleep 0.2; done
fi
rm -rf "$DIR" && mkdir -p "$DIR/data"
cat > "$DIR/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $DIR/slapd.pid
access to * by * read
database mdb
suffix "dc=example,dc=org"
rootdn "cn=admin,dc=example,dc=org"
rootpw secret
directory $DIR/data
CONF
slapadd -f "$DIR/slapd.conf" <<LDIF
dn: dc=example,dc=org
objectClass: dcObject
objectClass: organization
o: Example
dc: example

dn: ou=People,dc=example,dc=org
objectClass: organizationalUnit
ou: People

dn: uid=ann.ldap,ou=People,dc=example,dc=org
objectClass: inetOrgPerson
uid: ann.ldap
cn: Ann Ldap
givenName: Ann
sn: Ldap
mail: ann.ldap@example.org
LDIF
slapd -f "$DIR/slapd.conf" -h "ldap://127.0.0.1:$PORT/"
i=0
until ldapsearch -x -H "ldap://127.0.0.1:$PORT/" -b "dc=example,dc=org" -s base >/dev/null 2>&1; do
    i=$((i+1)); [ $i -lt 50 ] || exit 1; sleep 0.2
done
