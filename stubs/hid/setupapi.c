/* Stand-in for setupapi.dll's listing of the HID class (and hid.dll HidD_GetHidGuid, user32.dll
 * Register / UnregisterDeviceNotification) on Linux, mapped with Mono's dllmap. The present HID
 * interfaces are the device description files (*.hid, see hidstub.h) in the folder that
 * HIDSTUB_DEVICES names, else in hid-devices/ beside this library; an interface's path is its
 * description file, its location the file's "location=" value. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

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

void *SetupDiGetClassDevsW(const unsigned char *guid, const void *enumerator, void *parent, unsigned flags)
{
    struct device_set *set = calloc(1, sizeof *set);
    char dir[400];
    const char *env = getenv("HIDSTUB_DEVICES");
    Dl_info self;
    DIR *d;
    struct dirent *e;

    if (env)
        snprintf(dir, sizeof dir, "%s", env);
    else if (dladdr((void *)SetupDiGetClassDevsW, &self) && strrchr(self.dli_fname, '/'))
        snprintf(dir, sizeof dir, "%.*s/hid-devices", (int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname);
    else
        snprintf(dir, sizeof dir, "hid-devices");
    if (!set || memcmp(guid, hid_guid, 16) != 0 || !(d = opendir(dir)))
        return set;
    while ((e = readdir(d)) && set->n < MAX_INTERFACES) {
        size_t len = strlen(e->d_name);
        if (len > 4 && strcmp(e->d_name + len - 4, ".hid") == 0)
            snprintf(set->path[set->n++], sizeof set->path[0], "%s/%s", dir, e->d_name);
    }
    closedir(d);
    qsort(set->path, set->n, sizeof set->path[0], by_name);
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

/* The simulated devices neither come nor go, so a registration only has to be remembered. */
void *RegisterDeviceNotification(void *recipient, const void *filter, unsigned flags)
{
    void **registration = malloc(sizeof *registration);
    if (registration)
        *registration = recipient;
    return registration;
}

int UnregisterDeviceNotification(void *registration)
{
    free(registration);
    return registration != NULL;
}
