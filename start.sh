#!/usr/bin/env bash
# Builds torteNia, creates its database from src/schema.sql when it is missing, starts the
# stand-in update service (stubs/update-service) on this machine, points the program's
# settings at it and runs the program under Mono. Arguments go to the update service,
# e.g. ./start.sh --version 22003 --decree 5
set -e
cd "$(dirname "$0")"
port=${UPDATE_SERVICE_PORT:-8099}

dotnet build src/torteNia.csproj -nologo -v q
dotnet build stubs/update-service -nologo -v q

# Mono's CommonApplicationData is /usr/share: the program's data folder.
data=/usr/share/torteNia
mkdir -p "$data"
[ -f "$data/meds_all_data.db" ] || sqlite3 "$data/meds_all_data.db" < src/schema.sql

bin=src/bin/Debug/net48
sed -i -e "s#https://updates.example/webService1/updateService#http://127.0.0.1:$port/webService1/updateService#" \
       -e "s#https://update2.vendor.example/webService1/updateService#http://127.0.0.1:$port/webService1/updateService#" \
       -e "s#http://ads.example/s/rennemex/#http://127.0.0.1:$port/s/rennemex/#" "$bin/torteNia.exe.config"

mono stubs/update-service/bin/Debug/net48/update-service.exe --port "$port" "$@" &
service=$!
trap 'kill $service' EXIT

# a Polish desktop's culture: decimal commas and Polish collation
LANG=pl_PL.UTF-8 MONO_BROWSER_ENGINE=webkit mono "$bin/torteNia.exe"
