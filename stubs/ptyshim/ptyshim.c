/* Stand-in helper for running the program under Mono against a pseudo-terminal:
 * an LD_PRELOAD shim that makes the modem-line ioctls Mono's SerialPort.Open() issues
 * (TIOCMGET/TIOCMSET for DTR and RTS, also TIOCMBIS/TIOCMBIC) succeed on a pty, which
 * rejects them (ENOTTY since Linux 5.13, EINVAL before). Other calls pass through untouched.
 * Build: gcc -shared -fPIC -O2 -o ptyshim.so ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/to/ptyshim.so mono XSpeedTool.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modem_lines = TIOCM_DTR | TIOCM_RTS | TIOCM_DSR | TIOCM_CTS | TIOCM_CD;

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real_ioctl(fd, req, arg);
    if (r == -1 && (errno == ENOTTY || errno == EINVAL) && arg &&
        (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        int *bits = (int *)arg;
        if (req == TIOCMGET) *bits = modem_lines;
        else if (req == TIOCMSET) modem_lines = *bits | TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        else if (req == TIOCMBIS) modem_lines |= *bits;
        else modem_lines &= ~*bits | TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return r;
}
