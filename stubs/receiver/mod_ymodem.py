"""Stand-in for the receiver's firmware loader, which the firmware dialogs (FirmUpdate,
FirmwareUpdate) talk to.

CFG_FWUP with six bytes [RF frequency, erase flags, download baud (u32 LE)] asks for an update.
The loader checks them (RF 0 = keep, 0x10 or 0x1B; erase flags within 1 port settings | 2 message
rates | 4 navigation data; baud 0 = keep, or a port rate) and answers ACK or NAK. After the ACK it
stops its output and takes the raw bytes: it asks for the file with 'C' (again each second while
nothing comes), receives a YMODEM batch (block 0 with name and size; 128- or 1024-byte blocks,
CRC-16 checked, ACK or NAK; EOT NAKed once, then ACKed; the empty block 0 ends the batch), and
checks the image: a gzip stream of MD5 + image (the firmware container's body) must unpack and
match its MD5; a plain image must fill the size that block 0 announced. It reports the result as
ACK or NAK of CFG_FWUP, applies the erase flags and restarts. CAN CAN from the sender, or 15 s of
silence, ends the session.
"""
import gzip
import hashlib
import struct
import threading
import time

from protocol import ID
from receiver import log

SOH, STX, EOT, ACK, NAK, CAN, CRC = 0x01, 0x02, 0x04, 0x06, 0x15, 0x18, ord('C')
RATES = (4800, 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600)
SILENCE = 15.0


def crc16(data):
    """CRC-16/XMODEM: polynomial 0x1021, start 0."""
    crc = 0
    for x in data:
        crc ^= x << 8
        for _ in range(8):
            crc = (crc << 1 ^ 0x1021 if crc & 0x8000 else crc << 1) & 0xFFFF
    return crc


class Loader:
    def __init__(self, rx, previous):
        self.rx = rx
        self.previous = previous    # another module's CFG_FWUP handler, for other payloads
        self.lock = threading.Lock()
        self.active = False

    def request(self, payload):
        if len(payload) != 6:
            return self.previous(payload) if self.previous else False
        rf, flags = payload[0], payload[1]
        baud = struct.unpack('<I', payload[2:6])[0]
        ok = rf in (0, 0x10, 0x1B) and flags & ~7 == 0 and (baud == 0 or baud in RATES) and not self.active
        log('firmware update request: rf 0x%02X, erase %d, baud %d: %s' % (rf, flags, baud, 'accepted' if ok else 'refused'))
        if ok:
            self.flags = flags
            self.start()
        self.rx.ack(*ID['CFG_FWUP'], ok)
        if ok:
            threading.Thread(target=self.ask, daemon=True).start()
        return True

    def start(self):
        self.active = True
        self.buf = b''
        self.expect = None      # None: block 0 next; else the number of the next data block
        self.name, self.size, self.data = None, 0, b''
        self.eots = 0
        self.last = time.time()
        self.rx.splitter.raw = self.feed

    def ask(self):
        """Requests the batch with 'C' each second while nothing arrives."""
        self.rx.write(bytes([CRC]))
        while True:
            time.sleep(1.0)
            with self.lock:
                if not self.active:
                    return
                if time.time() - self.last > SILENCE:
                    log('firmware update: no data for %d s, given up' % SILENCE)
                    self.stop()
                    return
                if not self.buf and time.time() - self.last >= 1.0 and (self.expect is None or self.expect == 1):
                    self.rx.write(bytes([CRC]))

    def stop(self):
        self.active = False
        self.rx.splitter.raw = None

    def feed(self, data):
        with self.lock:
            self.last = time.time()
            self.buf += data
            while self.active and self.buf:
                if not self.step():
                    break

    def step(self):
        """Takes what the buffer starts with; False when a block is still incomplete."""
        b = self.buf[0]
        if b in (SOH, STX):
            size = 128 if b == SOH else 1024
            if len(self.buf) < size + 5:
                return False
            block, self.buf = self.buf[:size + 5], self.buf[size + 5:]
            seq, payload = block[1], block[3:3 + size]
            if block[2] != 255 - seq or crc16(payload) != block[-2] << 8 | block[-1]:
                self.rx.write(bytes([NAK]))
            else:
                self.block(seq, payload)
            return True
        self.buf = self.buf[1:]
        if b == EOT and self.expect is not None:
            self.eots += 1
            if self.eots == 1:
                self.rx.write(bytes([NAK]))
            else:
                self.expect = None
                self.rx.write(bytes([ACK, CRC]))
        elif b == CAN and self.buf[:1] == bytes([CAN]):
            log('firmware update cancelled by the sender')
            self.stop()
        return True

    def block(self, seq, payload):
        if self.expect is None:
            if seq != 0:
                self.rx.write(bytes([CAN, CAN]))
                self.stop()
            elif payload[0] == 0:
                self.rx.write(bytes([ACK]))
                self.finish()
            else:
                fields = payload.split(b'\0', 1)
                self.name = fields[0].decode('ascii', 'replace')
                self.size = int(fields[1].split(b'\0')[0].split()[0])
                self.expect = 1
                self.rx.write(bytes([ACK, CRC]))
        elif seq == self.expect & 0xFF:
            self.data += payload
            self.expect += 1
            self.rx.write(bytes([ACK]))
        elif seq == (self.expect - 1) & 0xFF:
            self.rx.write(bytes([ACK]))     # a block again: its ACK was lost
        else:
            self.rx.write(bytes([CAN, CAN]))
            self.stop()

    def finish(self):
        """Checks the image of the batch, reports the result, applies the erase flags, restarts."""
        data = self.data[:self.size]
        ok = len(data) == self.size > 0
        image = data
        if ok and data[:2] == b'\x1f\x8b':
            try:
                body = gzip.decompress(data)
                image = body[16:]
                ok = hashlib.md5(image).digest() == body[:16]
            except (OSError, EOFError):
                ok = False
        log('firmware received: %s, %d bytes, image %d bytes md5 %s: %s' % (
            self.name, len(self.data), len(image), hashlib.md5(image).hexdigest(), 'good' if ok else 'bad'))
        self.stop()
        self.rx.ack(*ID['CFG_FWUP'], ok)
        if ok:
            if self.flags & 2:
                for key in self.rx.rates:
                    self.rx.rates[key] = 1
            self.rx.sim.restart('cold' if self.flags & 4 else 'hot')


def register(rx):
    key = ID['CFG_FWUP']
    rx.on('CFG_FWUP', Loader(rx, rx.handlers.get(key)).request)
