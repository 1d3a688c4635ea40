/* Stand-in for a ZALNOZA touch controller behind its USB-HID to I2C bridge (007_App's device
 * layer, src/K/DeviceHandle.cs), as seen through hid.dll feature reports: report 0x06 / 0x07 carry a
 * command and its arguments, reading them back gives the answer; 0xF2 is the bridge's own info.
 * Bridge commands: B0 select I2C target, B1 power-on reset by GPIO. Controller commands: C0 / C3 /
 * C6 memory, C7 buffered answer, C9 status, CA mode, CB report kind, D0-D5 flash, D8 reset,
 * E8 production test (A1 short, A2 CD open, A3 CS open, A4 raw image, A5 charge-time short,
 * A6 delta, A7 pen scan). The controller keeps what is written to it (mode, registers, flash) for as long as
 * the library is loaded; a reset clears the registers and boots it again (boot_ms).
 * Description file keys: device=zalnoza, serial (opens of the same serial share one device),
 * vid, pid, manufacturer, product, location, usage (1 controller, 2 bridge), i2c_address,
 * firmware, parameter, model, boot_ms, bootloader (1: no valid firmware), charge_short (1: has the
 * A5 test), panel (panel data file beside it; its lines are described at load_panel). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "hidstub.h"

enum { RID_CMD9 = 0x06, RID_CMD63 = 0x07, RID_INFO = 0xF2 };
enum {
    SELECT_TARGET = 0xB0, POWER_ON_RESET = 0xB1,
    SET_MEMORY_ADDRESS = 0xC0, READ_BYTES = 0xC3, WRITE_BYTES = 0xC6, READ_BUFFERED = 0xC7,
    READ_STATUS = 0xC9, SET_MODE = 0xCA, SET_REPORT_KIND = 0xCB, SET_FLASH_ADDRESS = 0xD0,
    READ_FLASH = 0xD1, ERASE_FLASH = 0xD2, WRITE_FLASH = 0xD3, PROTECT_FLASH = 0xD4,
    FLASH_CHECKSUM = 0xD5, RESET_DEVICE = 0xD8, RUN_TEST = 0xE8,
};
enum { T_SHORT = 0xA1, T_CD_OPEN, T_CS_OPEN, T_IMAGE, T_CHARGE_SHORT, T_DELTA, T_PEN_SCAN };
enum { M_INIT = 0x00, M_SENSING = 0x01, M_COMMAND = 0x90, M_FLASH = 0x96, M_PARAM = 0x99, M_MEASURE = 0x9F };

#define MAX_CH 64
#define INFO_ADDR 0xF000u
#define REG_SIZE 0x1000u
#define FLASH_SIZE 0x10000u

struct zalnoza {
    char serial[64], manufacturer[64], product[64];
    unsigned short vid, pid, usage;
    unsigned char target, mode, boot_mode, report_kind, error, charge_short;
    unsigned char info[32], regs[REG_SIZE], flash[FLASH_SIZE];
    unsigned short protect;
    unsigned long mem_addr, flash_addr;
    long boot_ms;
    double ready_at;                          /* monotonic ms when the controller answers again */
    unsigned char resp[63];
    unsigned char result[4 + 2 * MAX_CH * MAX_CH];
    int result_len, result_pos;
    unsigned seed;
    /* panel: channel counts, per channel short / open values and pen signal, per node raw value and noise */
    int cd, cs;
    unsigned short short_cd[MAX_CH], short_cs[MAX_CH], open_cd[MAX_CH], open_cs[MAX_CH], pen_cd[MAX_CH], pen_cs[MAX_CH];
    unsigned short raw[MAX_CH][MAX_CH], noise[MAX_CH][MAX_CH];
};

static double now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
}

static void put16(unsigned char *p, unsigned v) { p[0] = (unsigned char)v; p[1] = (unsigned char)(v >> 8); }
static unsigned get16(const unsigned char *p) { return p[0] | p[1] << 8; }

/* "a" or "a-b" into a range clipped to n channels; 0 when it is not one. */
static int range(const char *s, int n, int *lo, int *hi)
{
    char *end;
    *lo = *hi = (int)strtol(s, &end, 10);
    if (end == s)
        return 0;
    if (*end == '-')
        *hi = (int)strtol(end + 1, NULL, 10);
    if (*hi >= n)
        *hi = n - 1;
    return *lo >= 0 && *lo <= *hi;
}

/* Panel lines: "cd N", "cs N", "flags N" (orientation bits); "short|open|pen|raw|noise V" for every
 * channel / node; "short|open|pen cd|cs RANGE V" for channels (pen: the pen signal a pen scan reads); "raw|noise CDRANGE CSRANGE V" for an
 * area of nodes. A RANGE is "a" or "a-b". */
static void load_panel(struct zalnoza *d, const char *path)
{
    char line[256], w[4][32];
    FILE *f = fopen(path, "r");

    d->cd = 16;
    d->cs = 28;
    while (f && fgets(line, sizeof line, f)) {
        int n = line[0] == '#' ? 0 : sscanf(line, "%31s %31s %31s %31s", w[0], w[1], w[2], w[3]);
        unsigned short v = n >= 2 ? (unsigned short)strtoul(w[n - 1], NULL, 0) : 0;
        int kind = n < 2 ? 0 : !strcmp(w[0], "short") ? 1 : !strcmp(w[0], "open") ? 2 : !strcmp(w[0], "raw") ? 3 : !strcmp(w[0], "noise") ? 4 : !strcmp(w[0], "pen") ? 5 : 0;
        unsigned short *cd = kind == 1 ? d->short_cd : kind == 5 ? d->pen_cd : d->open_cd, *cs = kind == 1 ? d->short_cs : kind == 5 ? d->pen_cs : d->open_cs;
        int lo, hi, lo2, hi2;

        if (n == 2 && !strcmp(w[0], "cd"))
            d->cd = v < MAX_CH ? v : MAX_CH;
        else if (n == 2 && !strcmp(w[0], "cs"))
            d->cs = v < MAX_CH ? v : MAX_CH;
        else if (n == 2 && !strcmp(w[0], "flags"))
            d->info[12] = (unsigned char)v;
        else if (n == 2 && kind)
            for (int i = 0; i < MAX_CH; i++)
                for (int j = 0; j < MAX_CH; j++)
                    if (kind <= 2 || kind == 5)
                        cd[i] = cs[i] = v;
                    else
                        (kind == 3 ? d->raw : d->noise)[i][j] = v;
        else if (n == 4 && (kind == 1 || kind == 2 || kind == 5) && range(w[2], MAX_CH, &lo, &hi))
            for (int i = lo; i <= hi; i++)
                (!strcmp(w[1], "cd") ? cd : cs)[i] = v;
        else if (n == 4 && (kind == 3 || kind == 4) && range(w[1], MAX_CH, &lo, &hi) && range(w[2], MAX_CH, &lo2, &hi2))
            for (int i = lo; i <= hi; i++)
                for (int j = lo2; j <= hi2; j++)
                    (kind == 3 ? d->raw : d->noise)[i][j] = v;
    }
    if (f)
        fclose(f);
}

static void boot(struct zalnoza *d)
{
    memset(d->regs, 0, sizeof d->regs);
    d->mode = M_INIT;
    d->ready_at = now_ms() + d->boot_ms;
    d->result_len = d->result_pos = 0;
    d->error = 0;
}

static struct zalnoza *devices[64];

static void *zalnoza_open(const struct hidstub_conf *conf)
{
    struct zalnoza *d;
    char path[600];
    const char *serial = hidstub_get(conf, "serial", ""), *slash = strrchr(conf->path, '/');
    int slot;

    for (slot = 0; slot < 64 && devices[slot]; slot++)
        if (!strcmp(devices[slot]->serial, serial))
            return devices[slot];
    if (slot == 64 || !(d = calloc(1, sizeof *d)))
        return NULL;
    devices[slot] = d;
    snprintf(d->serial, sizeof d->serial, "%s", serial);
    snprintf(d->manufacturer, sizeof d->manufacturer, "%s", hidstub_get(conf, "manufacturer", ""));
    snprintf(d->product, sizeof d->product, "%s", hidstub_get(conf, "product", ""));
    d->vid = (unsigned short)hidstub_get_num(conf, "vid", 0);
    d->pid = (unsigned short)hidstub_get_num(conf, "pid", 0);
    d->usage = (unsigned short)hidstub_get_num(conf, "usage", 1);
    d->boot_ms = (long)hidstub_get_num(conf, "boot_ms", 50);
    d->boot_mode = hidstub_get_num(conf, "bootloader", 0) ? M_FLASH : M_SENSING;
    d->charge_short = (unsigned char)hidstub_get_num(conf, "charge_short", 0);
    d->target = (unsigned char)hidstub_get_num(conf, "i2c_address", 0x10);
    snprintf(path, sizeof path, "%.*s%s", slash ? (int)(slash - conf->path + 1) : 0, conf->path, hidstub_get(conf, "panel", "panel.txt"));
    load_panel(d, path);
    /* the information block at INFO_ADDR (see DeviceLink.InfoAddress) */
    unsigned long fw = hidstub_get_num(conf, "firmware", 0);
    const char *model = hidstub_get(conf, "model", "");
    d->info[0] = (unsigned char)fw;
    d->info[1] = (unsigned char)(fw >> 8);
    d->info[2] = (unsigned char)(fw >> 16);
    d->info[3] = (unsigned char)(fw >> 24);
    put16(d->info + 4, (unsigned)hidstub_get_num(conf, "parameter", 0));
    d->info[6] = (unsigned char)d->cd;
    d->info[7] = (unsigned char)d->cs;
    d->info[8] = 0;
    d->info[9] = (unsigned char)(d->cd - 1);
    d->info[10] = 0;
    d->info[11] = (unsigned char)(d->cs - 1);
    memcpy(d->info + 16, model, strlen(model) < 16 ? strlen(model) : 16);
    memset(d->flash, 0xFF, sizeof d->flash);
    d->protect = 0x7C;
    d->seed = 12345;
    boot(d);
    d->ready_at = 0;
    d->mode = d->boot_mode;
    return d;
}

/* The controller answers on I2C once it has booted. */
static int ready(struct zalnoza *d)
{
    if (d->mode == M_INIT && now_ms() >= d->ready_at)
        d->mode = d->boot_mode;
    return d->mode != M_INIT;
}

static int noise_sample(struct zalnoza *d, int amplitude)
{
    d->seed = d->seed * 1103515245u + 12345u;
    return amplitude ? (int)((d->seed >> 16) % (2u * amplitude + 1)) - amplitude : 0;
}

static unsigned short frame_value(struct zalnoza *d, int cd, int cs, int frames)
{
    long sum = 0;
    for (int f = 0; f < frames; f++)
        sum += d->raw[cd][cs] + noise_sample(d, d->noise[cd][cs]);
    sum /= frames;
    return (unsigned short)(sum < 0 ? 0 : sum > 0xFFFF ? 0xFFFF : sum);
}

/* Runs a production test into the result buffer: result byte (0 pass), test, length, data. */
static int run_test(struct zalnoza *d, const unsigned char *a)
{
    unsigned char *r = d->result, *p = r + 4;
    int pass = 1;

    if (d->mode != M_MEASURE || (a[0] == T_CHARGE_SHORT && !d->charge_short) || a[0] < T_SHORT || a[0] > T_PEN_SCAN)
        return 0;
    if (a[0] == T_SHORT || a[0] == T_CHARGE_SHORT) {
        const unsigned char *t = a + (a[0] == T_SHORT ? 1 : 2);
        unsigned cdmin = get16(t), csmin = get16(t + 2);
        for (int i = 0; i < d->cd; i++, p += 2) {
            put16(p, d->short_cd[i]);
            pass &= !cdmin || d->short_cd[i] >= cdmin;
        }
        for (int i = 0; i < d->cs; i++, p += 2) {
            put16(p, d->short_cs[i]);
            pass &= !csmin || d->short_cs[i] >= csmin;
        }
    } else if (a[0] == T_CD_OPEN || a[0] == T_CS_OPEN) {
        int n = a[0] == T_CD_OPEN ? d->cd : d->cs;
        unsigned short *v = a[0] == T_CD_OPEN ? d->open_cd : d->open_cs;
        for (int i = 0; i < n; i++, p += 2) {
            put16(p, v[i]);
            pass &= v[i] >= get16(a + 2) && v[i] <= get16(a + 4);
        }
    } else if (a[0] == T_IMAGE) {
        for (int i = 0; i < d->cd; i++)
            for (int j = 0; j < d->cs; j++, p += 2)
                put16(p, frame_value(d, i, j, a[1] ? a[1] : 1));
    } else if (a[0] == T_DELTA) {             /* delta: per band (CS line 0, inner, last) over 16 frames */
        int max[3] = { 0 }, min[3] = { 0 }, peak[3] = { 0 }, count[3] = { 0 };
        for (int f = 0; f < 16; f++)
            for (int i = 0; i < d->cd; i++)
                for (int j = 0; j < d->cs; j++) {
                    int b = j == 0 ? 0 : j == d->cs - 1 ? 2 : 1, delta = noise_sample(d, d->noise[i][j]);
                    max[b] = delta > max[b] ? delta : max[b];
                    min[b] = delta < min[b] ? delta : min[b];
                    peak[b] = abs(delta) > peak[b] ? abs(delta) : peak[b];
                    count[b] += abs(delta) > (short)get16(a + 17);   /* over the fourth step */
                }
        /* max / min of L, In, R; peak L, In, R; count L, In, R */
        for (int b = 0; b < 3; b++, p += 4) {
            put16(p, (unsigned)max[b]);
            put16(p + 2, (unsigned)min[b]);
        }
        for (int b = 0; b < 3; b++, p += 2)
            put16(p, (unsigned)peak[b]);
        for (int b = 0; b < 3; b++, p += 2)
            put16(p, (unsigned)count[b]);
    } else {                                  /* pen scan: n values of 8 CD and 8 CS groups from the start lines */
        unsigned cd0 = get16(a + 2), cs0 = get16(a + 4), n = a[6];
        for (int g = 0; g < 16; g++)
            for (unsigned k = 0; k < n; k++, p += 2)
                put16(p, g < 8 ? (cd0 + k < (unsigned)d->cd ? d->pen_cd[cd0 + k] : 0) : (cs0 + k < (unsigned)d->cs ? d->pen_cs[cs0 + k] : 0));
    }
    r[0] = !pass;
    r[1] = a[0];
    put16(r + 2, (unsigned)(p - r - 4));
    d->result_len = (int)(p - r);
    d->result_pos = 0;
    return 1;
}

/* Copies the next n bytes of src (len long, position *pos) into the answer. */
static void answer_from(struct zalnoza *d, const unsigned char *src, unsigned long len, unsigned long *pos, unsigned n)
{
    memset(d->resp, 0, sizeof d->resp);
    for (unsigned i = 0; i < n && i < sizeof d->resp; i++, (*pos)++)
        d->resp[i] = *pos < len ? src[*pos] : 0;
}

static int controller_command(struct zalnoza *d, unsigned char cmd, const unsigned char *a)
{
    unsigned long pos, addr, len;
    unsigned sum = 0;

    if (!ready(d))
        return 0;                             /* no I2C acknowledge while booting */
    if (d->mode == M_FLASH && cmd != READ_STATUS && cmd != SET_MODE && (cmd < SET_FLASH_ADDRESS || cmd > RESET_DEVICE))
        return 0;                             /* the boot loader takes flash commands only */
    switch (cmd) {
    case SET_MEMORY_ADDRESS:
        d->mem_addr = get32(a);
        return 1;
    case READ_BYTES:
        if (d->mem_addr >= INFO_ADDR && d->mem_addr < INFO_ADDR + sizeof d->info) {
            pos = d->mem_addr - INFO_ADDR;
            answer_from(d, d->info, sizeof d->info, &pos, a[0]);
            d->mem_addr = INFO_ADDR + pos;
        } else {
            answer_from(d, d->regs, REG_SIZE, &d->mem_addr, a[0]);
        }
        return 1;
    case WRITE_BYTES:
        for (unsigned i = 0; i < a[0] && i < 61; i++, d->mem_addr++)
            if (d->mem_addr < REG_SIZE)
                d->regs[d->mem_addr] = a[1 + i];
        return 1;
    case READ_BUFFERED:
        pos = (unsigned long)d->result_pos;
        answer_from(d, d->result, (unsigned long)d->result_len, &pos, a[0]);
        d->result_pos = (int)pos;
        return 1;
    case READ_STATUS:
        memset(d->resp, 0, sizeof d->resp);
        d->resp[0] = a[0] == 0x04 ? d->mode : a[0] == 0x05 ? (a[1] >= T_SHORT && a[1] <= T_PEN_SCAN && (a[1] != T_CHARGE_SHORT || d->charge_short))
            : (unsigned char)(d->error << 1);
        return 1;
    case SET_MODE:
        if (d->boot_mode == M_FLASH || (a[0] != M_SENSING && a[0] != M_COMMAND && a[0] != M_FLASH && a[0] != M_PARAM && a[0] != M_MEASURE))
            return 1;                         /* refused: the status keeps the old mode */
        d->mode = a[0];
        return 1;
    case SET_REPORT_KIND:
        d->report_kind = a[0];
        return 1;
    case SET_FLASH_ADDRESS:
        d->flash_addr = get32(a);
        return 1;
    case READ_FLASH:
        answer_from(d, d->flash, FLASH_SIZE, &d->flash_addr, a[0]);
        return 1;
    case ERASE_FLASH:                         /* 4 KB sectors a[0] .. a[0] + a[1] - 1, when unprotected */
        if (d->protect || (a[0] + a[1]) * 4096ul > FLASH_SIZE)
            return 0;
        memset(d->flash + a[0] * 4096ul, 0xFF, a[1] * 4096ul);
        return 1;
    case WRITE_FLASH:                         /* bits only go from 1 to 0 */
        if (d->protect)
            return 0;
        for (unsigned i = 0; i < a[0] && i < 61; i++, d->flash_addr++)
            if (d->flash_addr < FLASH_SIZE)
                d->flash[d->flash_addr] &= a[1 + i];
        return 1;
    case PROTECT_FLASH:                       /* mask, then its complement */
        if ((get16(a) ^ get16(a + 2)) != 0xFFFF)
            return 0;
        d->protect = (unsigned short)get16(a);
        return 1;
    case FLASH_CHECKSUM:
        addr = get32(a);
        len = get32(a + 4);
        for (unsigned long i = addr; i < addr + len && i < FLASH_SIZE; i++)
            sum += d->flash[i];
        memset(d->resp, 0, sizeof d->resp);
        put16(d->resp, sum & 0xFFFF);
        return 1;
    case RESET_DEVICE:
        boot(d);
        return 1;
    case RUN_TEST:
        d->error = !run_test(d, a);
        return 1;
    }
    return 0;
}

static int zalnoza_set_feature(void *dev, const unsigned char *buf, int len)
{
    struct zalnoza *d = dev;

    if (!((buf[0] == RID_CMD9 && len >= 10) || (buf[0] == RID_CMD63 && len >= 64)))
        return 0;
    if (buf[1] == SELECT_TARGET) {            /* acknowledged when a controller sits there */
        memset(d->resp, 0, sizeof d->resp);
        d->resp[0] = buf[2] == d->target;
        return 1;
    }
    if (buf[1] == POWER_ON_RESET) {
        boot(d);
        d->ready_at += get16(buf + 2);
        return 1;
    }
    return controller_command(d, buf[1], buf + 2);
}

static int zalnoza_get_feature(void *dev, unsigned char *buf, int len)
{
    struct zalnoza *d = dev;
    unsigned char info[63] = { 0x01, 0x00 };

    if (buf[0] == RID_INFO) {                 /* bridge version, the controller's I2C address */
        info[2] = d->target;
        memcpy(buf + 1, info, len - 1 < 63 ? len - 1 : 63);
        return 1;
    }
    if (buf[0] != RID_CMD9 && buf[0] != RID_CMD63)
        return 0;
    memcpy(buf + 1, d->resp, len - 1 < 63 ? len - 1 : 63);
    return 1;
}

const struct hidstub_model zalnoza_model = {
    "zalnoza", zalnoza_open, zalnoza_set_feature, zalnoza_get_feature,
};

/* hid.dll calls that describe a handle: attributes, strings (UTF-16), top-level capabilities. */
struct hid_attributes { unsigned size; unsigned short vid, pid, version; };

unsigned char HidD_GetAttributes(void *handle, struct hid_attributes *a)
{
    struct zalnoza *d = hidstub_find(handle, &zalnoza_model);
    if (!d)
        return 0;
    a->vid = d->vid;
    a->pid = d->pid;
    a->version = 0x0100;
    return 1;
}

static unsigned char utf16(const char *s, unsigned short *buf, unsigned long bytes)
{
    unsigned long i;
    for (i = 0; s[i] && (i + 1) * 2 < bytes; i++)
        buf[i] = (unsigned char)s[i];
    if (bytes >= 2)
        buf[i] = 0;
    return bytes >= 2;
}

unsigned char HidD_GetManufacturerString(void *handle, unsigned short *buf, unsigned long bytes)
{
    struct zalnoza *d = hidstub_find(handle, &zalnoza_model);
    return d && utf16(d->manufacturer, buf, bytes);
}

unsigned char HidD_GetProductString(void *handle, unsigned short *buf, unsigned long bytes)
{
    struct zalnoza *d = hidstub_find(handle, &zalnoza_model);
    return d && utf16(d->product, buf, bytes);
}

/* The "preparsed data" is the device itself; HidP_GetCaps reads its usage and report lengths. */
unsigned char HidD_GetPreparsedData(void *handle, void **preparsed)
{
    *preparsed = hidstub_find(handle, &zalnoza_model);
    return *preparsed != NULL;
}

unsigned char HidD_FreePreparsedData(void *preparsed)
{
    return preparsed != NULL;
}

int HidP_GetCaps(void *preparsed, short caps[32])
{
    struct zalnoza *d = preparsed;
    if (!d)
        return (int)0xC0110001;               /* HIDP_STATUS_INVALID_PREPARSED_DATA */
    memset(caps, 0, 32 * sizeof caps[0]);
    caps[0] = (short)d->usage;
    caps[1] = (short)0xFF00;
    caps[4] = 64;                             /* feature reports: ID + 63 bytes */
    return 0x00110000;                        /* HIDP_STATUS_SUCCESS */
}
