#!/usr/bin/env bash
# Starts the SQL Server and sign-in/Sync API stand-ins with the sample data, then the status
# program (under Xvfb when there is no display). Ctrl+C stops all three.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build VALNEVIK.sln -v quiet -nologo
program=VALNEVIK.OnlinePm.Sync.Client.Status/bin/Debug/net48
samples=VALNEVIK.OnlinePm.Sync.Client.Status/SampleData
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 14330 stubs/SqlServer/PracticeSchema.sql "$samples"/Practice*.sql &
mono stubs/SyncApi/bin/Debug/net48/SyncApi.exe 5080 "$samples/SyncApi.json" &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
for port in 14330 5080; do
  until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
done
cd "$program"
if [ -n "${DISPLAY:-}" ]; then mono VALNEVIK.OnlinePm.Sync.Client.Status.exe; else xvfb-run -a mono VALNEVIK.OnlinePm.Sync.Client.Status.exe; fi
