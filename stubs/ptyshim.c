/* Stand-in for the modem lines of a serial port, for use with a pseudo-terminal.
 *
 * Mono's SerialPort sets DTR and RTS when it opens a port and reads the modem lines; a
 * pseudo-terminal has none, so those ioctl calls fail with ENOTTY and the open fails. Preloaded
 * into the program (LD_PRELOAD=stubs/ptyshim.so mono Alteza.exe), this file keeps the DTR and
 * RTS state that the program sets per file descriptor and reports it back, with CTS, DSR and DCD
 * following RTS and DTR as on a null-modem cable, where the real call fails with ENOTTY. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = dlsym(RTLD_NEXT, "ioctl");
	int rc = real_ioctl(fd, request, arg);
	if (rc == 0 || errno != ENOTTY || fd < 0 || fd >= 1024)
		return rc;
	int *bits = arg;
	switch (request) {
	case TIOCMBIS: lines[fd] |= *bits & (TIOCM_DTR | TIOCM_RTS); return 0;
	case TIOCMBIC: lines[fd] &= ~*bits; return 0;
	case TIOCMSET: lines[fd] = *bits & (TIOCM_DTR | TIOCM_RTS); return 0;
	case TIOCMGET:
		*bits = lines[fd];
		if (lines[fd] & TIOCM_RTS) *bits |= TIOCM_CTS;
		if (lines[fd] & TIOCM_DTR) *bits |= TIOCM_DSR | TIOCM_CD;
		return 0;
	}
	return rc;
}
