#!/usr/bin/env python3
"""Stand-in for the public address-lookup site that ComputerUtils.NetIP and GetNetStation read.
It listens on 127.0.0.1 and is reached as an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the
code's own URLs stay as they are. ip2city.asp answers the caller's address in square brackets;
ips1388.asp?ip=X&action=2 answers the location of X from ranges.tsv in the <li> form.
Usage: python3 server.py [PORT]   (default 8138)"""
import ipaddress, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

RANGES = os.path.join(os.path.dirname(os.path.abspath(__file__)), "ranges.tsv")


def locate(ip):
    address = ipaddress.ip_address(ip)
    with open(RANGES, encoding="utf-8") as f:
        for line in f:
            if line.strip() and not line.startswith("#"):
                first, last, place = line.rstrip("\n").split("\t")
                if ipaddress.ip_address(first) <= address <= ipaddress.ip_address(last):
                    return place
    return "未知"


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path.endswith("/ip2city.asp"):
            body = "<html><body><center>您的IP是：[%s] 来自：%s</center></body></html>" % (
                self.client_address[0], locate(self.client_address[0]))
        elif url.path.endswith("/ips1388.asp"):
            ip = parse_qs(url.query).get("ip", [""])[0]
            try:
                place = locate(ip)
            except ValueError:
                self.send_error(400, "bad ip")
                return
            body = "<html><body><h1>%s</h1>\n<ul class=\"ul1\"><li>本站主数据：%s</li><li>参考数据一：%s</li></ul>\n</body></html>" % (ip, place, place)
        else:
            self.send_error(404)
            return
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8138
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("IpLookup stand-in on 127.0.0.1:%d" % port, flush=True)
    server.serve_forever()
