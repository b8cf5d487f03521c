#!/usr/bin/env python3
"""Stand-in for a GNSS receiver board, on one end of a pseudo-terminal pair.

It simulates a moving receiver (position, motion, UTC time and a set of GPS and BeiDou
satellites) and sends, once a second, the NMEA sentences computed from it (GGA, GLL, GSA, GSV,
RMC, VTG, ZDA, GNS); the periodic binary messages (NAV_AUTO, NAV_SVINFO) are off until a
CFG_MSG [class, id, rate] turns them on. It answers binary messages: a set of a message it holds
is kept and acknowledged, a poll of it is answered with the held payload, an unknown message is
refused with a NAK. The other behaviours live in the mod_*.py files beside
this one; each has register(rx) and adds its handlers.

    python3 stubs/receiver/receiver.py PORT [--lat DEG --lon DEG]
"""
import argparse
import datetime
import glob
import importlib
import math
import os
import select
import struct
import sys
import threading
import time
import tty

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
import protocol  # noqa: E402
from protocol import ID, NAME, build, sentence  # noqa: E402

EARTH_RADIUS = 6378137.0
FIX_DELAY = {'hot': 1, 'warm': 5, 'cold': 10}

GPS_SATS = [(2, 40, 20), (5, 75, 110), (6, 25, 160), (12, 60, 250), (15, 15, 300), (19, 35, 45),
            (24, 50, 200), (25, 10, 80), (29, 65, 330)]
BD_SATS = [(1, 45, 140), (3, 55, 190), (6, 30, 60), (8, 20, 270), (11, 70, 10)]


class Sim:
    """The simulated receiver: where it is, how it moves, what it sees."""

    def __init__(self, lat, lon):
        self.lat = lat
        self.lon = lon
        self.height = 52.0          # above mean sea level, m
        self.geoid = -8.5
        self.speed = 12.0           # m/s
        self.course = 45.0          # degrees
        self.turn = 1.5             # degrees per second
        self.time_offset = 0.0      # s, added to the machine's UTC clock
        self.started = time.time()
        self.fix_delay = FIX_DELAY['hot']
        self.output_on = True
        self.sleep_until = 0.0

    def utc(self):
        return datetime.datetime.utcnow() + datetime.timedelta(seconds=self.time_offset)

    def restart(self, mode):
        self.started = time.time()
        self.fix_delay = FIX_DELAY[mode]

    def set_time(self, when):
        self.time_offset = (when - datetime.datetime.utcnow()).total_seconds()

    @property
    def fixed(self):
        return time.time() - self.started >= self.fix_delay

    def step(self, dt):
        """Moves on for dt seconds along the current course, turning slowly."""
        if not self.fixed:
            return
        d = self.speed * dt
        c = math.radians(self.course)
        self.lat += math.degrees(d * math.cos(c) / EARTH_RADIUS)
        self.lon += math.degrees(d * math.sin(c) / (EARTH_RADIUS * math.cos(math.radians(self.lat))))
        self.course = (self.course + self.turn * dt) % 360.0

    def satellites(self):
        """[(talker, prn, elevation, azimuth, snr, used)]; the sky turns slowly."""
        t = time.time() / 600.0
        sats = []
        for talker, table in (('GP', GPS_SATS), ('BD', BD_SATS)):
            for prn, elev, azim in table:
                e = int(max(5, min(88, elev + 10 * math.sin(t + prn))))
                a = int((azim + 20 * t) % 360)
                snr = int(20 + e * 0.3 + (prn % 5))
                sats.append((talker, prn, e, a, snr, self.fixed and e >= 15))
        return sats

    def dops(self):
        used = sum(1 for s in self.satellites() if s[5])
        h = 0.8 + 6.0 / max(used, 1)
        return round(h * 1.6, 2), round(h, 2), round(h * 1.3, 2)   # PDOP, HDOP, VDOP


def ddmm(value, pos, neg, width):
    hemi = pos if value >= 0 else neg
    value = abs(value)
    deg = int(value)
    return '%0*d%07.4f' % (width, deg, (value - deg) * 60.0), hemi


class Receiver:
    def __init__(self, port, lat, lon):
        self.fd = os.open(port, os.O_RDWR | os.O_NOCTTY)
        tty.setraw(self.fd)
        self.lock = threading.Lock()
        self.sim = Sim(lat, lon)
        self.splitter = protocol.Splitter(self.on_packet, self.on_line)
        self.handlers = {}      # (class, id) -> fn(payload); returns True when it answered
        self.polls = {}         # (class, id) -> fn(payload) -> reply payload
        self.held = {}          # (class, id) -> payload kept by a set, returned on a poll
        self.commands = {}      # console command word -> fn(args) -> reply text or None
        self.periodic = {}      # (class, id) -> fn() -> payload, sent every rate seconds
        self.rates = {}         # (class, id) -> seconds between two sends (0: off)
        self.text_mode = False  # the last packet came as a $PHD sentence: answer in that form
        self.on('CFG_MSG', self.cfg_msg)
        self.hold('CFG_MSG', b'')

    # What modules use

    def on(self, name, fn):
        self.handlers[ID[name]] = fn

    def poll(self, name, fn):
        self.polls[ID[name]] = fn

    def hold(self, name, payload):
        self.held[ID[name]] = bytes(payload)

    def command(self, word, fn):
        self.commands[word] = fn

    def every(self, name, fn, rate=1):
        self.periodic[ID[name]] = fn
        self.rates[ID[name]] = rate

    def write(self, data):
        if isinstance(data, str):
            data = data.encode('ascii')
        with self.lock:
            os.write(self.fd, data)

    def send(self, name_or_key, payload=b''):
        packet = build(name_or_key, payload)
        self.write(protocol.to_text(packet) if self.text_mode else packet)

    def ack(self, cls, mid, ok=True):
        self.send('ACK_ACK' if ok else 'ACK_NAK', bytes([cls, mid]))

    # Input

    def on_packet(self, cls, mid, payload):
        key = (cls, mid)
        name = NAME.get(key, '?')
        log('packet %s %s' % (name, payload[:64].hex() + ('...' if len(payload) > 64 else '')))
        if key in self.handlers and self.handlers[key](payload):
            return
        if key in self.polls and (not payload or key not in self.held):
            self.send(key, self.polls[key](payload))
        elif key in self.held:
            if payload:
                self.held[key] = bytes(payload)
                self.ack(cls, mid)
            else:
                self.send(key, self.held[key])
        else:
            self.ack(cls, mid, False)

    def on_line(self, text):
        if text.startswith('$PHD'):
            packet = protocol.from_text(text)
            if packet:
                self.text_mode = True
                try:
                    self.on_packet(packet[2], packet[3], packet[6:-2])
                finally:
                    self.text_mode = False
            return
        log('command %r' % text)
        for part in text.split(';'):
            words = part.split()
            if not words:
                continue
            fn = self.commands.get(words[0])
            reply = fn(words[1:]) if fn else 'unknown command: %s' % words[0]
            if reply:
                self.write(reply.rstrip('\r\n') + '\r\n')

    def cfg_msg(self, payload):
        """CFG_MSG: [class, id, rate] sets how often a periodic message is sent; [class, id]
        polls it."""
        if len(payload) >= 2 and (payload[0], payload[1]) in self.periodic:
            key = (payload[0], payload[1])
            if len(payload) >= 3:
                self.rates[key] = payload[2]
                self.ack(*ID['CFG_MSG'])
            else:
                self.send('CFG_MSG', bytes([payload[0], payload[1], self.rates[key]]))
            return True
        return False

    # Output

    def nmea(self):
        s = self.sim
        now = s.utc()
        hms = now.strftime('%H%M%S.') + '%02d' % (now.microsecond // 10000)
        lat, ns = ddmm(s.lat, 'N', 'S', 2)
        lon, ew = ddmm(s.lon, 'E', 'W', 3)
        sats = s.satellites()
        used = [x for x in sats if x[5]]
        pdop, hdop, vdop = s.dops()
        q = 1 if s.fixed else 0
        knots = s.speed * 3600 / 1852.0 if s.fixed else 0.0
        kmh = s.speed * 3.6 if s.fixed else 0.0
        out = [
            'GPGGA,%s,%s,%s,%s,%s,%d,%02d,%.1f,%.1f,M,%.1f,M,,' % (hms, lat, ns, lon, ew, q, len(used), hdop, s.height, s.geoid),
            'GPGLL,%s,%s,%s,%s,%s,%s,A' % (lat, ns, lon, ew, hms, 'A' if q else 'V'),
        ]
        for talker in ('GP', 'BD'):
            ids = [str(x[1]) for x in used if x[0] == talker][:12]
            out.append('%sGSA,A,%d,%s,%.1f,%.1f,%.1f' % (talker, 3 if q else 1, ','.join(ids + [''] * (12 - len(ids))), pdop, hdop, vdop))
        for talker in ('GP', 'BD'):
            mine = [x for x in sats if x[0] == talker]
            parts = (len(mine) + 3) // 4
            for p in range(parts):
                chunk = mine[p * 4:p * 4 + 4]
                fields = ''.join(',%02d,%02d,%03d,%02d' % (x[1], x[2], x[3], x[4]) for x in chunk)
                out.append('%sGSV,%d,%d,%02d%s' % (talker, parts, p + 1, len(mine), fields))
        out += [
            'GPRMC,%s,%s,%s,%s,%s,%s,%.2f,%.1f,%s,,,A' % (hms, 'A' if q else 'V', lat, ns, lon, ew, knots, s.course, now.strftime('%d%m%y')),
            'GPVTG,%.1f,T,,M,%.2f,N,%.2f,K,A' % (s.course, knots, kmh),
            'GPZDA,%s,%02d,%02d,%04d,00,00' % (hms, now.day, now.month, now.year),
            'GNGNS,%s,%s,%s,%s,%s,%s,%02d,%.1f,%.1f,%.1f,,' % (hms, lat, ns, lon, ew, 'AA' if q else 'NN', len(used), hdop, s.height, s.geoid),
        ]
        return ''.join(sentence(x) for x in out)

    def tick(self, n):
        self.sim.step(1.0)
        if not self.sim.output_on or time.time() < self.sim.sleep_until or self.splitter.raw:
            return
        self.write(self.nmea())
        for key, fn in self.periodic.items():
            rate = self.rates.get(key, 0)
            if rate and n % rate == 0:
                self.write(build(key, fn()))

    def run(self):
        n = 0
        next_tick = time.time()
        while True:
            wait = max(0.0, next_tick - time.time())
            r, _, _ = select.select([self.fd], [], [], wait)
            if r:
                try:
                    data = os.read(self.fd, 4096)
                except OSError:
                    data = b''
                if data:
                    self.splitter.feed(data)
                else:
                    time.sleep(0.05)
            if time.time() >= next_tick:
                next_tick += 1.0
                n += 1
                self.tick(n)


def nav_auto(rx):
    """NAV_AUTO payload from the simulated state, in the layout the program reads."""
    s = rx.sim
    now = s.utc()
    pdop, hdop, vdop = s.dops()
    sats = s.satellites()
    valid = 2 if s.fixed else 0
    return struct.pack('<BHBBBBBiiiHhHHHBB', valid, now.year, now.month, now.day, now.hour, now.minute, now.second,
                       int(s.lon * 1e7), int(s.lat * 1e7), int((s.height + s.geoid) * 1000),
                       int(s.speed * 100) if s.fixed else 0, int(round(s.course * 100)) if s.course <= 180 else int(round((s.course - 360) * 100)),
                       int(pdop * 100), int(hdop * 100), int(vdop * 100),
                       sum(1 for x in sats if x[5]), len(sats))


def nav_svinfo(rx):
    """NAV_SVINFO: time of week, channel count, 24-byte channel records (BeiDou ids as 200 + PRN)."""
    sats = rx.sim.satellites()
    now = rx.sim.utc()
    tow = ((now.weekday() + 1) % 7 * 86400 + now.hour * 3600 + now.minute * 60 + now.second) * 1000
    out = struct.pack('<ii', tow, len(sats))
    for chn, (talker, prn, elev, azim, snr, used) in enumerate(sats):
        svid = prn if talker == 'GP' else 200 + prn
        flags = 0x08 if used else 0
        out += struct.pack('<BBBBBbhi12x', chn, svid, flags, 7, snr, elev, azim, 0)
    return out


def log(text):
    sys.stderr.write(time.strftime('%H:%M:%S ') + text + '\n')
    sys.stderr.flush()


def main():
    ap = argparse.ArgumentParser(description='GNSS receiver stand-in on a pseudo-terminal')
    ap.add_argument('port', help="the stand-in's end of the pseudo-terminal pair")
    ap.add_argument('--lat', type=float, default=39.9042)
    ap.add_argument('--lon', type=float, default=116.4074)
    args = ap.parse_args()
    rx = Receiver(args.port, args.lat, args.lon)
    rx.every('NAV_AUTO', lambda: nav_auto(rx), 0)
    rx.every('NAV_SVINFO', lambda: nav_svinfo(rx), 0)
    here = os.path.dirname(os.path.abspath(__file__))
    for path in sorted(glob.glob(os.path.join(here, 'mod_*.py'))):
        importlib.import_module(os.path.basename(path)[:-3]).register(rx)
    log('receiver on %s' % args.port)
    rx.run()


if __name__ == '__main__':
    main()
