/* Stand-in for the Melrolix touch controller (as seen through hid.dll feature reports) and the
 * bridge MCU behind it. Description file keys: device=melrolix, firmware_id, hardware_id,
 * serial_no, signature (8 hex bytes), program_name (4 chars), bridge_mode (A or B),
 * bridge_version (4 chars, first is the chip: 1 STM32, 2 GD32, 3 STM32L4), bridge_fault (a
 * bridge flash address whose byte no longer programs). */
#include <stdlib.h>
#include <string.h>
#include "hidstub.h"

enum { RID_CMD9 = 0x06, RID_CMD63 = 0x07, RID_BLK63 = 0x0B, RID_DEVICE_INFO = 0xF2 };
enum {
    READ_BUFFERED_RESPONSE = 0xC7, READ_DEVICE_STATUS = 0xC9, SET_DEVICE_MODE = 0xCA,
    SET_BLOCK_TRANSFER = 0xE0, BRIDGE_DATA_ACCESS = 0x80, BRIDGE_SET_REQUEST = 0x81,
    BRIDGE_BATCH_WRITE_FLASH = 0x82,
};
enum { MODE_SENSING = 0x01, MODE_COMMAND = 0x90 };

#define BRIDGE_FLASH_BASE 0x08000000u
#define BRIDGE_FLASH_SIZE 0x10000u
#define BLOCK_SIZE 4096

struct melrolix {
    unsigned char info[63];           /* DEVICE_INFO reply */
    unsigned char mode, busy;
    unsigned char resp[63];           /* what the next CMD9/CMD63 read returns */
    unsigned char buffered[63];       /* reply of the last bridge request */
    unsigned char block[BLOCK_SIZE + 63];
    int block_len;
    char bridge_mode, bridge_next_mode;
    char bridge_version[4];
    unsigned char bridge_reply[7];
    unsigned long bridge_fault;
    unsigned char bridge_flash[BRIDGE_FLASH_SIZE];
};

static void put32(unsigned char *p, unsigned long v)
{
    for (int i = 0; i < 4; i++)
        p[i] = (unsigned char)(v >> (8 * i));
}

/* One step of the 16-bit multiple-input signature register the bridge checksums with. */
static unsigned short misr(unsigned short cur, unsigned short in)
{
    int parity = cur ^ (in & 1);
    parity ^= cur >> 1 ^ cur >> 2 ^ cur >> 4 ^ cur >> 5 ^ cur >> 7 ^ cur >> 11 ^ cur >> 15;
    return (unsigned short)((((cur << 1) ^ in) & ~1) | (parity & 1));
}

/* Reads the bridge flash back; 0 when the range is outside it. */
static int flash_range(struct melrolix *d, unsigned long addr, unsigned long len, unsigned char **p)
{
    if (addr < BRIDGE_FLASH_BASE || addr - BRIDGE_FLASH_BASE + len > BRIDGE_FLASH_SIZE)
        return 0;
    *p = d->bridge_flash + (addr - BRIDGE_FLASH_BASE);
    return 1;
}

/* The checksum request feeds the flash in byte by byte; a programmed chunk is acknowledged with
 * the flash fed in as little-endian halfwords (an odd last byte alone). */
static unsigned short flash_misr(struct melrolix *d, unsigned long addr, unsigned long len, int halfwords)
{
    unsigned char *p;
    unsigned short m = 0;
    if (flash_range(d, addr, len, &p))
        for (unsigned long i = 0; i < len; i += halfwords ? 2 : 1)
            m = misr(m, halfwords && i + 1 < len ? p[i] | p[i + 1] << 8 : p[i]);
    return m;
}

static void *melrolix_open(const struct hidstub_conf *conf)
{
    struct melrolix *d = calloc(1, sizeof *d);
    const char *sig = hidstub_get(conf, "signature", ""), *name = hidstub_get(conf, "program_name", "");
    char *end;

    put32(d->info + 0, hidstub_get_num(conf, "firmware_id", 0));
    put32(d->info + 4, hidstub_get_num(conf, "hardware_id", 0));
    put32(d->info + 8, hidstub_get_num(conf, "serial_no", 0));
    for (int i = 0; i < 8; i++, sig = end)
        d->info[23 + i] = (unsigned char)strtoul(sig, &end, 16);
    memcpy(d->info + 37, name, strlen(name) < 4 ? strlen(name) : 4);
    d->mode = MODE_SENSING;
    d->bridge_mode = d->bridge_next_mode = hidstub_get(conf, "bridge_mode", "A")[0];
    memcpy(d->bridge_version, hidstub_get(conf, "bridge_version", "1000"), 4);
    d->bridge_fault = hidstub_get_num(conf, "bridge_fault", 0);
    memset(d->bridge_flash, 0xFF, sizeof d->bridge_flash);
    return d;
}

/* Requests to the bridge MCU (SetReportCommand 0x81); the reply waits in the buffered response. */
static int bridge_request(struct melrolix *d, const unsigned char *c)
{
    unsigned long len = get32(c + 4), addr = get32(c + 8);
    unsigned char *b = d->buffered, *p;

    memset(b, 0, sizeof d->buffered);
    b[0] = c[0];
    b[1] = c[1];
    if (c[0] == 0x04 && c[1] == 0x02) {            /* version: mode, 4 chars reversed */
        b[3] = d->bridge_mode;
        for (int i = 0; i < 4; i++)
            b[4 + i] = d->bridge_version[3 - i];
    } else if (c[0] == 0x04 && c[1] == 0xee) {     /* boot (0) or app (1) from the next reboot */
        d->bridge_next_mode = c[2] ? 'A' : 'B';
    } else if (c[0] == 0x02 && c[1] == 0x05) {     /* boot driver configuration */
        if (d->bridge_mode != 'B' || memcmp(c + 2, "STM32F0C", 8) != 0)
            b[0] = 0xff;
    } else if (c[0] == 0x80 && c[1] == 0xef) {     /* checksum of a flash range */
        unsigned short m = flash_misr(d, addr, len, 0);
        b[3] = (unsigned char)m;
        b[4] = (unsigned char)(m >> 8);
    } else if (c[0] == 0x80 && c[1] == 0xee) {     /* erase, in boot mode only */
        if (d->bridge_mode != 'B' || !flash_range(d, addr, len, &p))
            b[0] = 0xff;
        else
            memset(p, 0xFF, len);
    } else {
        b[0] = 0xff;
    }
    return 1;
}

/* Programs the block transfer buffer into bridge flash (SetReportCommand 0x82). Flash bits only
 * go from 1 to 0, so an unerased range reads back wrong; the reply is the read-back checksum. */
static int bridge_write(struct melrolix *d, const unsigned char *c)
{
    unsigned long addr = get32(c), size = c[4] | c[5] << 8;
    unsigned char *p;
    unsigned short m;

    memset(d->buffered, 0, sizeof d->buffered);
    if (d->bridge_mode != 'B' || size > (unsigned long)d->block_len || !flash_range(d, addr, size, &p))
        return 0;
    for (unsigned long i = 0; i < size; i++)
        if (addr + i != d->bridge_fault)
            p[i] &= d->block[i];
    m = flash_misr(d, addr, size, 1);
    d->buffered[0] = (unsigned char)m;
    d->buffered[1] = (unsigned char)(m >> 8);
    return 1;
}

/* Pass-through to the bridge (SetReportCommand 0x80): 00 04 op ... writes, 01 reads its reply. */
static int bridge_access(struct melrolix *d, const unsigned char *c)
{
    memset(d->resp, 0, sizeof d->resp);
    if (c[0] == 0x01) {
        memcpy(d->resp, d->bridge_reply, sizeof d->bridge_reply);
        return 1;
    }
    if (c[0] != 0x00 || c[1] != 0x04) {
        d->resp[0] = 0xff;
    } else if (c[2] == 0x05 && memcmp(c + 3, "STM32F0C", 8) == 0) {   /* reboot */
        d->bridge_mode = d->bridge_next_mode;
    } else if (c[2] == 0x01 && c[3] == 'U') {                         /* alive poll */
        unsigned char r[7] = { 0x04, 0x01, 0, 0, 0, 0, 'U' };
        memcpy(r + 2, d->bridge_version, 4);
        memcpy(d->bridge_reply, r, sizeof r);
    } else {
        d->resp[0] = 0xff;
    }
    return 1;
}

static int melrolix_set_feature(void *dev, const unsigned char *buf, int len)
{
    struct melrolix *d = dev;
    const unsigned char *c = buf + 2;

    if (buf[0] == RID_BLK63 && len >= 64) {
        if (d->block_len + 63 > (int)sizeof d->block)
            return 0;
        memcpy(d->block + d->block_len, buf + 1, 63);
        d->block_len += 63;
        return 1;
    }
    if (!((buf[0] == RID_CMD9 && len >= 10) || (buf[0] == RID_CMD63 && len >= 64)))
        return 0;
    switch (buf[1]) {
    case SET_DEVICE_MODE:
        d->mode = c[0];
        return 1;
    case READ_DEVICE_STATUS:                  /* 04: mode, 00: bit 0 busy */
        memset(d->resp, 0, sizeof d->resp);
        d->resp[0] = c[0] == 0x04 ? d->mode : d->busy;
        d->busy = 0;
        return 1;
    case READ_BUFFERED_RESPONSE:
        memset(d->resp, 0, sizeof d->resp);
        memcpy(d->resp, d->buffered, c[0] < sizeof d->resp ? c[0] : sizeof d->resp);
        return 1;
    case SET_BLOCK_TRANSFER:                  /* echo the type, then the buffer size */
        d->block_len = 0;
        memset(d->resp, 0, sizeof d->resp);
        d->resp[0] = c[0];
        d->resp[1] = BLOCK_SIZE & 0xFF;
        d->resp[2] = BLOCK_SIZE >> 8 & 0xFF;
        return 1;
    case BRIDGE_DATA_ACCESS:
    case BRIDGE_SET_REQUEST:
    case BRIDGE_BATCH_WRITE_FLASH:
        if (d->mode != MODE_COMMAND)
            return 0;
        d->busy = 1;
        if (buf[1] == BRIDGE_DATA_ACCESS)
            return bridge_access(d, c);
        return buf[1] == BRIDGE_SET_REQUEST ? bridge_request(d, c) : bridge_write(d, c);
    }
    return 0;
}

static int melrolix_get_feature(void *dev, unsigned char *buf, int len)
{
    struct melrolix *d = dev;
    const unsigned char *src = buf[0] == RID_DEVICE_INFO ? d->info
        : buf[0] == RID_CMD9 || buf[0] == RID_CMD63 ? d->resp : NULL;

    if (!src)
        return 0;
    memcpy(buf + 1, src, len - 1 < 63 ? len - 1 : 63);
    return 1;
}

const struct hidstub_model melrolix_model = {
    "melrolix", melrolix_open, melrolix_set_feature, melrolix_get_feature,
};
