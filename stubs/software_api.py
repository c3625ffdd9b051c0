"""Stand-in for the vendor's software API server, which can't be reached from here.

Serves the packages of packages.json on 127.0.0.1 (port 5080 unless given) and keeps posted
packages in memory. Run: python3 stubs/software_api.py [port]
"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

PATH = "/api/software/package"
PLATFORMS = ["Windows", "Linux", "MacOS"]

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "packages.json")) as f:
    packages = json.load(f)


def find(product, platform):
    return next((p for p in packages if p["Product"] == product and p["Platform"] == platform), None)


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, package=None):
        body = b"" if package is None else json.dumps(package).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != PATH:
            return self.answer(404)
        query = parse_qs(url.query)
        self.answer(200, find(query.get("product", [""])[0], query.get("platform", [""])[0]))

    def do_POST(self):
        if urlsplit(self.path).path != PATH:
            return self.answer(404)
        package = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        if isinstance(package["Platform"], int):
            package["Platform"] = PLATFORMS[package["Platform"]]
        old = find(package["Product"], package["Platform"])
        if old is not None:
            packages.remove(old)
        packages.append(package)
        self.answer(200, package)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 5080
    HTTPServer(("127.0.0.1", port), Handler).serve_forever()
