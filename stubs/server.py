# Stand-in for the modpack's HTTP server (version.txt, whitelist.txt, package.zip from stubs/www)
# and for the Minecraft sign-in service (GET /login/?user=U&password=P, checked against stubs/accounts.txt).
import http.server, os, sys, urllib.parse

here = os.path.dirname(os.path.abspath(__file__))

class Handler(http.server.SimpleHTTPRequestHandler):
    def __init__(self, *args, **kwargs):
        super().__init__(*args, directory=os.path.join(here, "www"), **kwargs)

    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        if url.path != "/login/":
            return super().do_GET()
        query = urllib.parse.parse_qs(url.query)
        account = query.get("user", [""])[0] + ":" + query.get("password", [""])[0]
        accounts = open(os.path.join(here, "accounts.txt")).read().splitlines()
        body = ("1337:deprecated:%s:0" % query["user"][0] if account in accounts else "Bad login").encode()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
