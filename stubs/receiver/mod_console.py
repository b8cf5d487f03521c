"""Stand-in for the board's console and its time/position aiding.

Console lines (commands split at ';'), as the program's board tasks send them:
    task hotx | warmx | coldx   restart the fix (hot, warm or cold); output resumes, sleep ends
    task stop                   stop the output (until the next start or reset)
    task reset                  reset: the fix restarts hot, output resumes, sleep ends
    task sleep                  sleep: no output until the next start or reset
    wfix N                      wait up to N seconds for a fix; answers "wfix: fix after S s"
                                or "wfix: no fix"
    ver                         answers "RF: name MHz", "CPU: MHz", "Acq channels: n",
                                "Trk channels: n", "Build: yyyy-mm-dd HH:MM:SS"
Binary aiding (acknowledged): AID_TIME (year u16, month, day, hour, minute, second u8, ms u16,
accuracy u32 us), AID_POS (lat, lon i32 deg*1e7, height i32 mm, accuracy u32 cm), AID_POSTIME
(time part, then position part). They set the simulated time and position (height above the
ellipsoid, as NAV_AUTO's).
"""
import datetime
import os
import struct
import threading
import time

from protocol import ID

RF_NAME = 'MAX2769'
RF_MHZ = 16.368
CPU_MHZ = 100
ACQ_CHANNELS = 16
TRK_CHANNELS = 32
TIME = struct.Struct('<HBBBBBHI')
POS = struct.Struct('<iiiI')


def register(rx):
    sim = rx.sim
    build = datetime.datetime.fromtimestamp(os.path.getmtime(__file__))

    def task(args):
        what = args[0] if args else ''
        modes = {'hotx': 'hot', 'warmx': 'warm', 'coldx': 'cold', 'reset': 'hot'}
        if what in modes:
            sim.restart(modes[what])
            sim.output_on = True
            sim.sleep_until = 0.0
        elif what == 'stop':
            sim.output_on = False
        elif what == 'sleep':
            sim.sleep_until = float('inf')
        else:
            return 'task: unknown %s' % what
        return None

    def wfix(args):
        limit = float(args[0]) if args else 0.0
        began = time.time()

        def wait():
            while not sim.fixed and time.time() - began < limit:
                time.sleep(0.1)
            rx.write('wfix: fix after %.1f s\r\n' % (time.time() - began) if sim.fixed else 'wfix: no fix\r\n')
        threading.Thread(target=wait, daemon=True).start()
        return None

    def ver(args):
        return '\r\n'.join([
            'RF: %s %.3f MHz' % (RF_NAME, RF_MHZ),
            'CPU: %d MHz' % CPU_MHZ,
            'Acq channels: %d' % ACQ_CHANNELS,
            'Trk channels: %d' % TRK_CHANNELS,
            'Build: %s' % build.strftime('%Y-%m-%d %H:%M:%S')])

    def set_time(payload):
        y, mo, d, h, mi, s, ms, _acc = TIME.unpack_from(payload)
        sim.set_time(datetime.datetime(y, mo, d, h, mi, s, ms * 1000))

    def set_pos(payload, at=0):
        lat, lon, height, _acc = POS.unpack_from(payload, at)
        # The height is above the ellipsoid (as NAV_AUTO's); the simulation keeps it above sea level.
        sim.lat, sim.lon, sim.height = lat / 1e7, lon / 1e7, height / 1000.0 - sim.geoid

    def aid(name, size, fn):
        def handler(payload):
            ok = len(payload) == size
            if ok:
                fn(payload)
            rx.ack(*ID[name], ok=ok)
            return True
        rx.on(name, handler)

    rx.command('task', task)
    rx.command('wfix', wfix)
    rx.command('ver', ver)
    aid('AID_TIME', TIME.size, set_time)
    aid('AID_POS', POS.size, set_pos)
    aid('AID_POSTIME', TIME.size + POS.size, lambda p: (set_time(p), set_pos(p, TIME.size)))
