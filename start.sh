#!/bin/bash
# Compila src/ e avvia lo stand-in dei registri (stubs/) e il servizio su http://127.0.0.1:8080 fino a Ctrl+C.
# "./start.sh test" lancia invece i test sul servizio avviato e poi lo ferma.
cd "$(dirname "$0")" || exit 1
dotnet build src -v q -nologo || exit 1
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/registri.py &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c nginx.conf &
for porta in 8081 9000 8080; do
    timeout 60 bash -c "until (: > /dev/tcp/127.0.0.1/$porta) 2>/dev/null; do sleep 1; done" || exit 1
done
if [ "$1" = test ]; then dotnet test tests; else wait; fi
