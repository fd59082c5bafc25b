/* Stand-in helper for running test_software against stubs/analyser.py (LD_PRELOAD shim).
 *
 * Mono 6.8 opens a serial port and then reads/sets the modem lines (DTR, RTS) with
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC. A pseudo-terminal has no modem lines and the
 * kernel answers ENOTTY, so SerialPort.Open() throws. This shim makes those four
 * ioctls succeed on a pty slave (TIOCMGET reports DSR|CTS|CD plus the DTR/RTS last
 * set; one state for the whole process); every other ioctl, and every other device, goes
 * to the real ioctl. Mono 6.8 calls TIOCMGET and TIOCMSET; TIOCOUTQ (BytesToWrite),
 * FIONREAD (BytesToRead), TCFLSH and TCGETS/TCSETS already work on a pty.
 * Build: gcc -shared -fPIC -O2 -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

static int lines = TIOCM_DTR | TIOCM_RTS;

static int is_pty_slave(int fd)
{
    struct stat st;
    /* Unix98 pty slaves use majors 136-143 */
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) &&
           major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    if ((request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS ||
         request == TIOCMBIC) && is_pty_slave(fd)) {
        int *bits = arg;
        if (!bits)
            return real_ioctl(fd, request, arg);
        switch (request) {
        case TIOCMGET: *bits = lines | TIOCM_DSR | TIOCM_CTS | TIOCM_CD; break;
        case TIOCMSET: lines = *bits & (TIOCM_DTR | TIOCM_RTS); break;
        case TIOCMBIS: lines |= *bits & (TIOCM_DTR | TIOCM_RTS); break;
        case TIOCMBIC: lines &= ~*bits; break;
        }
        return 0;
    }
    return real_ioctl(fd, request, arg);
}
