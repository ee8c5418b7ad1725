#!/usr/bin/env python3
"""Stand-in for SQL Server, for the tests and the example only: on 127.0.0.1:1433 it speaks the
part of TDS that System.Data.SqlClient uses and runs each statement on one in-memory SQLite
database made from src/Logs.sql. Any login is accepted; nothing is encrypted."""
import datetime, os, socketserver, sqlite3, struct, threading

D0 = datetime.datetime(1900, 1, 1)
COLLATION = b'\x09\x04\xd0\x00\x34'
sqlite3.register_converter('DATETIME', lambda b: datetime.datetime.fromisoformat(b.decode()))
db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None,
                     detect_types=sqlite3.PARSE_DECLTYPES)
db.executescript(open(os.path.join(os.path.dirname(__file__), '../src/Logs.sql')).read())
lock = threading.Lock()
u16 = lambda s: s.encode('utf-16le')
b_varchar = lambda s: bytes([len(s)]) + u16(s)
token = lambda t, body: struct.pack('<BH', t, len(body)) + body
done = lambda t, status, count: struct.pack('<BHHQ', t, status, 0, count)


class Params(dict):  # SQL Server matches parameter names ignoring case
    __missing__ = lambda self, name: self.get(name.lower())


def run(sql, params):
    try:
        with lock:
            cursor = db.execute(sql, params)
            rows = cursor.fetchall()
    except sqlite3.Error as e:
        return token(0xAA, struct.pack('<iBBH', 50000, 1, 16, len(str(e))) + u16(str(e)) + bytes(6)), 2, 0
    if not cursor.description:
        return b'', 0x10, max(cursor.rowcount, 0)
    dates = [any(isinstance(r[i], datetime.datetime) for r in rows) for i in range(len(cursor.description))]
    out = struct.pack('<BH', 0x81, len(dates))
    for (name, *_), date in zip(cursor.description, dates):
        out += b'\0\0\0\0\1\0' + (b'\x6f\x08' if date else b'\xe7\x40\x1f' + COLLATION) + b_varchar(name)
    for row in rows:
        out += b'\xd1'
        for v, date in zip(row, dates):
            if v is None:
                out += b'\0' if date else b'\xff\xff'
            elif date:
                t = v - D0
                out += struct.pack('<BiI', 8, t.days, round(t.seconds * 300 + t.microseconds * 3e-4))
            else:
                out += struct.pack('<H', len(u16(str(v)))) + u16(str(v))
    return out, 0x10, len(rows)


class Connection(socketserver.StreamRequestHandler):
    def reply(self, data):
        for i in range(0, len(data), 4088):
            part = data[i:i + 4088]
            self.request.sendall(struct.pack('>BBHHBB', 4, i + 4088 >= len(data), len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        while True:
            message, status = b'', 0
            while not status & 1:
                header = self.rfile.read(8)
                if len(header) < 8:
                    return
                kind, status, length = struct.unpack('>BBH4x', header)
                message += self.rfile.read(length - 8)
            i = struct.unpack('<I', message[:4])[0]  # past ALL_HEADERS
            if kind == 0x12:  # PRELOGIN: VERSION, and ENCRYPTION not supported
                self.reply(b'\0\0\x0b\0\x06\1\0\x11\0\1\xff' + b'\x0f\0\x07\xd0\0\0' + b'\2')
            elif kind == 0x10:  # LOGIN7
                self.reply(token(0xE3, b'\7\5' + COLLATION + b'\0')
                           + token(0xAD, b'\1\x74\0\0\4' + b_varchar('stand-in') + b'\x0f\0\x07\xd0') + done(0xFD, 0, 0))
            elif kind == 0x01:  # SQL batch
                out, status, count = run(message[i:].decode('utf-16le'), {})
                self.reply(out + done(0xFD, status, count))
            elif kind == 0x03:  # RPC sp_executesql: statement, declarations, then a parameter a name
                i, values = i + 6, []
                while i < len(message):
                    n = message[i]
                    name, value, i = message[i + 1:i + 1 + 2 * n].decode('utf-16le').lstrip('@').lower(), None, i + 2 + 2 * n
                    if message[i] == 0xE7:  # NVARCHAR
                        length, i = struct.unpack('<H', message[i + 8:i + 10])[0], i + 10
                        if length != 0xFFFF:
                            value, i = message[i:i + length].decode('utf-16le'), i + length
                    else:  # DATETIMEN
                        length, i = message[i + 2], i + 3
                        if length:
                            days, ticks = struct.unpack('<iI', message[i:i + 8])
                            value, i = D0 + datetime.timedelta(days, ticks / 300), i + 8
                    values.append((name, value))
                out, status, count = run(values[0][1], Params(values[2:]))
                self.reply(out + done(0xFF, status, count) + b'\x79\0\0\0\0' + done(0xFE, 0, 0))


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer.daemon_threads = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Connection).serve_forever()
