#!/usr/bin/env bash
# Runs the example: starts the SQL Server stand-in with db/PumpOtomasyon.sql, runs examples/Ornek under
# Mono in the tr-TR culture from its output folder (which holds its local.cnf), and stops the stand-in.
set -u
cd "$(dirname "$0")/.."
PORT=14331
dotnet build stubs/SqlServer -c Release -nologo -v q >/dev/null || exit 1
dotnet build examples/Ornek -c Release -nologo -v q >/dev/null || exit 1
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll $PORT db/PumpOtomasyon.sql >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 1 100); do
  (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break
  sleep 0.2
done
cd examples/Ornek/bin/Release/net48 && LANG=tr_TR.UTF-8 LC_ALL=tr_TR.UTF-8 mono Ornek.exe
