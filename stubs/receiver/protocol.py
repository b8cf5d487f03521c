"""Stand-in for a GNSS receiver: the binary message framing and the message ids.

A packet: sync bytes B5 62, class, id, 16-bit little-endian payload length, payload, and an
8-bit Fletcher checksum (two bytes) over class..payload. The text form of a packet is
"$PHD,CC,II,PPPP...*HH" with the NMEA XOR sum.
"""

# Message groups: class byte and the message names in id order (id = place in the list).
GROUPS = {
    0x05: ['ACK_NAK', 'ACK_ACK'],
    0x0B: ['AID_INI', 'AID_POSTIME', 'AID_POS', 'AID_TIME', 'AID_PEPH_GPS', 'AID_PEPH_BD'],
    0x0A: ['MON_VER', 'MON_INFO', 'MON_BIT', 'MON_TRKCHAN'],
    0x01: ['NAV_POSECEF', 'NAV_POSLLH', 'NAV_STATUS', 'NAV_DOP', 'NAV_TIME', 'NAV_CLOCK',
           'NAV_SVINFO', 'NAV_AHTS', 'NAV_AUTO'],
    0x06: ['CFG_PRT', 'CFG_MSG', 'CFG_PWRCTL', 'CFG_PPS', 'CFG_DOP', 'CFG_ELEV', 'CFG_NAVSAT',
           'CFG_HEIGHT', 'CFG_NMEAVER', 'CFG_SBAS', 'CFG_SPDHOLD', 'CFG_SIMPLERST', 'CFG_SLEEP',
           'CFG_FWUP', 'CFG_CFG', 'CFG_BYPASSCOM', 'CFG_ENG', 'CFG_ENG_FILTER', 'CFG_ENG_RF'],
    0x02: ['RXM_DUMPSBAS', 'RXM_DUMPTIME', 'RXM_DUMPTRK', 'RXM_DUMPINSACC', 'RXM_DUMPINSGYRO',
           'RXM_DUMPINSCOMPASS', 'RXM_DUMPINSTEMP', 'RXM_DUMPMEAS', 'RXM_DUMPBPS', 'RXM_DUMPRAW',
           None, None] + [None] * 9 + ['RXM_DUMPDATA'] + [None] * 14
          + ['RXM_DUMPDATA_END'],
    0x10: ['BOOT_RFF', 'BOOT_PLL', 'BOOT_DIV', 'BOOT_UART', 'BOOT_SREC', 'BOOT_START',
           'BOOT_VALIFLASHID', 'BOOT_VALIFLASHERASE', 'BOOT_VALIFLASHWRITE', 'BOOT_VALIFLASHREAD',
           'BOOT_VALIRFACQ', 'BOOT_VALIRFSIN', 'BOOT_VALIGPIO'],
    0x11: ['BOOT2_RFF', 'BOOT2_PLL', 'BOOT2_DIV', 'BOOT2_UART', 'BOOT2_SREC', 'BOOT2_RUN',
           'BOOT2_SPIFLSID', 'BOOT2_SPIFLSERASE', 'BOOT2_SPIFLSRD', 'BOOT2_READ', 'BOOT2_VALIGPIO',
           'BOOT2_FLSOTPREAD', 'BOOT2_FLSOTPERASE', 'BOOT2_FLSOTPLOCK', 'BOOT2_SIMPLERST',
           'BOOT2_HOSTBASE', 'BOOT2_IFCAP', 'BOOT2_VALIRFACQ', 'FIRMWARE_UPDATE_REQUEST',
           'SPIFLSWR_SEND', None, None, 'FLSOTPWRITE_SEND'],
    0x12: ['TEMP_ADD', 'TEMP_SWAPUART', 'TEMP_MAXIM', 'TEMP_CLICMD'],
}

ID = {}      # name -> (class, id)
NAME = {}    # (class, id) -> name
for _cls, _names in GROUPS.items():
    for _i, _n in enumerate(_names):
        if _n:
            ID[_n] = (_cls, _i)
        NAME[(_cls, _i)] = _n or '%02X-%02X' % (_cls, _i)

SYNC = b'\xb5\x62'


def checksum(data):
    a = b = 0
    for x in data:
        a = (a + x) & 0xFF
        b = (b + a) & 0xFF
    return bytes([a, b])


def build(name_or_key, payload=b''):
    cls, mid = ID[name_or_key] if isinstance(name_or_key, str) else name_or_key
    body = bytes([cls, mid, len(payload) & 0xFF, len(payload) >> 8]) + bytes(payload)
    return SYNC + body + checksum(body)


def nmea_sum(text):
    s = 0
    for c in text:
        s ^= ord(c)
    return '%02X' % s


def sentence(body):
    """'GPGGA,...' -> '$GPGGA,...*HH\\r\\n'"""
    return '$%s*%s\r\n' % (body, nmea_sum(body))


def to_text(packet):
    body = 'PHD,%02X,%02X,%s' % (packet[2], packet[3], packet[6:-2].hex().upper())
    return sentence(body)


def from_text(line):
    """The packet of a '$PHD' sentence, or None when it is not a valid one."""
    line = line.strip()
    star = line.rfind('*')
    if not line.startswith('$PHD,') or star < 0 or line[star + 1:star + 3] != nmea_sum(line[1:star]):
        return None
    try:
        cls, mid, hexdata = line[5:star].split(',')
        return build((int(cls, 16), int(mid, 16)), bytes.fromhex(hexdata))
    except ValueError:
        return None


class Splitter:
    """Splits received bytes into binary packets and text lines (both handed to callbacks)."""

    def __init__(self, on_packet, on_line):
        self.buf = b''
        self.on_packet = on_packet
        self.on_line = on_line
        self.raw = None      # when set, every byte goes to this callback instead (YMODEM etc.)

    def feed(self, data):
        if self.raw:
            self.raw(data)
            return
        self.buf += data
        while self.buf and not self.raw:
            if self.buf[0] == 0xB5:
                if len(self.buf) < 6:
                    return
                if self.buf[1] != 0x62:
                    self.buf = self.buf[1:]
                    continue
                n = self.buf[4] | self.buf[5] << 8
                if len(self.buf) < n + 8:
                    return
                pkt, self.buf = self.buf[:n + 8], self.buf[n + 8:]
                if checksum(pkt[2:-2]) == pkt[-2:]:
                    self.on_packet(pkt[2], pkt[3], pkt[6:-2])
                continue
            ends = [i for i in (self.buf.find(b'\r'), self.buf.find(b'\n')) if i >= 0]
            sync = self.buf.find(SYNC)
            if sync > 0 and (not ends or sync < min(ends)):
                self.buf = self.buf[sync:]
                continue
            if not ends:
                return
            end = min(ends)
            line, self.buf = self.buf[:end], self.buf[end + 1:]
            text = line.decode('ascii', 'replace').strip()
            if text:
                self.on_line(text)
        if self.raw and self.buf:
            data, self.buf = self.buf, b''
            self.raw(data)
