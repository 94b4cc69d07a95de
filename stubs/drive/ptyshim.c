/*
 * A shim for tests, loaded with LD_PRELOAD into the Mono process that opens the stand-in drive's
 * serial line. That line is a pseudo-terminal (a socat pty pair), which has no modem lines: the
 * kernel refuses TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC there, and Mono's SerialPort then fails to
 * open it ("Inappropriate ioctl for device"). On a terminal that refuses them, these calls
 * succeed here with no lines set; every other ioctl goes through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    va_start(args, request);
    void *argument = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, argument);
    int modem_lines = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
    if (result == -1 && errno == ENOTTY && modem_lines && isatty(fd))
    {
        if (request == TIOCMGET)
            *(int *)argument = 0;
        return 0;
    }
    return result;
}
