#!/usr/bin/env python3
"""Stand-in for LED Analysers (not the real devices, not their firmware).

Serves every device of a config file on pseudo-terminals: each device gets a pty,
its port link (e.g. /dev/ttyUSB0) is a symlink to the pty slave, and the commands
that test_software sends (see src/test_software/clsComm.cs, Global.cs,
frmDeviceSettings.cs, frmDarkCal.cs) are answered from the config. Exposure,
averaging and the selected bus device are kept while it runs.

Usage: analyser.py CONFIG        (stop it with SIGTERM or SIGINT; links are removed)

Config format (plain text; '#' starts a comment; blank lines ignored; keywords
are case-insensitive, values are not):

  device /dev/ttyUSB0          starts a device; the argument is its port link
  hw Altelix 20-F              GETHW reply (rest of the line)
  serial A20F01                GETSERIAL reply (4-6 upper-case letters/digits)
  fibres 20                    GETNFIB reply; read commands accept fibres 01..N
  eot yes|no                   replies end "\r\n\x04" (yes) or "\r\n" (no); default no
  exposure 5                   GETFACTOR value, 1-15 (hub: ignored); default 1
  average 4|none               GETAVERAGE value 1-20, or none = GETAVERAGE/SETAVERAGES
                               answer an error; default none
  head LU0001|none             GETHEADSERIAL reply; its first two letters SP/LU/CD/IL
                               choose the head command answered; default none
  silent yes|no                yes = the port exists but nothing is ever answered
  satellite PORT EXPOSURE HEAD|none
                               hub only: one line per satellite, in order
  read FIBRE QUANTITY VALUE... per-fibre read values; FIBRE is 01..N or * (the
                               default for fibres not listed); QUANTITY and the
                               number of values (dot decimals):
                                 RGBI 4 (R G B I)    HSI 3 (H S I)    INTENSITY 1
                                 XY 2 (x y)          XYZ 3 (X Y Z)    UPVP 2 (u v)
                                 CCT 2 (CCT duv)     WAVELENGTH 1     PEAKWAVELENGTH 1
                                 ABSINT 1            HEAD NUMBER UNIT  (e.g. 250.0 cd/m2)
  bus SERIAL                   starts a bus device of the current device; until the
                               next 'bus' or 'device' line, hw/fibres/exposure/
                               average/head/read lines belong to it (it uses the
                               EOT setting of its device)

Protocol: a command ends with CR LF (LF alone is accepted). A reply is one or
more lines each ending "\r\n", plus one "\x04" at the end for EOT devices.
A bad command, argument or empty line gets "ERROR: <text>".
"""
import os
import re
import select
import signal
import sys
import termios
import tty

READS = {'RGBI': 4, 'HSI': 3, 'INTENSITY': 1, 'XY': 2, 'XYZ': 3, 'UPVP': 2,
         'CCT': 2, 'WAVELENGTH': 1, 'PEAKWAVELENGTH': 1, 'ABSINT': 1}
HEADCMDS = {'SP': 'LUMINOUSFLUX', 'LU': 'LUMINANCE', 'CD': 'LUMINOUSINTENSITY',
            'IL': 'ILLUMINANCE'}
SERIAL_RE = re.compile(r'^[A-Z0-9]{4,6}$')
NUM_RE = re.compile(r'^-?\d+(\.\d+)?$')


class Unit:
    """One analyser (a port's own device or one of its bus devices)."""

    def __init__(self, serial):
        self.serial = serial
        self.hw = ''
        self.fibres = 1
        self.exposure = 1
        self.average = None
        self.head = None
        self.reads = {}          # (fibre or '*', QUANTITY) -> list of value strings


class Device(Unit):
    def __init__(self, link):
        Unit.__init__(self, '')
        self.link = link
        self.eot = False
        self.silent = False
        self.satellites = []     # [port, exposure, head or None]
        self.bus = []            # Units
        self.selected = None     # bus Unit chosen by BUSGET
        self.master = self.slave = None
        self.buf = b''


def fail(lineno, text):
    sys.exit('analyser.py: config line %d: %s' % (lineno, text))


def yes(v, lineno):
    if v.lower() not in ('yes', 'no'):
        fail(lineno, 'expected yes or no, got %r' % v)
    return v.lower() == 'yes'


def intin(v, lo, hi, lineno):
    if not v.isdigit() or not lo <= int(v) <= hi:
        fail(lineno, 'expected a number %d-%d, got %r' % (lo, hi, v))
    return int(v)


def load(path):
    devices, dev, unit = [], None, None
    for n, raw in enumerate(open(path, encoding='ascii'), 1):
        line = raw.split('#', 1)[0].strip()
        if not line:
            continue
        key, _, rest = line.partition(' ')
        key, rest, args = key.lower(), rest.strip(), rest.split()
        if key == 'device':
            if not re.match(r'^/dev/ttyUSB\d+$', rest):
                fail(n, 'the port link must be /dev/ttyUSB<n>')
            dev = unit = Device(rest)
            devices.append(dev)
            continue
        if dev is None:
            fail(n, "'%s' before any 'device' line" % key)
        if key == 'bus':
            if not SERIAL_RE.match(rest):
                fail(n, 'bad serial %r' % rest)
            unit = Unit(rest)
            dev.bus.append(unit)
        elif key == 'hw':
            unit.hw = rest
        elif key == 'serial' and unit is dev:
            if not SERIAL_RE.match(rest):
                fail(n, 'bad serial %r' % rest)
            dev.serial = rest
        elif key == 'fibres':
            unit.fibres = intin(rest, 1, 99, n)
        elif key == 'exposure':
            unit.exposure = intin(rest, 1, 15, n)
        elif key == 'average':
            unit.average = None if rest.lower() == 'none' else intin(rest, 1, 20, n)
        elif key == 'head':
            unit.head = None if rest.lower() == 'none' else rest
        elif key == 'eot' and unit is dev:
            dev.eot = yes(rest, n)
        elif key == 'silent' and unit is dev:
            dev.silent = yes(rest, n)
        elif key == 'satellite' and unit is dev:
            if len(args) != 3:
                fail(n, 'satellite PORT EXPOSURE HEAD|none')
            dev.satellites.append([intin(args[0], 1, 99, n), intin(args[1], 1, 15, n),
                                   None if args[2].lower() == 'none' else args[2]])
        elif key == 'read':
            if len(args) < 3:
                fail(n, 'read FIBRE QUANTITY VALUE...')
            fib, q, vals = args[0], args[1].upper(), args[2:]
            if fib != '*' and not fib.isdigit():
                fail(n, 'FIBRE must be a number or *')
            if q == 'HEAD':
                if len(vals) != 2 or not NUM_RE.match(vals[0]):
                    fail(n, 'HEAD takes a number and a unit')
            elif q not in READS:
                fail(n, 'unknown quantity %r' % q)
            elif len(vals) != READS[q] or not all(NUM_RE.match(v) for v in vals):
                fail(n, '%s takes %d numbers (dot decimals)' % (q, READS[q]))
            unit.reads[(fib if fib == '*' else int(fib), q)] = vals
        else:
            fail(n, 'unknown or misplaced keyword %r' % key)
    for d in devices:
        if not d.hw or not d.serial:
            sys.exit('analyser.py: device %s needs hw and serial' % d.link)
    return devices


def reply(dev, lines):
    return (''.join(l + '\r\n' for l in lines) + ('\x04' if dev.eot else '')).encode('ascii')


def answer(dev, cmd):
    """Returns the reply lines for one command line (without its line end)."""
    u = dev.selected or dev
    if cmd == '':
        return ['ERROR: empty command']
    if cmd == 'BUSFREE':
        dev.selected = None
        return ['OK']
    m = re.match(r'^BUSGET(.*)$', cmd)
    if m:
        sel = [b for b in dev.bus if b.serial == m.group(1)]
        if not sel:
            return ['ERROR: no bus device ' + m.group(1)]
        dev.selected = sel[0]
        return ['OK']
    m = re.match(r'^BUSCDE(.*)$', cmd)
    if m:
        if m.group(1) not in [dev.serial] + [b.serial for b in dev.bus]:
            return ['ERROR: no bus device ' + m.group(1)]
        return ['1']
    if re.match(r'^(BUS)?(C\d*(PWM\d*)?|CAPTUREDARK\d*)$', cmd):
        return ['OK']
    if cmd == 'GETHW':
        return [u.hw]
    if cmd == 'GETSERIAL':
        return [u.serial]
    if cmd == 'GETNFIB':
        return [str(u.fibres)]
    if cmd == 'GETHEADSERIAL':
        return [u.head] if u.head else ['ERROR: no head']
    hub = u is dev and bool(dev.satellites)
    if cmd == 'GETFACTOR':
        if hub:
            return ['%02d %s' % (p, '%02d' % e if h else '--') for p, e, h in dev.satellites]
        return [str(u.exposure)]
    if hub and cmd == 'GETPORTDETAILS':
        return ['%02d %s %s' % (p, 'CONNECTED' if h else 'EMPTY', h or '????')
                for p, e, h in dev.satellites]
    if hub and cmd == 'DETECT':
        return ['OK']
    m = re.match(r'^SETFACTOR(\d+)$', cmd)
    if m:
        a = m.group(1)
        if hub:
            if len(a) != 4 or not 1 <= int(a[:2]) <= len(dev.satellites):
                return ['ERROR: bad satellite']
            if not 1 <= int(a[2:]) <= 15:
                return ['ERROR: exposure out of range']
            dev.satellites[int(a[:2]) - 1][1] = int(a[2:])
            return ['OK']
        if len(a) != 2 or not 1 <= int(a) <= 15:
            return ['ERROR: exposure out of range']
        u.exposure = int(a)
        return ['OK']
    if cmd == 'GETAVERAGE' or cmd.startswith('SETAVERAGES'):
        if u.average is None:
            return ['ERROR: averaging not supported']
        if cmd == 'GETAVERAGE':
            return [str(u.average)]
        a = cmd[len('SETAVERAGES'):]
        if len(a) != 2 or not a.isdigit() or not 1 <= int(a) <= 20:
            return ['ERROR: averages out of range']
        u.average = int(a)
        return ['OK']
    m = re.match(r'^GET([A-Z]+?)(\d\d)?$', cmd)
    if m and (m.group(1) in READS or m.group(1) in HEADCMDS.values()):
        q, fib = m.group(1), m.group(2)
        if q in READS and fib is None:
            return ['ERROR: fibre missing']
        fib = int(fib or '01')
        if not 1 <= fib <= u.fibres:
            return ['ERROR: fibre out of range']
        if q not in READS:
            if not u.head:
                return ['ERROR: no head']
            if HEADCMDS.get(u.head[:2]) != q:
                return ['ERROR: head %s does not measure %s' % (u.head, q)]
            q = 'HEAD'
        vals = u.reads.get((fib, q)) or u.reads.get(('*', q))
        if not vals:
            return ['ERROR: no value']
        return [' '.join(vals)]
    return ['ERROR: unknown command']


def serve(devices):
    by_fd = {}
    for d in devices:
        d.master, d.slave = os.openpty()
        tty.setraw(d.slave)
        attrs = termios.tcgetattr(d.slave)
        attrs[3] &= ~termios.ECHO
        termios.tcsetattr(d.slave, termios.TCSANOW, attrs)
        by_fd[d.master] = d
        os.set_blocking(d.master, False)
    made = []

    def stop(*_):
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    try:
        for d in devices:
            if os.path.lexists(d.link) and not os.path.islink(d.link):
                sys.exit('analyser.py: %s exists and is not a symlink; not replacing it' % d.link)
            if os.path.lexists(d.link):
                os.unlink(d.link)
            os.symlink(os.ttyname(d.slave), d.link)
            made.append(d)
            sys.stderr.write('analyser.py: %s -> %s  %s %s%s\n' % (
                d.link, os.ttyname(d.slave), d.hw, d.serial, ' (silent)' if d.silent else ''))
        while True:
            ready, _, _ = select.select(list(by_fd), [], [])
            for fd in ready:
                d = by_fd[fd]
                try:
                    data = os.read(fd, 4096)
                except OSError:
                    continue
                if d.silent:
                    continue
                d.buf += data
                while b'\n' in d.buf:
                    line, d.buf = d.buf.split(b'\n', 1)
                    cmd = line.decode('ascii', 'replace').rstrip('\r').strip()
                    try:
                        os.write(fd, reply(d, answer(d, cmd)))
                    except BlockingIOError:
                        pass   # nobody reads this port and its buffer is full
    finally:
        for d in made:
            try:
                if os.readlink(d.link) == os.ttyname(d.slave):
                    os.unlink(d.link)
            except OSError:
                pass


if __name__ == '__main__':
    if len(sys.argv) != 2:
        sys.exit('usage: analyser.py CONFIG')
    serve(load(sys.argv[1]))
