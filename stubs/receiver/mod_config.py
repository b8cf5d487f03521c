"""Stand-in for the receiver's configuration, navigation, monitor and aiding messages (the CFG,
NAV, MON and AID panels of the Messages window).

CFG messages with a poll are held: a set is kept and acknowledged, a poll answers what is kept.
The send-only CFG messages are acknowledged and act on the simulation (restarts, output stop and
start, sleep, save/load/clear of the held configuration). NAV and MON polls are answered from the
simulated state. BeiDou ephemerides (AID_PEPH_BD) are kept per satellite: a poll with an SV id
answers that one, an empty poll every one kept (the GPS ones are mod_ephemeris.py's).
"""
import datetime
import math
import struct
import time

from protocol import ID

GPS_EPOCH = datetime.datetime(1980, 1, 6)
LEAP_SECONDS = 18
WGS84_A = 6378137.0
WGS84_E2 = 6.69437999014e-3
CLOCK_DRIFT = 120          # ns/s of the simulated receiver clock

CFG_DEFAULTS = {
    'CFG_PRT': struct.pack('<B3xI', 0, 115200),
    'CFG_PWRCTL': struct.pack('<BBBxIIII', 1, 1, 4, 1000, 60000, 300000, 5000),
    'CFG_PPS': struct.pack('<IiIBB', 1000000, 0, 100000, 1, 0),
    'CFG_DOP': struct.pack('<HH', 2500, 2500),
    'CFG_ELEV': struct.pack('<ff', math.radians(5), math.radians(10)),
    'CFG_NAVSAT': struct.pack('<I', 0x05),             # GPS and BeiDou, what the simulation has
    'CFG_HEIGHT': struct.pack('<dd', 18000.0, -500.0),
    'CFG_NMEAVER': bytes([2]),
    'CFG_SBAS': bytes(b for prn in (120, 124, 126, 136, 127, 128, 129, 137, 140, 125, 135, 138, 133) for b in (prn, 0)),
    'CFG_SPDHOLD': struct.pack('<H', 50),
}
# CFG_CFG's groups (bit order of its mask) and the held messages each one covers.
CFG_GROUPS = [['CFG_PRT'], ['CFG_MSG'], ['CFG_PWRCTL', 'CFG_PPS', 'CFG_DOP', 'CFG_ELEV', 'CFG_NAVSAT',
              'CFG_HEIGHT', 'CFG_NMEAVER', 'CFG_SBAS', 'CFG_SPDHOLD'], [], ['MON_INFO'], []]
RESTARTS = {0: 'cold', 1: 'warm', 2: 'hot', 5: 'hot'}
SW_VERSION, HW_VERSION = 'SW 2.4.1', 'RX-STANDIN 1.0'
BIT_RF = 1 << 3            # the RF test of MON_BIT fails while the receiver is stopped
BIT_TESTS = 0xFF


def gps_time(sim):
    """(week, time of week in seconds as a float) of the simulated clock."""
    t = (sim.utc() + datetime.timedelta(seconds=LEAP_SECONDS) - GPS_EPOCH).total_seconds()
    return int(t // 604800), t % 604800


def tow_ms(sim):
    return int(gps_time(sim)[1] * 1000)


def ecef(lat, lon, h):
    la, lo = math.radians(lat), math.radians(lon)
    n = WGS84_A / math.sqrt(1 - WGS84_E2 * math.sin(la) ** 2)
    return ((n + h) * math.cos(la) * math.cos(lo), (n + h) * math.cos(la) * math.sin(lo),
            (n * (1 - WGS84_E2) + h) * math.sin(la))


def used_and_seen(sim):
    sats = sim.satellites()
    return sum(1 for s in sats if s[5]), len(sats)


def register(rx):
    sim = rx.sim
    for name, payload in CFG_DEFAULTS.items():
        rx.hold(name, payload)
    info = {'text': 'receiver stand-in'}
    rates = {}                 # CFG_MSG rates of the messages that are not sent periodically
    saved = {}                 # CFG_CFG's saved configuration: message name -> payload

    def cfg_msg(payload):
        if rx.cfg_msg(payload):
            return True
        if len(payload) < 2:
            return False
        key = (payload[0], payload[1])
        if len(payload) >= 3:
            rates[key] = payload[2]
            rx.ack(*ID['CFG_MSG'])
        else:
            rx.send('CFG_MSG', bytes([key[0], key[1], rates.get(key, 0)]))
        return True

    def config(name, source):
        """The held payload (or the rates, for CFG_MSG) of name, taken from source."""
        if name == 'CFG_MSG':
            rates.clear()
            rates.update(source.get(name, {}))
        elif name == 'MON_INFO':
            info['text'] = source.get(name, 'receiver stand-in')
        else:
            rx.held[ID[name]] = source.get(name, CFG_DEFAULTS[name])

    def cfg_cfg(payload):
        """[action (0 save, 1 load, 2 clear), group mask]."""
        if len(payload) < 2 or payload[0] > 2:
            rx.ack(*ID['CFG_CFG'], ok=False)
            return True
        names = [n for bit, group in enumerate(CFG_GROUPS) if payload[1] >> bit & 1 for n in group]
        for name in names:
            if payload[0] == 0:
                saved[name] = dict(rates) if name == 'CFG_MSG' else info['text'] if name == 'MON_INFO' else rx.held[ID[name]]
            else:
                if payload[0] == 2:
                    saved.pop(name, None)
                config(name, saved)
        rx.ack(*ID['CFG_CFG'])
        return True

    def simplerst(payload):
        """[command]: 0 cold, 1 warm, 2 hot start, 3 stop, 4 start, 5 reset, 6 reset tracking."""
        if len(payload) < 1 or payload[0] > 6:
            rx.ack(*ID['CFG_SIMPLERST'], ok=False)
            return True
        rx.ack(*ID['CFG_SIMPLERST'])
        cmd = payload[0]
        if cmd in RESTARTS:
            sim.restart(RESTARTS[cmd])
        if cmd in (4, 5):
            sim.output_on = True
        elif cmd == 3:
            sim.output_on = False
        return True

    def sleep(payload):
        """[mode, 3 reserved, seconds u32]: no output for that time."""
        if len(payload) < 8:
            rx.ack(*ID['CFG_SLEEP'], ok=False)
            return True
        rx.ack(*ID['CFG_SLEEP'])
        sim.sleep_until = time.time() + struct.unpack_from('<I', payload, 4)[0]
        return True

    def acknowledge(name):
        def answer(payload):
            rx.ack(*ID[name])
            return True
        return answer

    def mon_info(payload):
        if payload:
            info['text'] = payload.decode('ascii', 'replace')
            rx.ack(*ID['MON_INFO'])
        else:
            used, seen = used_and_seen(sim)
            rx.send('MON_INFO', ('%s; up %d s; %s; %d of %d satellites used' % (
                info['text'], time.time() - sim.started, '3D fix' if sim.fixed else 'no fix', used, seen)).encode('ascii'))
        return True

    def mon_bit(payload):
        mask = struct.unpack_from('<I', payload)[0] if len(payload) >= 4 else BIT_TESTS
        passed = BIT_TESTS if sim.output_on else BIT_TESTS & ~BIT_RF
        return struct.pack('<I', mask & passed)

    def mon_trkchan(payload):
        """[prn, min C/N0, wait u16] -> [1 when the channel tracks prn at that C/N0, else 0]."""
        if len(payload) < 2:
            return bytes([0])
        prn, cn0 = payload[0], payload[1]
        talker, number = ('BD', prn - 200) if prn > 200 else ('GP', prn)
        ok = sim.output_on and any(s[0] == talker and s[1] == number and s[4] >= cn0 for s in sim.satellites())
        return bytes([1 if ok else 0])

    def nav_posecef(payload):
        x, y, z = ecef(sim.lat, sim.lon, sim.height + sim.geoid)
        return struct.pack('<IiiiI', tow_ms(sim), round(x * 100), round(y * 100), round(z * 100), 350 if sim.fixed else 100000)

    def nav_posllh(payload):
        return struct.pack('<IiiiiII', tow_ms(sim), round(sim.lon * 1e7), round(sim.lat * 1e7),
                           round((sim.height + sim.geoid) * 1000), round(sim.height * 1000),
                           2500 if sim.fixed else 1000000, 4000 if sim.fixed else 1000000)

    def nav_status(payload):
        fixed = sim.fixed
        return struct.pack('<IBBBxII', tow_ms(sim), 3 if fixed else 0, 1 if fixed else 0, 0,
                           sim.fix_delay * 1000 if fixed else 0, int((time.time() - sim.started) * 1000))

    def nav_dop(payload):
        pdop, hdop, vdop = sim.dops()
        tdop = pdop * 0.6
        dops = (math.hypot(pdop, tdop), pdop, tdop, vdop, hdop, hdop / math.sqrt(2), hdop / math.sqrt(2))
        return struct.pack('<I7H', tow_ms(sim), *(round(d * 100) for d in dops))

    def nav_time(payload):
        week, tow = gps_time(sim)
        valid = 0x07 if sim.fixed else 0
        return struct.pack('<BBhIHhI', 0, valid, int(tow % 1 * 1000), int(tow), week, LEAP_SECONDS, 20 if sim.fixed else 0)

    def nav_clock(payload):
        bias = int(CLOCK_DRIFT * (time.time() - sim.started)) % 1000000
        return struct.pack('<IiiII', tow_ms(sim), bias, CLOCK_DRIFT, 25 if sim.fixed else 500000, 300)

    def nav_ahts(payload):
        now = sim.utc()
        ok = 1 if sim.fixed else 0
        course = sim.course if sim.course <= 180 else sim.course - 360
        return struct.pack('<BBBHBBBBBihh', ok, ok, ok, now.year, now.month, now.day, now.hour, now.minute,
                           now.second, round(sim.height), round(course * 100), 0)

    def ephemerides(name, size):
        kept = {}              # SV id -> payload (byte 1 of a set)

        def answer(payload):
            if len(payload) >= size:
                kept[payload[1]] = bytes(payload)
                rx.ack(*ID[name])
            elif payload and payload[0] not in kept:
                rx.ack(*ID[name], ok=False)
            else:
                for svid in sorted(kept) if not payload else [payload[0]]:
                    rx.send(name, kept[svid])
                if not kept:
                    rx.ack(*ID[name], ok=False)
            return True
        return answer

    rx.on('CFG_MSG', cfg_msg)
    rx.on('CFG_CFG', cfg_cfg)
    rx.on('CFG_SIMPLERST', simplerst)
    rx.on('CFG_SLEEP', sleep)
    for name in ('CFG_FWUP', 'CFG_BYPASSCOM', 'CFG_ENG', 'CFG_ENG_FILTER', 'CFG_ENG_RF'):
        rx.on(name, acknowledge(name))
    rx.on('MON_INFO', mon_info)
    rx.poll('MON_VER', lambda p: SW_VERSION.ljust(16).encode('ascii') + HW_VERSION.ljust(16).encode('ascii'))
    rx.poll('MON_BIT', mon_bit)
    rx.poll('MON_TRKCHAN', mon_trkchan)
    rx.poll('NAV_POSECEF', nav_posecef)
    rx.poll('NAV_POSLLH', nav_posllh)
    rx.poll('NAV_STATUS', nav_status)
    rx.poll('NAV_DOP', nav_dop)
    rx.poll('NAV_TIME', nav_time)
    rx.poll('NAV_CLOCK', nav_clock)
    rx.poll('NAV_AHTS', nav_ahts)
    for name in ('NAV_AUTO', 'NAV_SVINFO'):
        rx.poll(name, lambda p, fn=rx.periodic[ID[name]]: fn())
    rx.on('AID_PEPH_BD', ephemerides('AID_PEPH_BD', 91))
