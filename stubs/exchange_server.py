#!/usr/bin/env python3
"""Stand-in for the exchange / store web service the launcher talks to (Sims3UploadDownloadService
and SecureSims3UploadDownloadService over SOAP 1.2, and their plain-HTTP download and upload URLs).

    python3 stubs/exchange_server.py PORT FOLDER [--accounts FILE]

Listens on 127.0.0.1:PORT. Point the launcher at it with ExchangeServerURL and SecureServerURL
= http://127.0.0.1:PORT in the [SimsMedievalLauncher] group of its config.

FOLDER holds the assets: each NAME.Sims3Pack is the exchange asset NAME (a number) or the store
offer NAME. Its manifest is served as is and each packaged file's bytes by its Guid.
FOLDER/parameters.ini gives getParameters its answers ([category] sections of key = value).
Uploads are stored under FOLDER/uploads/N/ (manifest.xml, the files, ids.txt of "packageId name").
The accounts file (default FOLDER/accounts.txt) has one "email password" a line; '#' starts a note.
Tokens are derived from an account line, so they stay valid across restarts.
It serves welcome.html, login.html and register.html (WelcomeURL, LoginURL, RegisterURL): a login
leaves the exchange token in the cookies and calls window.external.DoLogin(); registering adds an account.
"""
import argparse, configparser, hashlib, os, re, struct, sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs, quote
from xml.sax.saxutils import escape, quoteattr

SOAP12 = "http://www.w3.org/2003/05/soap-envelope"
NS = "http://exchange.webservice.thesims.ea.com"
XSI = "http://www.w3.org/2001/XMLSchema-instance"
SERVICE_PATH = "/axis2/services/Sims3UploadDownloadService"
TRANSFER_PATH = "/Sims3UploadDownloadService/"
SAFE_ID = re.compile(r"^[A-Za-z0-9_.\-]+$")
LOGIN_FORM = ('<form method="post" action="login.html">Email <input name="email"> Password <input name="password" '
              'type="password"> <input type="submit" value="Log in"></form>')
PAGES = {
    "/welcome.html": ("Welcome", '<p><a href="login.html">Log in</a> <a href="register.html">Register</a> '
                      '<a href="#" onclick="window.external.DoLogout(); return false">Log out</a></p>'),
    "/login.html": ("Log in", LOGIN_FORM),
    "/register.html": ("Register", LOGIN_FORM.replace("login.html", "register.html").replace("Log in", "Register")),
}


class Fault(Exception):
    """An error body as ExchangeError reads it; carried in a SOAP fault or a plain HTTP reply."""

    def __init__(self, code, cause, field, friendly, status=500, debug=None):
        super().__init__(friendly)
        self.code, self.status = code, status
        self.body = ('<error code="%s"><message type="friendly">%s</message><message type="debug">%s</message>'
                     '<failure cause=%s field=%s/></error>'
                     % (code, escape(friendly), escape(debug or "%s: %s" % (cause, field)), quoteattr(cause), quoteattr(field)))


def client_error(cause, field, friendly, status=500):
    return Fault("CLIENT_ERROR", cause, field, friendly, status)


def server_error(exc, status=500):
    return Fault("SERVER_ERROR", "INTERNAL_ERROR", "", "The service could not complete the request.", status,
                 "%s: %s" % (type(exc).__name__, exc))


# ---- packs -------------------------------------------------------------------------------------

class Pack:
    """Header, manifest and file entries of a .Sims3Pack (length-prefixed "TS3Pack", major and
    minor version bytes, length-prefixed manifest XML, 2 more bytes for version 1.0, then data)."""

    def __init__(self, path):
        self.path = path
        with open(path, "rb") as f:
            (sig_len,) = struct.unpack("<I", f.read(4))
            if f.read(sig_len) != b"TS3Pack":
                raise ValueError("not a .Sims3Pack: " + path)
            major, minor = f.read(1)[0], f.read(1)[0]
            (man_len,) = struct.unpack("<I", f.read(4))
            self.manifest = f.read(man_len)
            if major == 1 and minor == 0:
                f.read(2)
            self.data_offset = f.tell()
        root = ET.fromstring(self.manifest)
        self.entries = []
        for pf in root.findall("PackagedFile"):
            self.entries.append({
                "name": pf.findtext("Name", ""), "guid": pf.findtext("Guid", ""),
                "length": int(pf.findtext("Length", "0")), "offset": int(pf.findtext("Offset", "0")),
                "thumbnail": pf.find("Thumbnail") is not None})

    def manifest_text(self):
        return self.manifest.decode("utf-8-sig")

    def read_entry(self, entry):
        with open(self.path, "rb") as f:
            f.seek(self.data_offset + entry["offset"])
            return f.read(entry["length"])

    def header_bytes(self):
        with open(self.path, "rb") as f:
            return f.read(self.data_offset)


class Store:
    def __init__(self, folder, accounts_file):
        self.folder = folder
        self.accounts_file = accounts_file
        self.uploads = os.path.join(folder, "uploads")

    def accounts(self):
        result = []
        with open(self.accounts_file, encoding="utf-8") as f:
            for line in f:
                parts = line.split("#", 1)[0].split()
                if len(parts) >= 2:
                    result.append((parts[0], parts[1]))
        return result

    @staticmethod
    def token_for(kind, email, password):
        return hashlib.sha256(("%s\0%s\0%s" % (kind, email.lower(), password)).encode()).hexdigest()

    def login(self, kind, email, password):
        for acc_email, acc_password in self.accounts():
            if email and acc_email.lower() == email.lower() and acc_password == password:
                return self.token_for(kind, acc_email, acc_password)
        raise client_error("INVALID_CREDENTIALS", "password", "The email address or password is not correct.")

    def token_valid(self, kind, token):
        return bool(token) and any(self.token_for(kind, e, p) == token for e, p in self.accounts())

    def register(self, email, password):
        held = self.accounts() if os.path.isfile(self.accounts_file) else []
        if any(e.lower() == email.lower() for e, _ in held):
            raise client_error("ACCOUNT_EXISTS", "email", "There is already an account for %s." % email)
        with open(self.accounts_file, "a+", encoding="utf-8") as f:
            f.seek(0)
            f.write("%s%s %s\n" % ("" if f.read()[-1:] in ("", "\n") else "\n", email, password))

    def pack(self, name):
        path = os.path.join(self.folder, "%s.Sims3Pack" % name)
        if not SAFE_ID.match(name or "") or not os.path.isfile(path):
            return None
        return Pack(path)

    def packs(self):
        for fn in sorted(os.listdir(self.folder)):
            if fn.endswith(".Sims3Pack"):
                try:
                    yield Pack(os.path.join(self.folder, fn))
                except (ValueError, ET.ParseError, struct.error, IndexError):
                    continue

    def uploaded(self):
        """(packageId, path) of every uploaded file."""
        if not os.path.isdir(self.uploads):
            return
        for d in sorted(os.listdir(self.uploads)):
            ids = os.path.join(self.uploads, d, "ids.txt")
            if os.path.isfile(ids):
                with open(ids, encoding="utf-8") as f:
                    for line in f:
                        if line.strip():
                            pid, name = line.rstrip("\n").split(" ", 1)
                            yield pid, os.path.join(self.uploads, d, name)

    def package_bytes(self, package_id):
        for p in self.packs():
            for e in p.entries:
                if e["guid"] == package_id and not e["thumbnail"]:
                    return p.read_entry(e)
        for pid, path in self.uploaded():
            if pid == package_id:
                with open(path, "rb") as f:
                    return f.read()
        return None

    def held_ids(self):
        held = {e["guid"] for p in self.packs() for e in p.entries if not e["thumbnail"]}
        held.update(pid for pid, _ in self.uploaded())
        return held

    def parameters(self, category):
        cp = configparser.ConfigParser(interpolation=None)
        cp.optionxform = str
        cp.read(os.path.join(self.folder, "parameters.ini"), encoding="utf-8")
        return list(cp.items(category)) if cp.has_section(category) else []

    def store_upload(self, manifest, files):
        os.makedirs(self.uploads, exist_ok=True)
        n = 1
        while True:
            target = os.path.join(self.uploads, str(n))
            try:
                os.mkdir(target)
                break
            except FileExistsError:
                n += 1
        with open(os.path.join(target, "manifest.xml"), "wb") as f:
            f.write(manifest)
        with open(os.path.join(target, "ids.txt"), "w", encoding="utf-8") as ids:
            for pid, name, data in files:
                with open(os.path.join(target, name), "wb") as f:
                    f.write(data)
                if pid:
                    ids.write("%s %s\n" % (pid, name))
        return n


# ---- SOAP --------------------------------------------------------------------------------------

def local(tag):
    return tag.rsplit("}", 1)[-1]


def text_of(elem):
    if elem is None or elem.get("{%s}nil" % XSI) == "true":
        return None
    return elem.text or ""


def arg(op, name):
    for child in op:
        if local(child.tag) == name:
            return text_of(child)
    return None


def element(name, value):
    if value is None:
        return '<%s xsi:nil="true"/>' % name
    if isinstance(value, bool):
        value = "true" if value else "false"
    return "<%s>%s</%s>" % (name, escape(str(value)), name)


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s" xmlns:xsi="%s">'
            '<soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP12, XSI, body)).encode("utf-8")


def fault_envelope(fault):
    code = "soap:Receiver" if fault.code == "SERVER_ERROR" else "soap:Sender"
    return envelope('<soap:Fault><soap:Code><soap:Value>%s</soap:Value></soap:Code><soap:Reason>'
                    '<soap:Text xml:lang="en">%s</soap:Text></soap:Reason></soap:Fault>'
                    % (code, escape(fault.body)))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    store = None

    def base_url(self):
        return "http://" + self.headers.get("Host", "%s:%d" % self.server.server_address)

    def reply(self, status, body, ctype="application/octet-stream", cookies=()):
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for cookie in cookies:
            self.send_header("Set-Cookie", cookie)
        self.end_headers()
        self.wfile.write(body)

    def read_body(self):
        return self.rfile.read(int(self.headers.get("Content-Length", "0")))

    # -- SOAP calls --

    def do_POST(self):
        url = urlsplit(self.path)
        try:
            if url.path in PAGES:
                return self.page(url.path, {k: v[0] for k, v in parse_qs(self.read_body().decode("utf-8")).items()})
            if url.path == SERVICE_PATH:
                return self.soap(self.read_body())
            if url.path == TRANSFER_PATH + "create":
                return self.upload(self.read_body())
            self.reply(404, b"")
        except Fault as f:
            self.reply(f.status, f.body.encode("utf-8"), "text/xml; charset=utf-8")
        except Exception as e:
            # The upload reads its error from the body; other statuses reach it as a network error.
            self.reply(200, server_error(e).body.encode("utf-8"), "text/xml; charset=utf-8")

    def soap(self, data):
        try:
            op = next(iter(ET.fromstring(data).find("{%s}Body" % SOAP12)))
            handler = getattr(self, "op_" + local(op.tag), None)
            if handler is None:
                raise client_error("UNKNOWN_OPERATION", local(op.tag), "The service does not offer this call.")
            result = handler(op)
            body = '<%sResponse xmlns="%s">%s</%sResponse>' % (local(op.tag), NS, result, local(op.tag))
            self.reply(200, envelope(body), "application/soap+xml; charset=utf-8")
        except (ET.ParseError, TypeError, StopIteration):
            self.reply(500, fault_envelope(client_error("MALFORMED_REQUEST", "Envelope", "The request could not be read.")),
                       "application/soap+xml; charset=utf-8")
        except Fault as f:
            self.reply(500, fault_envelope(f), "application/soap+xml; charset=utf-8")
        except Exception as e:
            self.reply(500, fault_envelope(server_error(e)), "application/soap+xml; charset=utf-8")

    def op_getAuthToken(self, op):
        return element("return", self.store.login("exchange", arg(op, "email"), arg(op, "password")))

    def op_getEncryptedAuthToken(self, op):
        return element("return", self.store.login("store", arg(op, "email"), arg(op, "password")))

    def op_validateAuthToken(self, op):
        return element("return", self.store.token_valid("exchange", arg(op, "authToken")))

    def op_validateEncryptedAuthToken(self, op):
        return element("return", self.store.token_valid("store", arg(op, "authToken")))

    def op_getParameters(self, op):
        return "".join("<return>%s%s</return>" % (element("key", k), element("value", v))
                       for k, v in self.store.parameters(arg(op, "category") or ""))

    def op_getDownloadManifest(self, op):
        asset_id = (arg(op, "assetId") or "").strip()
        p = self.store.pack(asset_id) if asset_id.isdigit() else None
        if p is None:
            raise client_error("ASSET_NOT_FOUND", "assetId", "The item %s is not on the exchange." % asset_id)
        files = "".join('<packageFile>%s%s%s</packageFile>' % (
            element("downloadUrl", "%s%sdownloadPackage?packageId=%s" % (self.base_url(), TRANSFER_PATH, quote(e["guid"]))),
            element("packageId", e["guid"]), element("size", e["length"]))
            for e in p.entries if not e["thumbnail"])
        return "<return>%s%s</return>" % (element("manifestXml", p.manifest_text()), files)

    def op_getAuthorizedDownloadManifest(self, op):
        offer_id, token = arg(op, "offerId"), arg(op, "authToken")
        if not self.store.token_valid("store", token):
            raise client_error("INVALID_TOKEN", "authToken", "Please log in to the store again.")
        p = self.store.pack(offer_id)
        if p is None:
            raise client_error("OFFER_NOT_FOUND", "offerId", "The store item %s was not found." % offer_id)
        url = "%s%sdownloadOffer?offerId=%s&authToken=%s" % (self.base_url(), TRANSFER_PATH, quote(offer_id), quote(token))
        return "<return>%s%s</return>" % (element("downloadUrl", url), element("manifestXml", p.manifest_text()))

    def op_resolveUploadManifest(self, op):
        if not self.store.token_valid("exchange", arg(op, "authToken")):
            raise client_error("INVALID_TOKEN", "authToken", "Please log in to the exchange again.")
        held = self.store.held_ids()
        wanted = [arg(pkg, "packageId") for pkg in op if local(pkg.tag) == "assetPackage"]
        missing = [pid for pid in wanted if pid and pid not in held]
        url = "%s%screate?assetType=%s" % (self.base_url(), TRANSFER_PATH, quote(arg(op, "assetType") or ""))
        return "<return>%s%s</return>" % ("".join(element("packageId", pid) for pid in missing),
                                          element("uploadServiceUrl", url))

    # -- plain HTTP --

    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        try:
            if url.path in PAGES:
                return self.page(url.path)
            if url.path == TRANSFER_PATH + "downloadPackage":
                data = self.store.package_bytes(query.get("packageId", ""))
                if data is None:
                    raise client_error("PACKAGE_NOT_FOUND", "packageId", "The package was not found.", 404)
                return self.reply(200, data)
            if url.path == TRANSFER_PATH + "downloadOffer":
                if not self.store.token_valid("store", query.get("authToken")):
                    raise client_error("INVALID_TOKEN", "authToken", "Please log in to the store again.", 403)
                p = self.store.pack(query.get("offerId", ""))
                if p is None:
                    raise client_error("OFFER_NOT_FOUND", "offerId", "The store item was not found.", 404)
                # The header as in the pack, then every packaged file in manifest order.
                return self.reply(200, p.header_bytes() + b"".join(p.read_entry(e) for e in p.entries))
            self.reply(404, b"")
        except Fault as f:
            self.reply(f.status, f.body.encode("utf-8"), "text/xml; charset=utf-8")
        except Exception as e:
            self.reply(500, server_error(e).body.encode("utf-8"), "text/xml; charset=utf-8")

    def page(self, path, form=None):
        """A page; a POSTed form logs in (the cookies ParseCookies reads, then DoLogin) or registers."""
        (title, body), message, cookies = PAGES[path], "", []
        email, password = (form or {}).get("email", ""), (form or {}).get("password", "")
        try:
            if form is not None and path == "/login.html":
                cookies = ["authTok=" + self.store.login("exchange", email, password), "email=" + email,
                           "persona=" + email.split("@")[0]]
                message, body = "Logged in as %s." % email, "<script>window.external.DoLogin();</script>"
            elif form is not None and path == "/register.html":
                self.store.register(email, password)
                (title, body), message = PAGES["/login.html"], "The account %s is added; log in with it." % email
        except Fault as f:
            message = str(f)
        html = ('<!DOCTYPE html><html><head><meta charset="utf-8"><title>%s</title></head><body><h1>%s</h1>%s%s</body></html>'
                % (title, title, "<p>%s</p>" % escape(message) if message else "", body))
        self.reply(200, html.encode("utf-8"), "text/html; charset=utf-8", cookies)

    def upload(self, data):
        """The multipart POST: authToken, metadataFile, then packageId[n] / gameFile[n] pairs."""
        m = re.search(r'boundary=("?)([^";]+)\1', self.headers.get("Content-Type", ""))
        if not m:
            raise client_error("MALFORMED_REQUEST", "Content-Type", "The upload could not be read.", 200)
        fields, files = {}, {}
        for part in data.split(b"--" + m.group(2).encode()):
            head, sep, content = part.partition(b"\r\n\r\n")
            name = re.search(rb'name="([^"]*)"', head)
            if not sep or not name:
                continue
            if content.endswith(b"\r\n"):
                content = content[:-2]
            filename = re.search(rb'filename="([^"]*)"', head)
            if filename:
                files[name.group(1).decode()] = (os.path.basename(filename.group(1).decode()), content)
            else:
                fields[name.group(1).decode()] = content.decode("utf-8")
        if not self.store.token_valid("exchange", fields.get("authToken")):
            raise client_error("INVALID_TOKEN", "authToken", "Please log in to the exchange again.", 200)
        if "metadataFile" not in files:
            raise client_error("MISSING_FIELD", "metadataFile", "The upload has no manifest.", 200)
        try:
            manifest = ET.fromstring(files["metadataFile"][1])
        except ET.ParseError:
            raise client_error("MALFORMED_MANIFEST", "metadataFile", "The upload's manifest could not be read.", 200)
        thumbnails = {pf.findtext("Name", "") for pf in manifest.findall("PackagedFile") if pf.find("Thumbnail") is not None}
        received = []
        for key, pid in fields.items():
            idx = re.match(r"packageId\[(\d+)\]$", key)
            if idx:
                name, content = files.get("gameFile[%s]" % idx.group(1), ("", None))
                if not name or not SAFE_ID.match(pid):
                    raise client_error("MISSING_FIELD", "gameFile[%s]" % idx.group(1), "A file of the upload is missing.", 200)
                # Thumbnails are kept beside the packages but are not packages themselves.
                received.append((None if name in thumbnails else pid, re.sub(r"[^A-Za-z0-9_.\-]", "_", name), content))
        if not received:
            raise client_error("MISSING_FIELD", "gameFile", "The upload has no files.", 200)
        n = self.store.store_upload(files["metadataFile"][1], received)
        sys.stderr.write("stored upload %d: %s\n" % (n, ", ".join(name for _, name, _ in received)))
        self.reply(200, b"")


def main():
    ap = argparse.ArgumentParser(description=__doc__.split("\n\n")[0])
    ap.add_argument("port", type=int)
    ap.add_argument("folder")
    ap.add_argument("--accounts", help="accounts file (default FOLDER/accounts.txt)")
    args = ap.parse_args()
    Handler.store = Store(args.folder, args.accounts or os.path.join(args.folder, "accounts.txt"))
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    sys.stderr.write("exchange stand-in on 127.0.0.1:%d serving %s\n" % (args.port, args.folder))
    server.serve_forever()


if __name__ == "__main__":
    main()
