/*
 * Stand-in for a serial port's modem lines, for running the ER430 path on a pseudo-terminal.
 *
 * Mono's SerialPort sets and reads the RTS and DTR lines with the TIOCMBIS, TIOCMBIC, TIOCMGET
 * and TIOCMSET ioctls. A pseudo-terminal has no modem lines and refuses them with ENOTTY, so
 * SerialPort.Open fails on it. Loaded with LD_PRELOAD, this ioctl answers those four requests
 * as a port with no lines would: setting a line succeeds and does nothing, and reading gives
 * no line set. Every other request, and every other error, is the C library's own.
 *
 * Build: gcc -shared -fPIC -o libptyserial.so ptyserial.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY)
    {
        switch (request)
        {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCMBIS:
        case TIOCMBIC:
        case TIOCMSET:
            return 0;
        }
    }
    return result;
}
