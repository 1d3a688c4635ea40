/* Stand-in for setupapi.dll's listing of the HID class (and hid.dll HidD_GetHidGuid, user32.dll
 * Register / UnregisterDeviceNotification) on Linux, mapped with Mono's dllmap. The present HID
 * interfaces are the device description files (*.hid, see hidstub.h) in the folder that
 * HIDSTUB_DEVICES names, else in hid-devices/ beside this library; an interface's path is its
 * description file, its location the file's "location=" value. While a window is registered
 * for device notices, a description file that comes into or leaves that folder is posted to it
 * as WM_DEVICECHANGE (stubs/x11post), as a device plugged in or unplugged. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>
#include "../x11post/x11post.h"

#define MAX_INTERFACES 32

struct device_set { int n; char path[MAX_INTERFACES][512]; };
struct interface_data { unsigned size; unsigned char guid[16]; unsigned flags; void *reserved; };
struct info_data { unsigned size; unsigned char guid[16]; unsigned devinst; void *reserved; };

static const unsigned char hid_guid[16] = {   /* {4D1E55B2-F16F-11CF-88CB-001111000030} */
    0xB2, 0x55, 0x1E, 0x4D, 0x6F, 0xF1, 0xCF, 0x11, 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30,
};

void HidD_GetHidGuid(unsigned char *guid)
{
    memcpy(guid, hid_guid, 16);
}

static int by_name(const void *a, const void *b)
{
    return strcmp(a, b);
}

static void device_folder(char *dir, size_t size)
{
    const char *env = getenv("HIDSTUB_DEVICES");
    Dl_info self;

    if (env)
        snprintf(dir, size, "%s", env);
    else if (dladdr((void *)device_folder, &self) && strrchr(self.dli_fname, '/'))
        snprintf(dir, size, "%.*s/hid-devices", (int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname);
    else
        snprintf(dir, size, "hid-devices");
}

static void list_devices(struct device_set *set, const char *dir)
{
    DIR *d = opendir(dir);
    struct dirent *e;

    set->n = 0;
    if (!d)
        return;
    while ((e = readdir(d)) && set->n < MAX_INTERFACES) {
        size_t len = strlen(e->d_name);
        if (len > 4 && strcmp(e->d_name + len - 4, ".hid") == 0)
            snprintf(set->path[set->n++], sizeof set->path[0], "%s/%s", dir, e->d_name);
    }
    closedir(d);
    qsort(set->path, set->n, sizeof set->path[0], by_name);
}

void *SetupDiGetClassDevsW(const unsigned char *guid, const void *enumerator, void *parent, unsigned flags)
{
    struct device_set *set = calloc(1, sizeof *set);
    char dir[400];

    if (set && memcmp(guid, hid_guid, 16) == 0) {
        device_folder(dir, sizeof dir);
        list_devices(set, dir);
    }
    return set;
}

int SetupDiEnumDeviceInterfaces(struct device_set *set, void *info, const unsigned char *guid, unsigned index, struct interface_data *data)
{
    if (!set || index >= (unsigned)set->n)
        return 0;
    memcpy(data->guid, guid, 16);
    data->flags = 1;                          /* SPINT_ACTIVE */
    data->reserved = (void *)(long)index;
    return 1;
}

/* The detail is its size field, then the path in UTF-16 at offset 4. */
int SetupDiGetDeviceInterfaceDetailW(struct device_set *set, struct interface_data *data, unsigned char *detail,
                                     unsigned size, unsigned *required, struct info_data *info)
{
    long index = (long)data->reserved;
    const char *path = set->path[index];
    unsigned need = 4 + 2 * (unsigned)(strlen(path) + 1);

    if (required)
        *required = need;
    if (info) {
        memcpy(info->guid, hid_guid, 16);
        info->devinst = (unsigned)index;
        info->reserved = (void *)index;
    }
    if (!detail || size < need)
        return 0;
    for (size_t i = 0; i <= strlen(path); i++) {
        detail[4 + 2 * i] = (unsigned char)path[i];
        detail[5 + 2 * i] = 0;
    }
    return 1;
}

/* SPDRP_LOCATION_INFORMATION (0x0D) only: the description file's location= value. */
int SetupDiGetDeviceRegistryPropertyW(struct device_set *set, struct info_data *info, unsigned property,
                                      unsigned *type, unsigned char *buffer, unsigned size, unsigned *required)
{
    char line[320], location[256] = "";
    FILE *f = property == 0x0D ? fopen(set->path[(long)info->reserved], "r") : NULL;
    unsigned need;

    if (!f)
        return 0;
    while (fgets(line, sizeof line, f))
        if (strncmp(line, "location=", 9) == 0)
            sscanf(line + 9, "%255[^\r\n]", location);
    fclose(f);
    need = 2 * (unsigned)(strlen(location) + 1);
    if (type)
        *type = 1;                            /* REG_SZ */
    if (required)
        *required = need;
    if (!buffer || size < need)
        return 0;
    for (size_t i = 0; i <= strlen(location); i++) {
        buffer[2 * i] = (unsigned char)location[i];
        buffer[2 * i + 1] = 0;
    }
    return 1;
}

int SetupDiDestroyDeviceInfoList(struct device_set *set)
{
    free(set);
    return 1;
}

#define WM_DEVICECHANGE 0x0219
#define DBT_DEVICEARRIVAL 0x8000
#define DBT_DEVICEREMOVECOMPLETE 0x8004
#define MAX_NOTICES 64

/* DEV_BROADCAST_DEVICEINTERFACE: size, type, reserved, class GUID, then the path in UTF-16. The
 * window reads it after the message has been posted, so the last MAX_NOTICES stay; they lie in
 * the low 2 GB, as the X message carries 32 bits a value. */
struct broadcast { unsigned size, type, reserved; unsigned char guid[16]; unsigned short name[512]; };
static struct broadcast *notices;
static unsigned next_notice;
static pthread_mutex_t notice_lock = PTHREAD_MUTEX_INITIALIZER;

struct registration { void *recipient; char dir[400]; struct device_set seen; volatile int stop; pthread_t watcher; };

/* Posts event for each path of a that b does not hold. */
static void post_notices(struct registration *r, const struct device_set *a, const struct device_set *b, unsigned event)
{
    for (int i = 0; i < a->n; i++) {
        int j = 0;
        struct broadcast *notice;
        size_t k;

        while (j < b->n && strcmp(a->path[i], b->path[j]) != 0)
            j++;
        if (j < b->n)
            continue;
        pthread_mutex_lock(&notice_lock);
        notice = &notices[next_notice++ % MAX_NOTICES];
        pthread_mutex_unlock(&notice_lock);
        for (k = 0; a->path[i][k] && k < 511; k++)
            notice->name[k] = (unsigned char)a->path[i][k];
        notice->name[k] = 0;
        notice->size = 28 + 2 * (unsigned)(k + 1);
        notice->type = 5;                       /* DBT_DEVTYP_DEVICEINTERFACE */
        memcpy(notice->guid, hid_guid, 16);
        x11post(r->recipient, WM_DEVICECHANGE, event, (long)notice);
    }
}

/* Lists the folder again every 100 ms: a file gone is a removal, a new one an arrival. */
static void *watch(void *arg)
{
    struct registration *r = arg;
    struct device_set now;

    while (!r->stop) {
        usleep(100000);
        list_devices(&now, r->dir);
        post_notices(r, &r->seen, &now, DBT_DEVICEREMOVECOMPLETE);
        post_notices(r, &now, &r->seen, DBT_DEVICEARRIVAL);
        r->seen = now;
    }
    return NULL;
}

/* The recipient is told of the description files that come into or leave the folder listed now. */
void *RegisterDeviceNotification(void *recipient, const void *filter, unsigned flags)
{
    struct registration *r = calloc(1, sizeof *r);

    pthread_mutex_lock(&notice_lock);
    if (!notices)
        notices = mmap(NULL, MAX_NOTICES * sizeof *notices, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    pthread_mutex_unlock(&notice_lock);
    if (!r || notices == MAP_FAILED) {
        free(r);
        return NULL;
    }
    r->recipient = recipient;
    device_folder(r->dir, sizeof r->dir);
    list_devices(&r->seen, r->dir);
    if (pthread_create(&r->watcher, NULL, watch, r) != 0) {
        free(r);
        return NULL;
    }
    return r;
}

int UnregisterDeviceNotification(struct registration *r)
{
    if (!r)
        return 0;
    r->stop = 1;
    pthread_join(r->watcher, NULL);
    free(r);
    return 1;
}
