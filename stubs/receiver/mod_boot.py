"""Stand-in for the receiver's boot loaders (BOOT, BOOT2), its test commands (TEMP) and its
RXM dumps.

The loaders keep a NOR flash (256 KB, what BOOT-VALIFLASH* and the loader's own memory writes at
0..3FFFF act on), an SPI flash (1 MB, also seen at 90000000 by memory reads and writes), a flash
OTP area (4 sectors of 256 bytes that a lock makes read-only) and RAM for everything else. Every
command is acknowledged (ACK_ACK) when it was done, refused (ACK_NAK) when not; polls are answered
from that state. S-record and image uploads arrive packet by packet and are written where their
addresses say. RXM dumps are sent once a second after RXM_DUMPRAW / RXM_DUMPBPS ask for them.

Payload layouts (little-endian; "addr" is 32-bit):
  *_RFF [MHz]  *_PLL [mul, div]  *_DIV [sys, peri]  *_UART [baud u32]  BOOT_START/BOOT2_RUN [addr]
  BOOT_SREC/BOOT2_SREC [the S-record's text]
  BOOT_VALIFLASHID -> [manufacturer u16, device u16]
  BOOT_VALIFLASHERASE, BOOT2_SPIFLSERASE, BOOT2_FLSOTPERASE, BOOT2_FLSOTPLOCK [addr, whole chip 0/1]
  BOOT_VALIFLASHWRITE [addr, word u16]; BOOT_VALIFLASHREAD [addr] -> [addr, word u16]
  FIRMWARE_UPDATE_REQUEST, SPIFLSWR_SEND, FLSOTPWRITE_SEND [addr, data...]
  BOOT2_READ, BOOT2_SPIFLSRD, BOOT2_FLSOTPREAD [addr, words u32] -> [addr, data...]
  BOOT2_SPIFLSID [addr] -> [manufacturer, device, capacity] (addr 1: device first)
  BOOT_VALIGPIO [pin] -> [pin, level]; set [pin, level]
  BOOT2_VALIGPIO [pin, ccport u32] -> [pin, level]; set [pin, level, ccport u32, attribute u32]
  *_VALIRFACQ [prn, C-time, NC-time, code start, code end, carr start, carr end] (u32 each)
      -> [prn, peak1, peak2, carrier]
  BOOT_VALIRFSIN [C-time, NC-time, code start, code end, carr start, carr end] -> [peak1, peak2, carrier]
  BOOT2_SIMPLERST [0 soft / 1 hard]  BOOT2_HOSTBASE []
  BOOT2_IFCAP [count u16, cbpf, agc, 8 filter taps (s8)] -> [count u16, samples (s8)...]
  TEMP_ADD -> 4 x u32   TEMP_SWAPUART [type u32]   TEMP_MAXIM [reg] -> [reg, value u32]; set [reg, value]
  TEMP_CLICMD [command text] -> the console's reply text
  RXM_DUMPRAW [id of an RXM message]: that dump is sent each second
  RXM_DUMPBPS [start u32, svid u32, type]: type 3 (STOP) stops every dump; another type sends
      RXM_DUMPDATA+type records from time "start" (ms) on. A DUMPDATA payload starts with its
      descriptor: field count, then each field's size group (0: 1, 1: 2, 2: 4, 3: 8 bytes).

    python3 stubs/receiver/mod_boot.py --log FILE [SECONDS]
writes a log of every dump for SECONDS (default 5) seconds, to replay in offline mode.
"""
import math
import os
import random
import struct
import sys
import time

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
from protocol import ID, build  # noqa: E402

NOR_SIZE = 0x40000
NOR_SECTOR = 0x1000
NOR_ID = (0x00BF, 0x2789)
SPI_BASE = 0x90000000
SPI_SIZE = 0x100000
SPI_SECTOR = 0x1000
SPI_ID = (0xEF, 0x40, 0x14)       # capacity code 0x14: 2^20 bytes
OTP_SECTOR = 0x100
OTP_SIZE = 4 * OTP_SECTOR

RXM_CLASS = ID['RXM_DUMPSBAS'][0]
DUMPDATA_ID = ID['RXM_DUMPDATA'][1]
BPS_STOP = 3
L1_TO_CARRIER = 65.60146967       # the panels' carrier word per Hz of Doppler
CARRIER_ZERO = 4125631
REF_FREQ = 16369000               # the reference the panels' Calculate assumes by default
WINDOW_SLOPE = 2 ** 30 / REF_FREQ  # carrier window word per Hz, as Calculate makes it
WINDOW_CENTER = (16410625 - REF_FREQ) * 96


def u32s(payload, n):
    return struct.unpack_from('<%dI' % n, payload.ljust(4 * n, b'\0'))


class Boot:
    def __init__(self, rx):
        self.rx = rx
        self.nor = bytearray(b'\xff' * NOR_SIZE)
        self.spi = bytearray(b'\xff' * SPI_SIZE)
        self.otp = bytearray(b'\xff' * OTP_SIZE)
        self.otp_locked = set()       # locked sector numbers
        self.ram = {}
        self.gpio = {}
        self.maxim = {r: 0x1000 * r + 0x55 for r in range(16)}
        self.dumps = {}               # message id in the RXM class -> generator
        self.bps_time = 0
        self.bps_svid = 1

    # Memory

    def where(self, addr, n):
        """The buffer and offset that addr..addr+n lies in (NOR, SPI flash), or None (RAM)."""
        if addr + n <= NOR_SIZE:
            return self.nor, addr
        if SPI_BASE <= addr and addr - SPI_BASE + n <= SPI_SIZE:
            return self.spi, addr - SPI_BASE
        return None

    def mem_write(self, addr, data):
        place = self.where(addr, len(data))
        if place:
            place[0][place[1]:place[1] + len(data)] = data
        else:
            for i, b in enumerate(data):
                self.ram[addr + i] = b

    def mem_read(self, addr, n):
        place = self.where(addr, n)
        if place:
            return bytes(place[0][place[1]:place[1] + n])
        return bytes(self.ram.get(addr + i, 0) for i in range(n))

    @staticmethod
    def erase(buf, sector, addr, chip):
        if chip:
            buf[:] = b'\xff' * len(buf)
            return True
        if addr >= len(buf):
            return False
        start = addr - addr % sector
        buf[start:start + sector] = b'\xff' * sector
        return True

    # Commands

    def reply(self, name, payload):
        self.rx.send(name, payload)
        return True

    def done(self, name, ok=True):
        self.rx.ack(*ID[name], ok=ok)
        return True

    def setting(self, name, size):
        def handle(payload):
            return self.done(name, len(payload) == size)
        return handle

    def srec(self, name):
        def handle(payload):
            return self.done(name, self.load_srecord(payload.decode('ascii', 'replace')))
        return handle

    def load_srecord(self, rec):
        """Writes the data of an S1/S2/S3 record; accepts S0 and S5-S9; False for a bad record."""
        try:
            body = bytes.fromhex(rec[2:])
        except ValueError:
            return False
        if not rec.startswith('S') or not body or body[0] != len(body) - 1 or sum(body) & 0xFF != 0xFF:
            return False
        kind = rec[1]
        width = {'1': 2, '2': 3, '3': 4}.get(kind)
        if width:
            self.mem_write(int.from_bytes(body[1:1 + width], 'big'), body[1 + width:-1])
        return kind in '0123456789'

    def flash_id(self, payload):
        return self.reply('BOOT_VALIFLASHID', struct.pack('<HH', *NOR_ID))

    def nor_erase(self, payload):
        addr, = u32s(payload, 1)
        chip = len(payload) > 4 and payload[4]
        return self.done('BOOT_VALIFLASHERASE', self.erase(self.nor, NOR_SECTOR, addr, chip))

    def nor_write(self, payload):
        if len(payload) < 6:
            return self.done('BOOT_VALIFLASHWRITE', False)
        addr, = u32s(payload, 1)
        ok = addr + 2 <= NOR_SIZE
        if ok:
            self.nor[addr:addr + 2] = payload[4:6]
        return self.done('BOOT_VALIFLASHWRITE', ok)

    def nor_read(self, payload):
        addr, = u32s(payload, 1)
        word = self.nor[addr:addr + 2] if addr + 2 <= NOR_SIZE else b'\xff\xff'
        return self.reply('BOOT_VALIFLASHREAD', struct.pack('<I', addr) + bytes(word))

    def writer(self, name, write):
        def handle(payload):
            ok = len(payload) >= 4 and write(u32s(payload, 1)[0], bytes(payload[4:]))
            return self.done(name, ok)
        return handle

    def reader(self, name, read):
        def handle(payload):
            addr, words = u32s(payload, 2)
            return self.reply(name, struct.pack('<I', addr) + read(addr, 4 * min(words, 64)))
        return handle

    def write_mem(self, addr, data):
        self.mem_write(addr, data)
        return True

    def write_spi(self, addr, data):
        if addr + len(data) > SPI_SIZE:
            return False
        self.spi[addr:addr + len(data)] = data
        return True

    def read_spi(self, addr, n):
        return bytes(self.spi[addr:addr + n]).ljust(n, b'\xff')

    def write_otp(self, addr, data):
        end = addr + len(data)
        if end > OTP_SIZE or any(s in self.otp_locked for s in range(addr // OTP_SECTOR, (end - 1) // OTP_SECTOR + 1)):
            return False
        self.otp[addr:end] = data
        return True

    def read_otp(self, addr, n):
        return bytes(self.otp[addr:addr + n]).ljust(n, b'\xff')

    def spi_id(self, payload):
        addr, = u32s(payload, 1)
        manu, dev, cap = SPI_ID
        return self.reply('BOOT2_SPIFLSID', bytes([dev, manu, cap] if addr & 1 else [manu, dev, cap]))

    def spi_erase(self, payload):
        addr, = u32s(payload, 1)
        chip = len(payload) > 4 and payload[4]
        return self.done('BOOT2_SPIFLSERASE', self.erase(self.spi, SPI_SECTOR, addr, chip))

    def otp_erase(self, payload):
        addr, = u32s(payload, 1)
        chip = len(payload) > 4 and payload[4]
        sectors = range(OTP_SIZE // OTP_SECTOR) if chip else [addr // OTP_SECTOR]
        ok = addr < OTP_SIZE and not any(s in self.otp_locked for s in sectors)
        return self.done('BOOT2_FLSOTPERASE', ok and self.erase(self.otp, OTP_SECTOR, addr, chip))

    def otp_lock(self, payload):
        addr, = u32s(payload, 1)
        chip = len(payload) > 4 and payload[4]
        if chip:
            self.otp_locked.update(range(OTP_SIZE // OTP_SECTOR))
        elif addr < OTP_SIZE:
            self.otp_locked.add(addr // OTP_SECTOR)
        else:
            return self.done('BOOT2_FLSOTPLOCK', False)
        return self.done('BOOT2_FLSOTPLOCK')

    def gpio_handler(self, name, set_len):
        def handle(payload):
            if not payload:
                return self.done(name, False)
            pin = payload[0]
            if len(payload) >= set_len:
                self.gpio[pin] = 1 if payload[1] else 0
                return self.done(name)
            return self.reply(name, bytes([pin, self.gpio.get(pin, 0)]))
        return handle

    # RF tests: the simulated sky seen through the search windows

    def doppler(self, prn):
        """Doppler (Hz) of a visible GPS satellite, None when it is not in view."""
        for talker, p, elev, azim, snr, used in self.rx.sim.satellites():
            if talker == 'GP' and p == prn:
                return 3500.0 * math.cos(math.radians(elev)) * math.cos(math.radians(azim)), snr
        return None, 0

    @staticmethod
    def in_window(dop, start, end):
        """Whether a Doppler lies in the carrier window Calculate made (0..0: no window)."""
        if start == 0 and end == 0:
            return True
        lo, hi = (struct.unpack('<i', struct.pack('<I', w))[0] / WINDOW_SLOPE - WINDOW_CENTER for w in (start, end))
        return min(lo, hi) <= dop <= max(lo, hi)

    def acquire(self, name):
        def handle(payload):
            prn, ctime, nctime, cs, ce, cas, cae = u32s(payload, 7)
            dop, snr = self.doppler(prn)
            noise = 200 + random.randint(0, 60)
            integration = max(1, ctime) * max(1, nctime)
            if dop is None:
                carrier, peak1 = (cas + cae) // 2, noise
            else:
                carrier = int(round((dop + CARRIER_ZERO) * L1_TO_CARRIER)) & 0xFFFFFFFF
                found = self.in_window(dop, cas, cae)
                peak1 = int(snr * 25 * math.sqrt(integration)) if found else noise
            peak2 = noise // 2 + random.randint(0, 30)
            return self.reply(name, struct.pack('<IIII', prn, peak1, peak2, carrier))
        return handle

    def sine(self, payload):
        """A test tone at the middle of the carrier window, with noise on its peak."""
        ctime, nctime, cs, ce, cas, cae = u32s(payload, 6)
        integration = max(1, ctime) * max(1, nctime)
        peak1 = int(max(0.0, random.gauss(4000, 600)) * math.sqrt(integration))
        peak2 = 150 + random.randint(0, 80)
        return self.reply('BOOT_VALIRFSIN', struct.pack('<III', peak1, peak2, ((cas + cae) // 2) & 0xFFFFFFFF))

    def ifcap(self, payload):
        """IF samples (s8): a 4.092 MHz tone sampled at 16.368 MHz plus noise, scaled by the
        AGC value, through the filter taps when any is set."""
        count, cbpf, agc = struct.unpack_from('<HBB', payload.ljust(4, b'\0'))
        taps = [struct.unpack('b', bytes([t]))[0] for t in payload[4:12]]
        count = min(count, 2048)
        gain = (agc or 64) / 64.0
        raw = [gain * (30 * math.cos(math.pi / 2 * i) + random.gauss(0, 8)) for i in range(count + len(taps))]
        if any(taps):
            raw = [sum(t * raw[i + k] for k, t in enumerate(taps)) / max(1, sum(abs(t) for t in taps))
                   for i in range(count)]
        samples = bytes(max(-128, min(127, int(round(x)))) & 0xFF for x in raw[:count])
        return self.reply('BOOT2_IFCAP', struct.pack('<H', count) + samples)

    # TEMP

    def add(self, payload):
        """ADD0-2: supply, core and RF voltages (mV); ADD3: seconds since the last start."""
        up = int(time.time() - self.rx.sim.started)
        return self.reply('TEMP_ADD', struct.pack('<IIII', 3300 + random.randint(-5, 5), 1800 + random.randint(-3, 3),
                                                  1200 + random.randint(-2, 2), up))

    def maxim_reg(self, payload):
        if not payload:
            return self.done('TEMP_MAXIM', False)
        reg = payload[0]
        if len(payload) >= 5:
            self.maxim[reg] = struct.unpack_from('<I', payload, 1)[0]
            return self.done('TEMP_MAXIM')
        return self.reply('TEMP_MAXIM', struct.pack('<BI', reg, self.maxim.get(reg, 0)))

    def swap(self, payload):
        return self.done('TEMP_SWAPUART', len(payload) == 4)

    def cli(self, payload):
        """Runs the text through the stand-in's console commands; the reply is their output."""
        text = payload.decode('ascii', 'replace').strip()
        out = []
        for part in text.split(';'):
            words = part.split()
            if not words:
                continue
            fn = self.rx.commands.get(words[0])
            out.append((fn(words[1:]) or 'ok') if fn else 'unknown command: %s' % words[0])
        return self.reply('TEMP_CLICMD', ('\r\n'.join(out) + '\r\n> ').encode('ascii', 'replace'))

    def cmd_mem(self, args):
        """Console: 'md ADDR [WORDS]' shows memory words in hex."""
        try:
            addr = int(args[0], 16)
            words = int(args[1]) if len(args) > 1 else 4
        except (IndexError, ValueError):
            return 'usage: md ADDR [WORDS]'
        data = self.mem_read(addr, 4 * words)
        return '%08X: ' % addr + ' '.join('%08X' % w for w in struct.unpack('<%dI' % words, data))

    # RXM dumps

    def dump_raw(self, payload):
        kind = payload[0] if payload else 0xFF
        ok = kind in DUMPS
        if ok:
            self.dumps[kind] = DUMPS[kind]
        return self.done('RXM_DUMPRAW', ok)

    def dump_bps(self, payload):
        if len(payload) < 9:
            return self.done('RXM_DUMPBPS', False)
        start, svid, kind = struct.unpack_from('<IIB', payload)
        if kind == BPS_STOP:
            self.dumps.clear()
        else:
            self.bps_time = start
            self.bps_svid = svid
            self.dumps[DUMPDATA_ID + kind] = dump_data
        return self.done('RXM_DUMPBPS')

    def tick(self):
        for mid, fn in list(self.dumps.items()):
            self.rx.write(build((RXM_CLASS, mid), fn(self, mid)))


# Dump payloads, from the simulated state

def dump_time(boot, mid):
    now = boot.rx.sim.utc()
    return struct.pack('<IH', (now.weekday() + 1) % 7 * 86400000 + (now.hour * 3600 + now.minute * 60 + now.second) * 1000, 2300)


def dump_sbas(boot, mid):
    return bytes([133]) + bytes(random.getrandbits(8) for _ in range(32))


def dump_trk(boot, mid):
    return b''.join(struct.pack('<BBB', chn, s[1], s[4]) for chn, s in enumerate(boot.rx.sim.satellites()))


def ins_samples(vector):
    """Ten XYZ samples (s16 each) around a vector, with noise."""
    out = b''
    for _ in range(10):
        out += struct.pack('<hhh', *(int(v + random.gauss(0, 4)) for v in vector))
    return out


def dump_acc(boot, mid):
    # Gravity (mg) seen by a board tilted 5 degrees about X and 3 about Y.
    return ins_samples((1000 * math.sin(math.radians(5)), 1000 * math.sin(math.radians(3)), 1000 * math.cos(math.radians(5))))


def dump_gyro(boot, mid):
    return ins_samples((0, 0, boot.rx.sim.turn * 100))


def dump_compass(boot, mid):
    c = math.radians(boot.rx.sim.course)
    return ins_samples((300 * math.cos(c), -300 * math.sin(c), -400))


def dump_temp(boot, mid):
    return struct.pack('b', int(32 + 3 * math.sin(time.time() / 60)))


def dump_meas(boot, mid):
    sats = [s for s in boot.rx.sim.satellites() if s[0] == 'GP']
    now = boot.rx.sim.utc()
    tow = (now.weekday() + 1) % 7 * 86400000 + (now.hour * 3600 + now.minute * 60 + now.second) * 1000
    out = struct.pack('<IHBB', tow, 2300, len(sats), 0)
    for talker, prn, elev, azim, snr, used in sats:
        rng = 20200e3 + 5000e3 * math.cos(math.radians(elev))
        dop, _ = boot.doppler(prn)
        out += struct.pack('<ddfBbbB', rng / 0.1903, rng, dop, prn, 7 if used else 4, snr, 0)
    return out


def dump_data(boot, mid):
    """RXM_DUMPDATA+type: IQ_1ms / IQ_CONT give (ms u32, I s16, Q s16) records, All_20ms
    (ms u32, svid u8, C/N0 u8, Doppler float, code phase double), other types (ms u32, value s32)."""
    kind = mid - DUMPDATA_ID
    svid = boot.bps_svid
    dop, snr = boot.doppler(svid)
    dop = dop or 0.0
    records = b''
    if kind in (0, 2):
        head = bytes([3, 2, 1, 1])
        for i in range(20):
            t = boot.bps_time + i
            ph = 2 * math.pi * dop * t / 1000.0
            records += struct.pack('<Ihh', t, int(500 * math.cos(ph)), int(500 * math.sin(ph)))
        boot.bps_time += 20
    elif kind == 1:
        head = bytes([5, 2, 0, 0, 2, 3])
        records = struct.pack('<IBBfd', boot.bps_time, svid, snr, dop, (boot.bps_time * 1.023e3) % 1023)
        boot.bps_time += 20
    else:
        head = bytes([2, 2, 2])
        for i in range(10):
            records += struct.pack('<Ii', boot.bps_time + i, int(1000 * math.sin(i + kind)))
        boot.bps_time += 10
    return head + records


DUMPS = {ID[n][1]: fn for n, fn in (
    ('RXM_DUMPSBAS', dump_sbas), ('RXM_DUMPTIME', dump_time), ('RXM_DUMPTRK', dump_trk),
    ('RXM_DUMPINSACC', dump_acc), ('RXM_DUMPINSGYRO', dump_gyro), ('RXM_DUMPINSCOMPASS', dump_compass),
    ('RXM_DUMPINSTEMP', dump_temp), ('RXM_DUMPMEAS', dump_meas))}
DUMPS.update({DUMPDATA_ID + k: dump_data for k in range(16)})


def register(rx):
    boot = Boot(rx)
    for name, size in (('BOOT_RFF', 1), ('BOOT_PLL', 2), ('BOOT_DIV', 2), ('BOOT_UART', 4), ('BOOT_START', 4),
                       ('BOOT2_RFF', 1), ('BOOT2_PLL', 2), ('BOOT2_DIV', 2), ('BOOT2_UART', 4), ('BOOT2_RUN', 4),
                       ('BOOT2_SIMPLERST', 1), ('BOOT2_HOSTBASE', 0)):
        rx.on(name, boot.setting(name, size))
    rx.on('BOOT_SREC', boot.srec('BOOT_SREC'))
    rx.on('BOOT2_SREC', boot.srec('BOOT2_SREC'))
    rx.on('BOOT_VALIFLASHID', boot.flash_id)
    rx.on('BOOT_VALIFLASHERASE', boot.nor_erase)
    rx.on('BOOT_VALIFLASHWRITE', boot.nor_write)
    rx.on('BOOT_VALIFLASHREAD', boot.nor_read)
    rx.on('BOOT_VALIRFACQ', boot.acquire('BOOT_VALIRFACQ'))
    rx.on('BOOT2_VALIRFACQ', boot.acquire('BOOT2_VALIRFACQ'))
    rx.on('BOOT_VALIRFSIN', boot.sine)
    rx.on('BOOT_VALIGPIO', boot.gpio_handler('BOOT_VALIGPIO', 2))
    rx.on('BOOT2_VALIGPIO', boot.gpio_handler('BOOT2_VALIGPIO', 10))
    rx.on('FIRMWARE_UPDATE_REQUEST', boot.writer('FIRMWARE_UPDATE_REQUEST', boot.write_mem))
    rx.on('SPIFLSWR_SEND', boot.writer('SPIFLSWR_SEND', boot.write_spi))
    rx.on('FLSOTPWRITE_SEND', boot.writer('FLSOTPWRITE_SEND', boot.write_otp))
    rx.on('BOOT2_READ', boot.reader('BOOT2_READ', boot.mem_read))
    rx.on('BOOT2_SPIFLSRD', boot.reader('BOOT2_SPIFLSRD', boot.read_spi))
    rx.on('BOOT2_FLSOTPREAD', boot.reader('BOOT2_FLSOTPREAD', boot.read_otp))
    rx.on('BOOT2_SPIFLSID', boot.spi_id)
    rx.on('BOOT2_SPIFLSERASE', boot.spi_erase)
    rx.on('BOOT2_FLSOTPERASE', boot.otp_erase)
    rx.on('BOOT2_FLSOTPLOCK', boot.otp_lock)
    rx.on('BOOT2_IFCAP', boot.ifcap)
    rx.on('TEMP_ADD', boot.add)
    rx.on('TEMP_SWAPUART', boot.swap)
    rx.on('TEMP_MAXIM', boot.maxim_reg)
    rx.on('TEMP_CLICMD', boot.cli)
    rx.on('RXM_DUMPRAW', boot.dump_raw)
    rx.on('RXM_DUMPBPS', boot.dump_bps)
    rx.command('md', boot.cmd_mem)
    tick = rx.tick

    def tick_with_dumps(n):
        tick(n)
        if rx.sim.output_on and not rx.splitter.raw:
            boot.tick()
    rx.tick = tick_with_dumps


def write_log(path, seconds):
    """A log of every dump, one second of each after another, for offline replay."""
    from receiver import Sim

    class Quiet:
        sim = Sim(39.9042, 116.4074)

    boot = Boot(Quiet)
    boot.bps_svid = 2
    with open(path, 'wb') as f:
        for _ in range(seconds):
            for mid in [m for m in sorted(DUMPS) if m < DUMPDATA_ID + 3]:
                f.write(build((RXM_CLASS, mid), DUMPS[mid](boot, mid)))


if __name__ == '__main__':
    if len(sys.argv) >= 3 and sys.argv[1] == '--log':
        write_log(sys.argv[2], int(sys.argv[3]) if len(sys.argv) > 3 else 5)
    else:
        sys.exit(__doc__)
