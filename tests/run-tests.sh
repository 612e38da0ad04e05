#!/usr/bin/env bash
# Builds the library, its stand-ins and the tests, starts the stand-ins that the tests need,
# runs the tests under Mono in the tr-TR culture with a display for message boxes, and stops
# the stand-ins after.
set -u
cd "$(dirname "$0")/.."
root=$(pwd)
SQL_PORT=14330
CRM_PORT=38336

dotnet build stubs/SqlServer -c Release -nologo -v q || exit 1
dotnet build stubs/CrmHub -c Release -nologo -v q || exit 1
cc -O2 -o stubs/OtmUpdate/OtmUpdate stubs/OtmUpdate/OtmUpdate.c || exit 1
dotnet build tests/Pump.Otomasyon.Servis.Tests -nologo -v q || exit 1
dotnet build examples/Ornek -nologo -v q || exit 1

pids=()
stop() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done; }
trap stop EXIT

if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 &
  pids+=($!)
  export DISPLAY=:97
fi

dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll $SQL_PORT db/PumpOtomasyon.sql &
pids+=($!)
export CRM_HUB_KAYIT="$root/stubs/CrmHub/bin/hub-calls.log" OTM_UPDATE="$root/stubs/OtmUpdate/OtmUpdate"
dotnet stubs/CrmHub/bin/Release/net10.0/CrmHub.dll $CRM_PORT "$CRM_HUB_KAYIT" &
pids+=($!)
for port in $SQL_PORT $CRM_PORT; do
  for i in $(seq 1 100); do
    (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
    sleep 0.2
  done
done

export LANG=tr_TR.UTF-8 LC_ALL=tr_TR.UTF-8 DOTNET_CLI_UI_LANGUAGE=en-US VSLANG=1033
timeout 1500 dotnet test tests/Pump.Otomasyon.Servis.Tests --no-build --nologo --logger "console;verbosity=normal"
