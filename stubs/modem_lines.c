/* Stand-in for a serial port's modem-control lines (DTR, RTS, CTS...), loaded with LD_PRELOAD.
 * The adapter stand-in sits behind a pseudo-terminal, which refuses the modem-control ioctls with
 * ENOTTY, and Mono's SerialPort.Open fails on that. Where the kernel refuses TIOCMGET, TIOCMSET,
 * TIOCMBIS or TIOCMBIC with ENOTTY, this answers success (TIOCMGET reads no line set); every
 * other ioctl passes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
    {
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
        }
        return 0;
    }
    return rc;
}
