/* Stand-in for kernel32.dll CreateFile and hid.dll HidD_SetFeature / HidD_GetFeature on Linux
 * (mapped with Mono's dllmap). A "device path" is a small text file of key=value lines that
 * describes a simulated HID device; its "device=" line picks the model that answers the feature
 * reports. Add a model: write its open/set_feature/get_feature and list it in hidstub.c. */
#ifndef HIDSTUB_H
#define HIDSTUB_H

#include <stddef.h>

#define HIDSTUB_MAX_KEYS 32

struct hidstub_conf {
    char path[512];                        /* the description file */
    int n;
    char key[HIDSTUB_MAX_KEYS][32];
    char val[HIDSTUB_MAX_KEYS][256];
};

/* The value of key, or def when the file does not set it. */
const char *hidstub_get(const struct hidstub_conf *conf, const char *key, const char *def);
unsigned long hidstub_get_num(const struct hidstub_conf *conf, const char *key, unsigned long def);

struct hidstub_model {
    const char *name;
    void *(*open)(const struct hidstub_conf *conf);   /* NULL: the device does not open */
    int (*set_feature)(void *dev, const unsigned char *buf, int len);
    int (*get_feature)(void *dev, unsigned char *buf, int len);
};

extern const struct hidstub_model melrolix_model;
extern const struct hidstub_model zalnoza_model;

/* The little-endian 32-bit value at p, as the models' reports carry numbers. */
static inline unsigned long get32(const unsigned char *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (unsigned long)p[3] << 24;
}

/* The device behind an open handle when it is one of model's, else NULL. */
void *hidstub_find(void *handle, const struct hidstub_model *model);

#endif
