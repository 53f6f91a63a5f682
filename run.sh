#!/bin/bash
# ./run.sh start: build, fill site/bin, start PostgreSQL, fastcgi-mono-server4 and nginx on http://127.0.0.1/
# ./run.sh stop:  stop the fastcgi server and nginx started here, by pid.
# ./run.sh db:    start PostgreSQL only, creating the role and database on first use (the tests need it).
set -e
here=$(cd "$(dirname "$0")" && pwd)
run="$here/.run"
site="$here/site"
fcgi_port=9000
db=backend; db_user=backend; db_password=backend

start_db() {
	pg_lsclusters -h | grep -q . || pg_createcluster 15 main >/dev/null
	pg_lsclusters -h | awk '{print $1, $2, $4}' | while read v c s; do
		[ "$s" = online ] || pg_ctlcluster "$v" "$c" start
	done
	for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
	if ! su postgres -c "psql -tAc \"select 1 from pg_roles where rolname='$db_user'\"" | grep -q 1; then
		su postgres -c "psql -qc \"create role $db_user login password '$db_password'\""
	fi
	# the tests create and drop a database of their own
	su postgres -c "psql -qc \"alter role $db_user createdb\""
	if ! su postgres -c "psql -tAc \"select 1 from pg_database where datname='$db'\"" | grep -q 1; then
		su postgres -c "psql -qc \"create database $db owner $db_user\""
	fi
	# the schema goes into a database that has none yet
	if [ -f "$here/003_DorreTorComponents/sql/schema.sql" ] && [ -z "$(PGPASSWORD=$db_password psql -h 127.0.0.1 \
		-U $db_user -d $db -tAc "select to_regclass('ms_users')")" ]; then
		PGPASSWORD=$db_password psql -q -h 127.0.0.1 -U $db_user -d $db -v ON_ERROR_STOP=1 \
			-f "$here/003_DorreTorComponents/sql/schema.sql"
	fi
}

start() {
	stop_pids
	(cd "$here" && dotnet build Backend.sln -nologo -v q)
	mkdir -p "$site/bin" "$run/logs" "$run/tmp"
	for p in 001_PelraNex 002_MetaEducComponentsControls 003_DorreTorComponents; do
		cp "$here/$p"/bin/Debug/net48/*.dll "$site/bin/"
	done
	start_db
	export MONO_IOMAP=all
	nohup fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:$fcgi_port \
		> "$run/logs/fastcgi.log" 2>&1 &
	echo $! > "$run/fastcgi.pid"
	cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/logs/error.log;
events { worker_connections 64; }
http {
	access_log $run/logs/access.log;
	client_body_temp_path $run/tmp/body;
	fastcgi_temp_path $run/tmp/fastcgi;
	proxy_temp_path $run/tmp/proxy;
	uwsgi_temp_path $run/tmp/uwsgi;
	scgi_temp_path $run/tmp/scgi;
	include /etc/nginx/mime.types;
	server {
		listen 127.0.0.1:80;
		root $site;
		location / {
			index default.aspx;
			fastcgi_pass 127.0.0.1:$fcgi_port;
			include /etc/nginx/fastcgi_params;
			fastcgi_index default.aspx;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
		}
	}
}
CONF
	nginx -c "$run/nginx.conf" -p "$run"
	for i in $(seq 1 60); do
		code=$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1/ || true)
		[ "$code" = 200 ] && { echo "site up: http://127.0.0.1/"; return 0; }
		sleep 1
	done
	echo "site did not answer 200 (last: $code); see $run/logs" >&2
	return 1
}

stop_pids() {
	for f in "$run/nginx.pid" "$run/fastcgi.pid"; do
		if [ -f "$f" ]; then
			kill "$(cat "$f")" 2>/dev/null || true
			rm -f "$f"
		fi
	done
}

case "$1" in
	start) start ;;
	db) start_db ;;
	stop) stop_pids; echo stopped ;;
	*) echo "usage: $0 start|stop|db" >&2; exit 2 ;;
esac
