/* Stand-in for kernel32.dll CreateFile and hid.dll HidD_SetFeature / HidD_GetFeature: opens the
 * device description file named by the path and hands each feature report to the device model
 * it names (see hidstub.h). */
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "hidstub.h"

static const struct hidstub_model *models[] = { &melrolix_model, &zalnoza_model };

#define MAX_HANDLES 64

/* The handle is a real descriptor on the description file, so it never equals a handle that
 * Mono hands out itself. */
static struct { int fd; const struct hidstub_model *model; void *dev; } handles[MAX_HANDLES];

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t')
        s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n'))
        *--e = 0;
    return s;
}

const char *hidstub_get(const struct hidstub_conf *conf, const char *key, const char *def)
{
    for (int i = 0; i < conf->n; i++)
        if (strcmp(conf->key[i], key) == 0)
            return conf->val[i];
    return def;
}

unsigned long hidstub_get_num(const struct hidstub_conf *conf, const char *key, unsigned long def)
{
    const char *v = hidstub_get(conf, key, NULL);
    return v ? strtoul(v, NULL, 0) : def;
}

static int read_conf(FILE *f, struct hidstub_conf *conf)
{
    char line[320];
    conf->n = 0;
    while (fgets(line, sizeof line, f)) {
        char *eq, *k = trim(line);
        if (*k == '#' || *k == ';' || !(eq = strchr(k, '=')) || conf->n == HIDSTUB_MAX_KEYS)
            continue;
        *eq = 0;
        snprintf(conf->key[conf->n], sizeof conf->key[0], "%s", trim(k));
        snprintf(conf->val[conf->n], sizeof conf->val[0], "%s", trim(eq + 1));
        conf->n++;
    }
    return conf->n;
}

static void *open_device(const char *path)
{
    struct hidstub_conf conf;
    FILE *f;
    int fd, slot;

    for (slot = 0; slot < MAX_HANDLES && handles[slot].model; slot++)
        ;
    if (slot == MAX_HANDLES || (fd = open(path, O_RDONLY)) < 0)
        return (void *)(long)-1;
    f = fdopen(dup(fd), "r");
    if (!f || !read_conf(f, &conf)) {
        if (f)
            fclose(f);
        close(fd);
        return (void *)(long)-1;
    }
    fclose(f);
    snprintf(conf.path, sizeof conf.path, "%s", path);
    for (size_t m = 0; m < sizeof models / sizeof models[0]; m++) {
        void *dev;
        if (strcmp(hidstub_get(&conf, "device", ""), models[m]->name) != 0 || !(dev = models[m]->open(&conf)))
            continue;
        /* A model that keeps one device for several opens gets its first handle back. */
        for (int i = 0; i < MAX_HANDLES; i++)
            if (handles[i].model == models[m] && handles[i].dev == dev) {
                close(fd);
                return (void *)(long)handles[i].fd;
            }
        handles[slot].fd = fd;
        handles[slot].model = models[m];
        handles[slot].dev = dev;
        return (void *)(long)fd;
    }
    close(fd);
    return (void *)(long)-1;
}

static int find(void *handle)
{
    for (int i = 0; i < MAX_HANDLES; i++)
        if (handles[i].model && handles[i].fd == (int)(long)handle)
            return i;
    return -1;
}

void *hidstub_find(void *handle, const struct hidstub_model *model)
{
    int i = find(handle);
    return i >= 0 && handles[i].model == model ? handles[i].dev : NULL;
}

/* kernel32.dll: only the path matters; access, sharing and flags are those of a HID open. */
void *CreateFile(const char *path, unsigned access, unsigned share, void *security,
                 unsigned disposition, unsigned flags, void *template_file)
{
    return open_device(path);
}

/* hid.dll: BOOLEAN results; buf[0] is the report ID. */
unsigned char HidD_SetFeature(void *handle, const unsigned char *buf, int len)
{
    int i = find(handle);
    return i >= 0 && buf && len > 0 && handles[i].model->set_feature(handles[i].dev, buf, len);
}

unsigned char HidD_GetFeature(void *handle, unsigned char *buf, int len)
{
    int i = find(handle);
    return i >= 0 && buf && len > 0 && handles[i].model->get_feature(handles[i].dev, buf, len);
}
