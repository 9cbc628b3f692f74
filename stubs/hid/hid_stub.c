/* Stand-in for libudev and the hidraw device nodes of USB HID devices, for machines that have
 * none (no uhid, no uinput). HidSharp.dll.config maps HidSharp's "libudev.so.1" and "libc" to
 * this library; the libc calls it doesn't define fall through to the real libc it links to.
 *
 * The devices are the folders of the plug-in folder named by ATOUCH_HID_DIR: plugging a device is
 * copying its folder there, unplugging is removing it. A folder holds the USB device's attributes
 * (idVendor, idProduct, bcdDevice, manufacturer, product: one value a file) and its report
 * descriptor (report_descriptor: hex bytes, '#' starts a comment). A device's syspath is its
 * folder with a closing '/', its devnode the report_descriptor file, which answers the hidraw
 * ioctls HIDIOCGRDESCSIZE and HIDIOCGRDESC. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/eventfd.h>
#include <sys/ioctl.h>
#include <unistd.h>
#include <linux/hidraw.h>

struct udev { int refs; };
struct udev_list_entry { char *name; struct udev_list_entry *next; };
struct udev_enumerate { int hidraw; struct udev_list_entry *first; };
struct udev_monitor { int fd; };
struct udev_device
{
    char syspath[PATH_MAX];
    char devnode[PATH_MAX];
    char value[256];
    struct udev_device *usb;
};

static struct udev context;

struct udev *udev_new(void) { context.refs++; return &context; }
struct udev *udev_ref(struct udev *udev) { udev->refs++; return udev; }
struct udev *udev_unref(struct udev *udev) { udev->refs--; return NULL; }

/* The monitor never reports an event: plugging shows at the next enumeration. */
struct udev_monitor *udev_monitor_new_from_netlink(struct udev *udev, const char *name)
{
    struct udev_monitor *monitor = calloc(1, sizeof *monitor);
    monitor->fd = eventfd(0, EFD_CLOEXEC);
    return monitor;
}
int udev_monitor_filter_add_match_subsystem_devtype(struct udev_monitor *m, const char *s, const char *d) { return 0; }
int udev_monitor_enable_receiving(struct udev_monitor *monitor) { return 0; }
int udev_monitor_get_fd(struct udev_monitor *monitor) { return monitor->fd; }
struct udev_device *udev_monitor_receive_device(struct udev_monitor *monitor) { return NULL; }
struct udev_monitor *udev_monitor_unref(struct udev_monitor *monitor)
{
    close(monitor->fd);
    free(monitor);
    return NULL;
}

struct udev_enumerate *udev_enumerate_new(struct udev *udev) { return calloc(1, sizeof(struct udev_enumerate)); }
int udev_enumerate_add_match_subsystem(struct udev_enumerate *e, const char *subsystem)
{
    e->hidraw = strcmp(subsystem, "hidraw") == 0;
    return 0;
}
int udev_enumerate_scan_devices(struct udev_enumerate *e)
{
    const char *dir = getenv("ATOUCH_HID_DIR");
    struct dirent **names;
    int count = e->hidraw && dir ? scandir(dir, &names, NULL, alphasort) : -1;
    for (int i = count - 1; i >= 0; i--)
    {
        if (names[i]->d_type == DT_DIR && names[i]->d_name[0] != '.')
        {
            struct udev_list_entry *entry = malloc(sizeof *entry);
            asprintf(&entry->name, "%s/%s/", dir, names[i]->d_name);
            entry->next = e->first;
            e->first = entry;
        }
        free(names[i]);
    }
    if (count >= 0)
    {
        free(names);
    }
    return 0;
}
struct udev_list_entry *udev_enumerate_get_list_entry(struct udev_enumerate *e) { return e->first; }
struct udev_list_entry *udev_list_entry_get_next(struct udev_list_entry *entry) { return entry->next; }
const char *udev_list_entry_get_name(struct udev_list_entry *entry) { return entry->name; }
struct udev_enumerate *udev_enumerate_unref(struct udev_enumerate *e)
{
    while (e->first)
    {
        struct udev_list_entry *next = e->first->next;
        free(e->first->name);
        free(e->first);
        e->first = next;
    }
    free(e);
    return NULL;
}

struct udev_device *udev_device_new_from_syspath(struct udev *udev, const char *syspath)
{
    struct udev_device *dev = calloc(1, sizeof *dev);
    snprintf(dev->syspath, sizeof dev->syspath, "%s", syspath);
    snprintf(dev->devnode, sizeof dev->devnode, "%sreport_descriptor", syspath);
    if (access(dev->devnode, R_OK) != 0)
    {
        free(dev);
        return NULL;
    }
    return dev;
}
const char *udev_device_get_syspath(struct udev_device *dev) { return dev->syspath; }
const char *udev_device_get_devnode(struct udev_device *dev) { return dev->devnode; }
int udev_device_get_is_initialized(struct udev_device *dev) { return 1; }
struct udev_device *udev_device_get_parent(struct udev_device *dev) { return NULL; }

/* The USB device is the same folder, owned by the hidraw device it was asked for. */
struct udev_device *udev_device_get_parent_with_subsystem_devtype(struct udev_device *dev, const char *subsystem, const char *devtype)
{
    if (strcmp(subsystem, "usb") != 0)
    {
        return NULL;
    }
    if (!dev->usb)
    {
        dev->usb = calloc(1, sizeof *dev->usb);
        memcpy(dev->usb->syspath, dev->syspath, sizeof dev->syspath);
    }
    return dev->usb;
}

const char *udev_device_get_sysattr_value(struct udev_device *dev, const char *sysattr)
{
    char path[PATH_MAX];
    FILE *f;
    snprintf(path, sizeof path, "%s%s", dev->syspath, sysattr);
    if (!(f = fopen(path, "r")))
    {
        return NULL;
    }
    if (!fgets(dev->value, sizeof dev->value, f))
    {
        dev->value[0] = 0;
    }
    fclose(f);
    dev->value[strcspn(dev->value, "\r\n")] = 0;
    return dev->value;
}

struct udev_device *udev_device_unref(struct udev_device *dev)
{
    if (dev)
    {
        free(dev->usb);
        free(dev);
    }
    return NULL;
}

/* Reads the hex bytes of the report descriptor file open as fd. */
static int read_descriptor(int fd, unsigned char *out, int max)
{
    char path[64], text[HID_MAX_DESCRIPTOR_SIZE * 4];
    int n = 0, len;
    unsigned int byte;
    char *p;
    snprintf(path, sizeof path, "/proc/self/fd/%d", fd);
    FILE *f = fopen(path, "r");
    if (!f)
    {
        return -1;
    }
    len = fread(text, 1, sizeof text - 1, f);
    fclose(f);
    text[len] = 0;
    for (p = text; *p; )
    {
        int used;
        if (*p == '#')
        {
            p += strcspn(p, "\n");
        }
        else if (sscanf(p, " %2x%n", &byte, &used) == 1)
        {
            if (n < max)
            {
                out[n] = byte;
            }
            n++;
            p += used;
        }
        else
        {
            p++;
        }
    }
    return n;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    unsigned int command = (unsigned int)request;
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
    rc = real_ioctl(fd, command, arg);
    if (rc == -1 && errno == ENOTTY && command == HIDIOCGRDESCSIZE)
    {
        *(int *)arg = read_descriptor(fd, NULL, 0);
        return *(int *)arg < 0 ? -1 : 0;
    }
    if (rc == -1 && errno == ENOTTY && command == HIDIOCGRDESC)
    {
        struct hidraw_report_descriptor *desc = arg;
        return read_descriptor(fd, desc->value, desc->size) < 0 ? -1 : 0;
    }
    return rc;
}
