#!/usr/bin/env python3
"""Stand-in for the GALMERIX payment terminal, a device that cannot be had here.

It opens a pseudo-terminal pair, keeps the master side and prints the slave's name on its first
line: type that name into "Port:". It speaks the terminal's framing and does the terminal's side
for real: ping, the debug console's commands, the remote control's screen and keys, and the file
commands on a folder whose subfolders are its volumes. It runs until it is stopped.

Usage: galmerix_device.py [FOLDER]
"""
import os
import random
import select
import shutil
import stat
import struct
import sys
import threading
import tty

TERMINAL, ASYNC = 1, 3
OUT, IN = 0, 1
REQ, ACKEND, NACLOW, NACHIGH = 0x1B, 0x06, 0x15, 0x04
ID_NAMES = {0x00: 'ERROR', 0x01: 'RESET', 0x1B: 'REQ', 0x18: 'CAN', 0x0C: 'NEXT', 0x06: 'ACKEND',
            0x1D: 'ACKCONT', 0x15: 'NACLOW', 0x04: 'NACHIGH'}
NACLOW_NAMES = {0: 'NO_ERROR', 1: 'CANNOT_EXECUTE', 2: 'CANNOT_PROCESS', 3: 'UNKNOWN_CMD', 4: 'TOO_MUCH_DATA',
                5: 'NOT_ENOUGHT_DATA', 6: 'ERROR_IN_DATA', 7: 'UNKNOWN_ID', 8: 'IMPOSSIBLE'}
UNKNOWN_CMD, ERROR_IN_DATA = 3, 6
NOT_FOUND, EXISTS, NOT_EMPTY, READ_ONLY, IO_ERROR = 1, 2, 3, 4, 5

UCFE_GET_VOLUMES, UCFE_GET_VOLUME_INFO, UCFE_GET_DIRECTORY_CONTENT, UCFE_FILE_IO = 0xC000, 0xC001, 0xC002, 0xC003
UCFE_FILE_LOCAL_COPY_OR_MOVE, UCFE_CREATE_DIRECTORY, UCFE_RENAME_OR_MOVE = 0xC004, 0xC005, 0xC006
UCFE_REMOVE, UCFE_CHANGE_TIMEDATE_ATTRS, UCFE_FORMAT_DF_AND_RESET = 0xC007, 0xC008, 0xC0FF
ASYNCRC_SCREEN_FRAME, ASYNCRC_STATUS_FRAME, ASYNCRC_KEYBOARD_FRAME = 0xB000, 0xB001, 0xB002
ASYNCRC_SCREEN_REQUEST, ASYNCRC_STATUS_REQUEST = 0xB010, 0xB011
ASYNCDC_DBG_MESSAGE, ASYNCDC_DBG_FLUSH, ASYNCDC_CONSOLE_COMMAND = 0xF000, 0xF001, 0xF100
ASYNCDC_ECHO, ASYNCDC_PING, ASYNCDC_PONG = 0xFFF0, 0xFFFE, 0xFFFF

ATTR_READ_ONLY, ATTR_FOLDER = 0x01, 0x10
VOLUME_SIZE = 16 * 1024 * 1024
SCREEN_WIDTH, SCREEN_HEIGHT = 128, 64
ENCODING = 'cp1251'


def crc16(data):
    crc = 0
    for byte in data:
        crc ^= byte
        mixed = (crc ^ (crc << 4)) & 0xFF
        crc = ((crc >> 8) ^ (mixed << 8) ^ (mixed << 3) ^ (mixed >> 4)) & 0xFFFF
    return crc


def frame(eid, channel, direction, command, payload=b''):
    """config byte (ID bits 0-4, channel 5-6, direction 7), ushort length, ushort command, payload, CRC16"""
    body = struct.pack('<BHH', (eid & 31) | ((channel & 3) << 5) | ((direction & 1) << 7),
                       len(payload) + 2, command) + payload
    return body + struct.pack('<H', crc16(body))


class DeviceError(Exception):
    def __init__(self, eid, code):
        Exception.__init__(self, code)
        self.eid, self.code = eid, code


class Device:
    def __init__(self, fd, root):
        self.fd, self.root = fd, root
        self.write_lock = threading.Lock()
        self.answers = {}
        self.keys, self.last_key = 0, None

    def send(self, eid, channel, direction, command, payload=b''):
        data = frame(eid, channel, direction, command, payload)
        with self.write_lock:
            while data:
                data = data[os.write(self.fd, data):]

    def run(self):
        buffer = b''
        while True:
            if not select.select([self.fd], [], [], 1.0)[0]:
                buffer = b''  # a frame left unfinished for a second is dropped
                continue
            buffer += os.read(self.fd, 65536)
            while len(buffer) >= 5:
                total = 3 + struct.unpack_from('<H', buffer, 1)[0] + 2
                if len(buffer) < total:
                    break
                raw, buffer = buffer[:total], buffer[total:]
                if total < 7 or crc16(raw[:-2]) != struct.unpack_from('<H', raw, total - 2)[0]:
                    print('dropped a frame with a wrong length or CRC16', file=sys.stderr, flush=True)
                    continue
                cfg, command = raw[0], struct.unpack_from('<H', raw, 3)[0]
                self.dispatch(cfg & 31, (cfg >> 5) & 3, cfg >> 7, command, raw[5:-2])

    def dispatch(self, eid, channel, direction, command, payload):
        if channel == TERMINAL and direction == IN:
            self.answer('request', (eid, payload))
        elif channel == TERMINAL:
            self.serve_file_command(command, payload)
        elif channel != ASYNC:
            return
        elif command == ASYNCDC_PING:
            self.send(REQ, ASYNC, IN, ASYNCDC_PONG, payload)
        elif command in (ASYNCDC_PONG, ASYNCDC_ECHO):
            self.answer(command, payload)
        elif command == ASYNCDC_CONSOLE_COMMAND:
            text = payload.decode(ENCODING)
            threading.Thread(target=self.console_command, args=(text,), daemon=True).start()
        elif command == ASYNCRC_KEYBOARD_FRAME and len(payload) == 1:
            self.keys, self.last_key = self.keys + 1, payload.decode(ENCODING)
            self.send_screen()
            self.send_status()
        elif command == ASYNCRC_SCREEN_REQUEST:
            self.send_screen()
        elif command == ASYNCRC_STATUS_REQUEST:
            self.send_status()

    # What the program sends back to the terminal's own requests.

    def answer(self, key, value):
        waiting = self.answers.get(key)
        if waiting:
            waiting.append(value)
            waiting[0].set()

    def ask(self, key, send):
        waiting = self.answers[key] = [threading.Event()]
        send()
        waiting[0].wait(2.0)
        del self.answers[key]
        return waiting[1] if len(waiting) > 1 else None

    # Debug console.

    def dbg(self, text):
        self.send(REQ, ASYNC, IN, ASYNCDC_DBG_MESSAGE, text.encode(ENCODING, 'replace'))

    def console_command(self, text):
        self.dbg('> ' + text)
        command = text.strip()
        if command in ('ping', 'echo'):
            sent = os.urandom(4)
            key, code = (ASYNCDC_PONG, ASYNCDC_PING) if command == 'ping' else (ASYNCDC_ECHO, ASYNCDC_ECHO)
            back = self.ask(key, lambda: self.send(REQ, ASYNC, IN, code, sent))
            name = 'PONG' if command == 'ping' else 'echo'
            if back is None:
                self.dbg('no %s came back' % name)
            else:
                self.dbg('%s %s: sent %s, got %s' % (name, 'matched' if back == sent else 'did not match',
                                                    sent.hex(), back.hex()))
        elif command == 'request':
            back = self.ask('request', lambda: self.send(REQ, TERMINAL, IN, UCFE_GET_VOLUMES))
            if back is None:
                self.dbg('no answer to the request')
            else:
                eid, payload = back
                self.dbg('answer %s %s' % (ID_NAMES.get(eid, eid), NACLOW_NAMES.get(payload[0], payload[0])
                                           if eid == NACLOW and payload else payload.hex()))
        elif command == 'clear':
            self.send(REQ, ASYNC, IN, ASYNCDC_DBG_FLUSH)
        else:
            self.dbg('unknown command')

    # Remote control: the screen is drawn from the keys received so far.

    def send_screen(self):
        pixels = [[0] * SCREEN_WIDTH for _ in range(SCREEN_HEIGHT)]

        def box(x0, y0, x1, y1, filled=True):
            for y in range(y0, y1 + 1):
                for x in range(x0, x1 + 1):
                    if filled or y in (y0, y1) or x in (x0, x1):
                        pixels[y][x] = 1
        box(0, 0, SCREEN_WIDTH - 1, SCREEN_HEIGHT - 1, False)
        if self.keys:
            box(4, 6, 4 + min(self.keys * 4, SCREEN_WIDTH - 9), 13)
        if self.last_key is not None:
            code = self.last_key.encode(ENCODING, 'replace')[0]
            for bit in range(8):
                x = 8 + bit * 14
                box(x, 30, x + 11, 45, bool(code & (0x80 >> bit)))
        rows = bytearray()
        for row in pixels:
            for x in range(0, SCREEN_WIDTH, 8):
                rows.append(sum(row[x + i] << (7 - i) for i in range(8)))
        self.send(REQ, ASYNC, IN, ASYNCRC_SCREEN_FRAME, struct.pack('<HH', SCREEN_WIDTH, SCREEN_HEIGHT) + bytes(rows))

    def send_status(self):
        last = '' if self.last_key is None else ", last: '%s'" % self.last_key
        self.send(REQ, ASYNC, IN, ASYNCRC_STATUS_FRAME, ('keys: %d%s' % (self.keys, last)).encode(ENCODING, 'replace'))

    # File explorer: volumes are the subfolders of the root folder.

    def local(self, path):
        volume, _, rest = path.partition(':/')
        if not volume or not os.path.isdir(os.path.join(self.root, volume)):
            raise DeviceError(NACHIGH, NOT_FOUND)
        return os.path.join(self.root, volume, rest)

    def serve_file_command(self, command, payload):
        try:
            answer = self.file_command(command, payload)
            self.send(ACKEND, TERMINAL, OUT, command, answer or b'')
        except DeviceError as e:
            self.send(e.eid, TERMINAL, OUT, command, bytes([e.code]))
        except (struct.error, IndexError, UnicodeDecodeError, ValueError):
            self.send(NACLOW, TERMINAL, OUT, command, bytes([ERROR_IN_DATA]))
        except FileNotFoundError:
            self.send(NACHIGH, TERMINAL, OUT, command, bytes([NOT_FOUND]))
        except FileExistsError:
            self.send(NACHIGH, TERMINAL, OUT, command, bytes([EXISTS]))
        except OSError as e:
            self.send(NACHIGH, TERMINAL, OUT, command, bytes([NOT_EMPTY if e.errno == 39 else IO_ERROR]))

    def file_command(self, command, payload):
        texts = lambda data: [t.decode(ENCODING) for t in data.split(b'\0')]
        if command == UCFE_GET_VOLUMES:
            return b''.join(v.encode(ENCODING) + b'\0' for v in sorted(os.listdir(self.root))
                            if os.path.isdir(os.path.join(self.root, v)))
        if command == UCFE_GET_VOLUME_INFO:
            folder = self.local(texts(payload)[0] + ':/')
            used = sum(os.path.getsize(os.path.join(d, f)) for d, _, files in os.walk(folder) for f in files)
            return struct.pack('<II', VOLUME_SIZE, max(VOLUME_SIZE - used, 0))
        if command == UCFE_GET_DIRECTORY_CONTENT:
            folder = self.local(texts(payload)[0])
            answer = b''
            for name in sorted(os.listdir(folder)):
                st = os.stat(os.path.join(folder, name))
                attrs = (ATTR_FOLDER if stat.S_ISDIR(st.st_mode) else 0) | (0 if st.st_mode & stat.S_IWUSR else ATTR_READ_ONLY)
                answer += struct.pack('<BII', attrs, 0 if stat.S_ISDIR(st.st_mode) else st.st_size,
                                      int(st.st_mtime)) + name.encode(ENCODING) + b'\0'
            return answer
        if command == UCFE_FILE_IO and payload[0] == 0:
            offset, count = struct.unpack_from('<IH', payload, 1)
            with open(self.local(texts(payload[7:])[0]), 'rb') as f:
                f.seek(offset)
                return f.read(count)
        if command == UCFE_FILE_IO and payload[0] == 1:
            offset = struct.unpack_from('<I', payload, 1)[0]
            path, _, data = payload[5:].partition(b'\0')
            target = self.local(texts(path)[0])
            self.check_writable(target)
            with open(target, 'wb' if offset == 0 else 'r+b') as f:
                f.seek(offset)
                f.write(data)
            return None
        if command == UCFE_FILE_LOCAL_COPY_OR_MOVE:
            source, target = [self.local(t) for t in texts(payload[1:])[:2]]
            if os.path.exists(target):
                raise DeviceError(NACHIGH, EXISTS)
            if payload[0] == 1:
                os.rename(source, target)
            elif os.path.isdir(source):
                shutil.copytree(source, target)
            else:
                shutil.copy2(source, target)
            return None
        if command == UCFE_CREATE_DIRECTORY:
            os.mkdir(self.local(texts(payload)[0]))
            return None
        if command == UCFE_RENAME_OR_MOVE:
            source, target = [self.local(t) for t in texts(payload)[:2]]
            if not os.path.exists(source):
                raise DeviceError(NACHIGH, NOT_FOUND)
            if os.path.exists(target):
                raise DeviceError(NACHIGH, EXISTS)
            os.rename(source, target)
            return None
        if command == UCFE_REMOVE:
            target = self.local(texts(payload)[0])
            if os.path.isdir(target):
                os.rmdir(target)
            else:
                self.check_writable(target)
                os.remove(target)
            return None
        if command == UCFE_CHANGE_TIMEDATE_ATTRS:
            time, attrs = struct.unpack_from('<IB', payload)
            target = self.local(texts(payload[5:])[0])
            mode = os.stat(target).st_mode
            os.chmod(target, mode & ~0o222 if attrs & ATTR_READ_ONLY else mode | 0o200)
            os.utime(target, (time, time))
            return None
        if command == UCFE_FORMAT_DF_AND_RESET:
            folder = self.local('DF:/')
            for name in os.listdir(folder):
                path = os.path.join(folder, name)
                shutil.rmtree(path) if os.path.isdir(path) else os.remove(path)
            threading.Timer(0.1, self.restart).start()
            return None
        raise DeviceError(NACLOW, UNKNOWN_CMD)

    def check_writable(self, path):
        if os.path.exists(path) and not os.stat(path).st_mode & stat.S_IWUSR:
            raise DeviceError(NACHIGH, READ_ONLY)

    def restart(self):
        self.keys, self.last_key = 0, None
        self.dbg('terminal restarted')
        self.send_screen()
        self.send_status()


def main():
    root = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else '.')
    master, slave = os.openpty()
    tty.setraw(slave)
    print(os.ttyname(slave), flush=True)
    Device(master, root).run()


if __name__ == '__main__':
    main()
