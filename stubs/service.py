"""Stand-in for the program's web service: shortens links (POST /shrink, GET /s/CODE redirects),
counts FTP uploads (GET /ftpping), answers the start-up check (GET /) and serves the FTP folder.
Usage: service.py PORT FTP_FOLDER"""
import email, functools, http.server, json, sys, urllib.parse

links, pings = [], [0]


class Service(http.server.SimpleHTTPRequestHandler):
    def reply(self, name, message):
        body = json.dumps({"name": name, "message": message, "uploads": str(pings[0])}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if self.path == "/":
            return self.reply("snpr", "ok")
        if self.path == "/ftpping":
            pings[0] += 1
            return self.reply("snpr", "counted")
        if self.path.startswith("/s/"):
            code = self.path[3:]
            if not code.isdigit() or not 0 < int(code) <= len(links):
                return self.send_error(404)
            self.send_response(302)
            self.send_header("Location", links[int(code) - 1])
            self.send_header("Content-Length", "0")
            return self.end_headers()
        super().do_GET()

    def do_POST(self):
        if self.path != "/shrink":
            return self.send_error(404)
        data = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        form = email.message_from_bytes(b"Content-Type: " + self.headers["Content-Type"].encode() + b"\r\n\r\n" + data)
        fields = {p.get_param("name", header="content-disposition"): p.get_payload() for p in form.get_payload()} \
            if form.is_multipart() else {}
        url = urllib.parse.unquote_plus(fields.get("url", ""))
        parts = urllib.parse.urlsplit(url)
        if parts.scheme not in ("http", "https") or not parts.netloc:
            return self.reply("error", "not a http(s) link: %r" % url)
        links.append(url)
        self.reply("snpr", "http://%s/s/%d" % (self.headers["Host"], len(links)))


handler = functools.partial(Service, directory=sys.argv[2])
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), handler).serve_forever()
