/*
 * Stand-in for a serial port driver, as an LD_PRELOAD library. Mono's SerialPort asks the port
 * for its modem lines and serial settings, which a pseudo-terminal refuses with ENOTTY. Where the
 * kernel says ENOTTY this library answers those requests (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC,
 * TIOCGSERIAL, TIOCSSERIAL) from values it keeps, so the program can open a socat pty, set any
 * rate (5 baud included) and read and write it like a real port.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

static int modem_lines = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
static struct serial_struct serial_settings;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result != -1 || errno != ENOTTY)
        return result;

    switch (request)
    {
    case TIOCMGET:
        *(int *)arg = modem_lines;
        return 0;
    case TIOCMSET:
        modem_lines = *(int *)arg;
        return 0;
    case TIOCMBIS:
        modem_lines |= *(int *)arg;
        return 0;
    case TIOCMBIC:
        modem_lines &= ~*(int *)arg;
        return 0;
    case TIOCGSERIAL:
        memcpy(arg, &serial_settings, sizeof serial_settings);
        return 0;
    case TIOCSSERIAL:
        memcpy(&serial_settings, arg, sizeof serial_settings);
        return 0;
    }
    return result;
}
