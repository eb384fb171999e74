#!/usr/bin/env python3
# Stand-in dei due servizi regionali di anagrafica, che qui non si raggiungono: l'anagrafica corrente
# (Giano, POST /giano) e quella storica (RFC86, POST /rfc86), su 127.0.0.1:8081. Ognuno risponde dal
# proprio file di dati (giano.json, rfc86.json) con la lista JSON dei record che corrispondono ai
# parametri ricevuti; rifiuta (401) le richieste senza credenziali.
import json, os
from http.server import HTTPServer, BaseHTTPRequestHandler
from urllib.parse import parse_qs

CARTELLA = os.path.dirname(os.path.abspath(__file__))
CAMPI = {'cognome': 'cognome', 'nome': 'nome', 'sesso': 'sesso', 'datanascita': 'datanascita', 'luogonascita': 'comunenascita'}


def corrisponde(record, parametri):
    if 'codicefiscale' in parametri and parametri['codicefiscale'].upper() not in [c['codice'] for c in record.get('codicifiscali', [])]:
        return False
    return all(record[campo].replace('-', '') == parametri[nome].upper() for nome, campo in CAMPI.items() if nome in parametri)


class Registro(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path not in ('/giano', '/rfc86'):
            return self.send_error(404)
        if not self.headers.get('Authorization', '').startswith('Basic '):
            return self.send_error(401)
        corpo = self.rfile.read(int(self.headers.get('Content-Length', 0))).decode()
        parametri = {k: v[0] for k, v in parse_qs(corpo, keep_blank_values=True).items()}
        with open(os.path.join(CARTELLA, self.path[1:] + '.json'), encoding='utf-8') as f:
            risposta = json.dumps([r for r in json.load(f) if corrisponde(r, parametri)]).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(risposta)))
        self.end_headers()
        self.wfile.write(risposta)


HTTPServer(('127.0.0.1', 8081), Registro).serve_forever()
