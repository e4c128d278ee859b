#!/usr/bin/env python3
# Stand-in for the receiving web service (the real one can't be had here).
# Takes the form posts that HttpPost sends to the eight Post URLs, checks them and stores each
# accepted file under RECIBIDOS/<url path>/; answers "ok", or a short text that says what is wrong.
# Use: python3 stubs/webservice.py [PORT] [RECIBIDOS]   (defaults: 8080, recibidos)
import base64, binascii, hashlib, os, re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs

PUERTO = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
RECIBIDOS = sys.argv[2] if len(sys.argv) > 2 else "recibidos"
# The file field by the last part of the URL path; every other URL sends "archivo".
CAMPOS = {"ret": "xml", "ret_i": "xml", "simup": "simup"}


def revisar(ruta, datos):
    campo = CAMPOS.get(ruta.rsplit("/", 1)[-1].lower(), "archivo")
    token = datos.get("token", [""])[0]
    texto = datos.get(campo, [None])[0]
    hash_ = datos.get("hash", [""])[0]
    if not re.fullmatch(r"[0-9a-fA-F]{40}", token):
        return "error: token invalido", None
    if texto is None:
        return "error: falta el campo " + campo, None
    if hashlib.sha1(texto.encode("ascii", "replace")).hexdigest() != hash_.lower():
        return "error: el hash no corresponde al archivo", None
    try:
        contenido = base64.b64decode(texto, validate=True)
    except (binascii.Error, ValueError):
        return "error: el archivo no esta en base64", None
    if not contenido:
        return "error: archivo vacio", None
    return "ok", contenido


class Servicio(BaseHTTPRequestHandler):
    def do_POST(self):
        ruta = self.path.split("?", 1)[0].strip("/")
        largo = int(self.headers.get("Content-Length") or 0)
        datos = parse_qs(self.rfile.read(largo).decode("ascii", "replace"), keep_blank_values=True)
        respuesta, contenido = revisar(ruta, datos)
        if contenido is not None:
            carpeta = os.path.join(RECIBIDOS, *ruta.split("/"))
            os.makedirs(carpeta, exist_ok=True)
            nombre = datos.get("nro_despacho", [""])[0] or datos["hash"][0].lower()
            with open(os.path.join(carpeta, os.path.basename(nombre)), "wb") as f:
                f.write(contenido)
        cuerpo = respuesta.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(cuerpo)))
        self.end_headers()
        self.wfile.write(cuerpo)


if __name__ == "__main__":
    print("webservice en el puerto %d, archivos en %s" % (PUERTO, RECIBIDOS), flush=True)
    HTTPServer(("", PUERTO), Servicio).serve_forever()
