#!/usr/bin/env python3
# Stand-in for Microsoft SQL Server, which can't be had here. It is not SQL Server: it speaks
# to Mono's System.Data.SqlClient the small part of the TDS protocol that TMC uses (login, SQL
# batches and sp_executesql calls with int and nvarchar values) and hands each statement
# to SQLite, which does the real work. One SQLite file per database is kept in a folder; every
# database is attached under its own name, so "maindatabase..SprEdiz" works as written.
#
#   python3 stubs/sqlserver.py DATA_FOLDER [PORT]      (PORT 1433 by default, on 127.0.0.1)
#
# When the folder is new, the databases are created from 002_TMC/schema.sql.
import os
import re
import socketserver
import sqlite3
import struct
import sys

SCHEMA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "002_TMC", "schema.sql")
COLLATION = bytes([0x19, 0x04, 0xD0, 0x00, 0x00])  # Cyrillic_General_CI_AS
COMMANDS = {"SELECT": 0xC1, "INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}
folder = "."


def translate(sql):
    """T-SQL to SQLite, outside of '...' literals only."""
    parts = sql.split("'")
    for i in range(0, len(parts), 2):
        p = parts[i].replace("..", ".")
        p = re.sub(r"\bIsNull\s*\(", "ifnull(", p, flags=re.I)
        parts[i] = re.sub(r"\bINT\s+IDENTITY\b", "INTEGER", p, flags=re.I)
    return "'".join(parts)


def open_databases():
    db = sqlite3.connect(":memory:", isolation_level=None, timeout=30)
    for name in sorted(os.listdir(folder)):
        if name.endswith(".db"):
            db.execute('ATTACH DATABASE ? AS "%s"' % name[:-3], (os.path.join(folder, name),))
    return db


def execute(db, sql, params=()):
    """Runs one statement. CREATE DATABASE makes and attaches a new file."""
    m = re.match(r"\s*CREATE\s+DATABASE\s+\[?(\w+)\]?\s*;?\s*$", sql, re.I)
    if m:
        db.execute('ATTACH DATABASE ? AS "%s"' % m.group(1), (os.path.join(folder, m.group(1) + ".db"),))
        return db.cursor()
    return db.execute(translate(sql), params)


def create_from_schema():
    db = open_databases()
    with open(SCHEMA, encoding="utf-8") as f:
        text = re.sub(r"--[^\n]*", "", f.read())
    for batch in re.split(r"^\s*GO\s*$", text, flags=re.M | re.I):
        for statement in batch.split(";"):
            if statement.strip():
                execute(db, statement)
    db.close()


def b_varchar(s):
    return bytes([len(s)]) + s.encode("utf-16-le")


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(status, command, count):
    return struct.pack("<BHHQ", 0xFD, status, command, count)


def error(number, text):
    body = struct.pack("<iBB", number, 1, 16) + struct.pack("<H", len(text)) + text.encode("utf-16-le")
    body += b_varchar("sqlserver.py") + b_varchar("") + struct.pack("<i", 1)
    return token(0xAA, body) + done(0x02, 0, 0)


def column(values):
    """Picks one TDS type for a result column from the values SQLite gave back."""
    present = [v for v in values if v is not None]
    if any(isinstance(v, str) for v in present) or not present:
        return "s", b"\xE7" + struct.pack("<H", 8000) + COLLATION
    if any(isinstance(v, float) for v in present):
        return "f", b"\x6D\x08"
    if all(-2 ** 31 <= v < 2 ** 31 for v in present):
        return "i", b"\x26\x04"
    return "q", b"\x26\x08"


def value(kind, v):
    if v is None:
        return b"\xFF\xFF" if kind == "s" else b"\x00"
    if kind == "s":
        data = str(v).encode("utf-16-le")
        return struct.pack("<H", len(data)) + data
    if kind == "f":
        return b"\x08" + struct.pack("<d", float(v))
    return (b"\x04" + struct.pack("<i", v)) if kind == "i" else (b"\x08" + struct.pack("<q", v))


def results(db, sql, params=()):
    try:
        cursor = execute(db, sql, params)
        if cursor.description is None:
            word = (sql.split() or [""])[0].upper()
            return done(0x10, COMMANDS.get(word, 0), max(cursor.rowcount, 0))
        rows = cursor.fetchall()
        kinds = []
        meta = struct.pack("<H", len(cursor.description))
        for i, d in enumerate(cursor.description):
            kind, info = column([r[i] for r in rows])
            kinds.append(kind)
            meta += struct.pack("<IH", 0, 1) + info + b_varchar(d[0][:128])
        out = b"\x81" + meta
        for r in rows:
            out += b"\xD1" + b"".join(value(k, v) for k, v in zip(kinds, r))
        return out + done(0x10, COMMANDS["SELECT"], len(rows))
    except sqlite3.Error as e:
        return error(50000, str(e))


class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def parameter(self):
        """One RPC parameter, int or nvarchar: (name, value)."""
        name = self.take(self.unpack("<B") * 2).decode("utf-16-le")
        self.take(1)
        kind = self.unpack("<B")
        if kind == 0x26:
            self.take(1)
            raw = self.take(self.unpack("<B"))
            return name, int.from_bytes(raw, "little", signed=True) if raw else None
        if kind == 0xE7 and self.unpack("<H") != 0xFFFF:
            self.take(5)
            size = self.unpack("<H")
            return name, None if size == 0xFFFF else self.take(size).decode("utf-16-le")
        raise ValueError("parameter type 0x%02X is not handled" % kind)


class Session(socketserver.BaseRequestHandler):
    packet_size = 4096

    def receive(self):
        data, kind = b"", None
        while True:
            head = self.exact(8)
            if head is None:
                return None, None
            kind, status, length = head[0], head[1], struct.unpack(">H", head[2:4])[0]
            data += self.exact(length - 8)
            if status & 0x01:
                return kind, data

    def exact(self, n):
        buf = b""
        while len(buf) < n:
            part = self.request.recv(n - len(buf))
            if not part:
                return None
            buf += part
        return buf

    def send(self, payload):
        step = self.packet_size - 8
        chunks = [payload[i:i + step] for i in range(0, len(payload), step)] or [b""]
        for n, chunk in enumerate(chunks):
            last = n == len(chunks) - 1
            self.request.sendall(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(chunk) + 8, 0, n + 1, 0) + chunk)

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x04, b"\x00")]
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for kind, data in options:
            head += struct.pack(">BHH", kind, offset + len(body), len(data))
            body += data
        self.send(head + b"\xFF" + body)

    def login(self, data):
        def field(at):
            offset, length = struct.unpack("<HH", data[at:at + 4])
            return data[offset:offset + length * 2].decode("utf-16-le")
        self.packet_size = max(512, min(32767, struct.unpack("<I", data[8:12])[0] or 4096))
        database, user = field(68), field(40)
        self.db = open_databases()
        known = [r[1] for r in self.db.execute("PRAGMA database_list")]
        if database and database not in known:
            self.send(error(18456, 'Cannot open database "%s" requested by the login. The login failed for user "%s".' % (database, user)))
            return False
        size = str(self.packet_size)
        out = token(0xE3, b"\x01" + b_varchar(database or "master") + b_varchar("master"))
        out += token(0xE3, b"\x07" + bytes([5]) + COLLATION + b"\x00")
        out += token(0xE3, b"\x04" + b_varchar(size) + b_varchar(size))
        out += token(0xAD, b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("sqlserver.py") + bytes([15, 0, 0x07, 0xD0]))
        self.send(out + done(0, 0, 0))
        return True

    def handle(self):
        self.db = None
        try:
            while True:
                kind, data = self.receive()
                if kind is None:
                    return
                if kind == 0x12:
                    self.prelogin()
                elif kind == 0x10:
                    if not self.login(data):
                        return
                elif kind == 0x01:
                    skip = struct.unpack("<I", data[:4])[0]
                    self.send(results(self.db, data[skip:].decode("utf-16-le")))
                elif kind == 0x03:
                    self.send(self.rpc(data))
                else:
                    self.send(error(50000, "message type 0x%02X is not handled" % kind))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.db is not None:
                self.db.close()

    def rpc(self, data):
        """sp_executesql: @stmt, @params, then the named values."""
        r = Reader(data)
        r.take(r.unpack("<I") - 4)
        if r.unpack("<H") != 0xFFFF or r.unpack("<H") != 0x0A:
            return error(2812, "Only sp_executesql is handled.")
        r.take(2)
        try:
            statement = r.parameter()[1]
            if r.pos < len(data):
                r.parameter()
            params = {}
            while r.pos < len(data):
                name, v = r.parameter()
                params[name.lstrip("@")] = v
        except ValueError as e:
            return error(50000, str(e))
        return results(self.db, statement, params)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    global folder
    folder = sys.argv[1] if len(sys.argv) > 1 else "sqlserver-data"
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 1433
    if not os.path.isdir(folder) or not os.listdir(folder):
        os.makedirs(folder, exist_ok=True)
        create_from_schema()
    with Server(("127.0.0.1", port), Session) as server:
        print("sqlserver.py: listening on 127.0.0.1:%d, data in %s" % (port, folder), flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
