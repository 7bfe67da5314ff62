/*
 * Stand-in for the Windows CE kernel's coredll.dll and the backlight driver behind it, so that the
 * library runs on Linux under Mono. Only CreateFileW and DeviceIoControl; errors go back through
 * errno, which Mono returns from Marshal.GetLastWin32Error() for SetLastError imports.
 */
#include <errno.h>
#include <stdint.h>
#include <string.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122

#define CTL_CODE(function) ((0x22u << 16) | (2u << 14) | ((function) << 2) | 0u)
#define IOCTL_GET CTL_CODE(2480u)
#define IOCTL_SET CTL_CODE(2481u)
#define IOCTL_CONFIG_GET CTL_CODE(2497u)
#define IOCTL_CONFIG_SET CTL_CODE(2498u)
#define AUTO_BRIGHTNESS_ID 1u

/* The driver's state for the life of the process, from these starting values. */
static uint32_t minimum = 0, maximum = 100, current = 50, auto_brightness = 0;

static void *const driver = (void *)0x1;

void *CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                  uint32_t creation, uint32_t flags, void *template_file)
{
    static const char device[] = "BKL1:";
    size_t i;
    for (i = 0; i < sizeof device; i++)
        if (name[i] != (uint16_t)device[i]) {
            errno = ERROR_FILE_NOT_FOUND;
            return (void *)-1;
        }
    return driver;
}

static int refuse(int error)
{
    errno = error;
    return 0;
}

int DeviceIoControl(void *device, uint32_t code, void *in, uint32_t in_size, void *out,
                    uint32_t out_size, uint32_t *returned, void *overlapped)
{
    uint32_t values[3];
    if (device != driver)
        return refuse(ERROR_INVALID_HANDLE);
    *returned = 0;
    switch (code) {
    case IOCTL_GET:
        if (out == NULL || out_size < sizeof values)
            return refuse(ERROR_INSUFFICIENT_BUFFER);
        values[0] = current;
        values[1] = minimum;
        values[2] = maximum;
        memcpy(out, values, sizeof values);
        *returned = sizeof values;
        return 1;
    case IOCTL_SET:
        if (in == NULL || in_size < 4)
            return refuse(ERROR_INSUFFICIENT_BUFFER);
        memcpy(values, in, 4);
        if (values[0] < minimum || values[0] > maximum)
            return refuse(ERROR_INVALID_PARAMETER);
        current = values[0];
        return 1;
    case IOCTL_CONFIG_GET:
    case IOCTL_CONFIG_SET:
        if (in == NULL || in_size < 8 || (code == IOCTL_CONFIG_GET && (out == NULL || out_size < 8)))
            return refuse(ERROR_INSUFFICIENT_BUFFER);
        memcpy(values, in, 8);
        if (values[0] != AUTO_BRIGHTNESS_ID)
            return refuse(ERROR_INVALID_PARAMETER);
        if (code == IOCTL_CONFIG_SET) {
            auto_brightness = values[1];
            return 1;
        }
        values[1] = auto_brightness;
        memcpy(out, values, 8);
        *returned = 8;
        return 1;
    default:
        return refuse(ERROR_INVALID_PARAMETER);
    }
}
