"""Stand-in for the board's GPS ephemeris store (AID_PEPH_GPS).

It holds one ephemeris per simulated GPS satellite (made when it starts, with the time of
ephemeris at the last two-hour mark of the simulated GPS week). A poll with no payload is answered
with one AID_PEPH_GPS per satellite 1..32 (just [0, svid] for one it holds none for); a poll with
a satellite id with that satellite's only; a set (a whole 64-byte ephemeris) replaces the one held
and is acknowledged.

Payload (as the program's AID_PEPH_GPS panel reads it, little-endian): 0 unused, 1 svid,
2 sqrtA u32 2^-19, 6 e u32 2^-33, 10 M0 i32 2^-31 sc, 14 dn i16 2^-43 sc/s, 16 toe u16 2^4 s,
18 i0 i32 2^-31 sc, 22 IDOT i16 2^-43 sc/s, 24 OMEGA0 i32 2^-31 sc, 28 OMEGADOT i32 2^-43 sc/s,
32 omega i32 2^-31 sc, 36 cuc, 38 cus i16 2^-29 rad, 40 crs, 42 crc i16 2^-5 m, 44 cic, 46 cis
i16 2^-29 rad, 48 toc u16 2^4 s, 50 af0 i32 2^-31 s, 54 af1 i16 2^-43 s/s, 56 af2 i8 2^-55 s/s2,
57 TGD i8 2^-31 s, 58 week i16 (GPS week - 1024, or - 2048 below week 500), 60 IODC u16,
62 IODE u8, 63 URA index u8.
"""
import datetime
import math
import struct

from protocol import ID
from receiver import GPS_SATS

LAYOUT = struct.Struct('<BBIIihHihiiihhhhhhHihbbhHBB')
GPS_EPOCH = datetime.datetime(1980, 1, 6)


def ephemeris(prn, utc):
    """The payload of one satellite's ephemeris, from its PRN and the time (plausible orbits)."""
    gps = utc + datetime.timedelta(seconds=18) - GPS_EPOCH
    week, tow = gps.days // 7, (gps.days % 7) * 86400 + gps.seconds
    toe = tow // 7200 * 7200
    iodc = (toe // 7200 + prn) % 1024

    def sc(x):       # a semicircle value, wrapped to [-1, 1)
        return (x + 1) % 2 - 1

    return LAYOUT.pack(
        0, prn,
        round((5153.6 + prn * 0.0137) * 2 ** 19), round((0.002 + prn * 0.00037) * 2 ** 33),
        round(sc(prn * 0.377) * 2 ** 31), round(4.4e-9 / math.pi * 2 ** 43), toe // 16,
        round((0.306 + prn * 0.0007) * 2 ** 31), round(-1.1e-10 / math.pi * 2 ** 43),
        round(sc(prn * 0.613) * 2 ** 31), round(-8.1e-9 / math.pi * 2 ** 43),
        round(sc(prn * 0.291) * 2 ** 31),
        round(-1.6e-6 * 2 ** 29), round(8.3e-6 * 2 ** 29), round(-40.5 * 2 ** 5), round(231.25 * 2 ** 5),
        round(1.2e-7 * 2 ** 29), round(-3.9e-8 * 2 ** 29), toe // 16,
        round((prn - 16) * 1.7e-5 * 2 ** 31), round(prn * 1e-12 * 2 ** 43), 0, round(-4.7e-9 * 2 ** 31),
        week - (1024 if week >= 500 else 2048), iodc, iodc & 0xFF, prn % 3)


def register(rx):
    now = rx.sim.utc()
    held = {prn: ephemeris(prn, now) for prn, _elev, _azim in GPS_SATS}

    def reply(svid):
        rx.send('AID_PEPH_GPS', held.get(svid, bytes([0, svid])))

    def peph(payload):
        if not payload:
            for svid in range(1, 33):
                reply(svid)
        elif len(payload) == 1:
            reply(payload[0])
        elif len(payload) >= LAYOUT.size and 1 <= payload[1] <= 32:
            held[payload[1]] = bytes(payload[:LAYOUT.size])
            rx.ack(*ID['AID_PEPH_GPS'])
        else:
            rx.ack(*ID['AID_PEPH_GPS'], ok=False)
        return True

    rx.on('AID_PEPH_GPS', peph)
