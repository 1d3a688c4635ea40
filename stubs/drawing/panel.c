/*
 * Stand-in for the touch panel and pen of 001_Drawing, and for the Windows calls that reach
 * them: hid.dll, setupapi.dll, kernel32.dll CreateFile and the user32.dll raw input calls.
 * Drawing.dll.config maps those DLL names here.
 *
 * Two HID collections are listed: a touch screen (report ID 1, five finger collections per
 * report, up to ten contacts a frame in two reports) and a pen (report ID 2, pen collection
 * with a stylus collection). Their report layouts are tables of fields below; the HidP_* calls
 * answer from those tables and read values out of the report bytes.
 *
 * When a window registers for touch or pen raw input, a thread plays the track file named by
 * the environment variable DRAWING_TRACK: each line is one frame at a time in ms from the
 * registration,
 *     <ms> touch [<id> <tip 0|1> <x> <y>]...
 *     <ms> pen <tip 0|1> <inrange 0|1> <x> <y> <pressure>
 * with x, y and pressure from 0 to 1 over the panel. A frame becomes the device's HID input
 * reports; each report is posted to the registered window as WM_INPUT through Mono's X11
 * driver (an X ClientMessage of type _SWF_PostMessageAtom, which the driver turns into a
 * window message; stubs/x11post), and GetRawInputData hands out the report. Registering another window
 * starts the track again; removing the last registration stops it.
 */
#include <ctype.h>
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include "../x11post/x11post.h"

#define EXPORT __attribute__((visibility("default")))

typedef int BOOL;
typedef uint16_t WCHAR;

/* ---------------------------------------------------------------- devices */

#define PAGE_DESKTOP   0x01
#define PAGE_DIGITIZER 0x0D

#define HIDP_STATUS_SUCCESS                0x00110000u
#define HIDP_STATUS_INVALID_REPORT_LENGTH  0xC0110003u
#define HIDP_STATUS_USAGE_NOT_FOUND        0xC0110004u
#define HIDP_STATUS_BUFFER_TOO_SMALL       0xC0110007u
#define HIDP_STATUS_INCOMPATIBLE_REPORT_ID 0xC011000Au

typedef struct {
	uint16_t page, usage, coll, bit, size;
	int32_t lmin, lmax;
	int button;
} field_t;

typedef struct {
	uint16_t usage, parent, type; /* type: 0 physical, 1 application, 2 logical */
} coll_t;

typedef struct {
	const char *path;
	const char *product;
	uint8_t report_id;
	uint16_t report_len;
	int ncoll;
	coll_t coll[8];
	int nfield;
	field_t field[32];
} device_t;

enum { TOUCH = 0, PEN = 1, NDEV = 2 };
#define FINGERS_PER_REPORT 5
#define MAX_CONTACTS 10

static device_t dev[NDEV];

static void add_field(device_t *d, uint16_t page, uint16_t usage, uint16_t coll, uint16_t bit,
                      uint16_t size, int32_t lmin, int32_t lmax, int button)
{
	field_t f = { page, usage, coll, bit, size, lmin, lmax, button };
	d->field[d->nfield++] = f;
}

static void init_devices(void)
{
	static int done;
	if (done)
		return;
	done = 1;

	device_t *t = &dev[TOUCH];
	t->path = "\\\\?\\hid#vid_2d1f&pid_0101&col01#7&2f5a1c3b&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
	t->product = "Stand-in touch screen";
	t->report_id = 1;
	t->coll[t->ncoll++] = (coll_t){ 0x04, 0, 1 };
	for (int k = 0; k < FINGERS_PER_REPORT; k++) {
		uint16_t c = (uint16_t)t->ncoll, base = (uint16_t)(8 + k * 48);
		t->coll[t->ncoll++] = (coll_t){ 0x22, 0, 2 };
		add_field(t, PAGE_DIGITIZER, 0x42, c, base, 1, 0, 1, 1);           /* tip switch */
		add_field(t, PAGE_DIGITIZER, 0x51, c, base + 8, 8, 0, 255, 0);      /* contact id */
		add_field(t, PAGE_DESKTOP, 0x30, c, base + 16, 16, 0, 3200, 0);     /* x */
		add_field(t, PAGE_DESKTOP, 0x31, c, base + 32, 16, 0, 2000, 0);     /* y */
	}
	add_field(t, PAGE_DIGITIZER, 0x56, 0, 248, 16, 0, 65535, 0);            /* scan time */
	add_field(t, PAGE_DIGITIZER, 0x54, 0, 264, 8, 0, MAX_CONTACTS, 0);     /* contact count */
	t->report_len = 34;

	device_t *p = &dev[PEN];
	p->path = "\\\\?\\hid#vid_2d1f&pid_0101&col02#7&2f5a1c3b&0&0001#{4d1e55b2-f16f-11cf-88cb-001111000030}";
	p->product = "Stand-in pen";
	p->report_id = 2;
	p->coll[p->ncoll++] = (coll_t){ 0x02, 0, 1 };
	p->coll[p->ncoll++] = (coll_t){ 0x20, 0, 0 };
	add_field(p, PAGE_DIGITIZER, 0x42, 1, 8, 1, 0, 1, 1);                  /* tip */
	add_field(p, PAGE_DIGITIZER, 0x44, 1, 9, 1, 0, 1, 1);                  /* barrel */
	add_field(p, PAGE_DIGITIZER, 0x3C, 1, 10, 1, 0, 1, 1);                 /* invert */
	add_field(p, PAGE_DIGITIZER, 0x45, 1, 11, 1, 0, 1, 1);                 /* eraser */
	add_field(p, PAGE_DIGITIZER, 0x32, 1, 13, 1, 0, 1, 1);                 /* in range */
	add_field(p, PAGE_DESKTOP, 0x30, 1, 16, 16, 0, 9600, 0);               /* x */
	add_field(p, PAGE_DESKTOP, 0x31, 1, 32, 16, 0, 6000, 0);               /* y */
	add_field(p, PAGE_DIGITIZER, 0x30, 1, 48, 16, 0, 4095, 0);             /* tip pressure */
	add_field(p, PAGE_DIGITIZER, 0x3D, 1, 64, 16, 0, 18000, 0);            /* x tilt */
	add_field(p, PAGE_DIGITIZER, 0x3E, 1, 80, 16, 0, 18000, 0);            /* y tilt */
	p->report_len = 12;
}

static uint32_t get_bits(const uint8_t *r, int bit, int size)
{
	uint32_t v = 0;
	for (int i = 0; i < size; i++)
		v |= (uint32_t)((r[(bit + i) / 8] >> ((bit + i) % 8)) & 1) << i;
	return v;
}

static void set_bits(uint8_t *r, int bit, int size, uint32_t v)
{
	for (int i = 0; i < size; i++) {
		uint8_t m = (uint8_t)(1 << ((bit + i) % 8));
		if ((v >> i) & 1)
			r[(bit + i) / 8] |= m;
		else
			r[(bit + i) / 8] &= (uint8_t)~m;
	}
}

static void set_value(device_t *d, uint8_t *r, uint16_t coll, uint16_t page, uint16_t usage, uint32_t v)
{
	for (int i = 0; i < d->nfield; i++)
		if (d->field[i].coll == coll && d->field[i].page == page && d->field[i].usage == usage)
			set_bits(r, d->field[i].bit, d->field[i].size, v);
}

/* Link collection 0 searches every collection, 0xFFFF is the top-level one. */
static int coll_matches(uint16_t want, uint16_t coll)
{
	return want == 0 || (want == 0xFFFF ? coll == 0 : coll == want);
}

/* Handles are small tags: CreateFile gives 0x7000 + n, raw input names devices 0x5000 + n. */
static int dev_of_handle(intptr_t h, intptr_t base)
{
	return (h >= base && h < base + NDEV) ? (int)(h - base) : -1;
}

static void to_wide(WCHAR *out, size_t cap_chars, const char *s)
{
	size_t i = 0;
	for (; s[i] && i + 1 < cap_chars; i++)
		out[i] = (WCHAR)(unsigned char)s[i];
	if (cap_chars)
		out[i] = 0;
}

/* ---------------------------------------------------------------- kernel32 */

EXPORT void *CreateFileA(const char *name, uint32_t access, uint32_t share, void *sa,
                         uint32_t disposition, uint32_t flags, void *templ)
{
	init_devices();
	for (int i = 0; i < NDEV; i++)
		if (name && strcasecmp(name, dev[i].path) == 0)
			return (void *)(intptr_t)(0x7000 + i);
	return (void *)(intptr_t)-1;
}

/* ---------------------------------------------------------------- hid.dll */

typedef struct {
	uint16_t Usage, UsagePage, InputReportByteLength, OutputReportByteLength, FeatureReportByteLength;
	uint16_t Reserved[17];
	uint16_t NumberLinkCollectionNodes, NumberInputButtonCaps, NumberInputValueCaps, NumberInputDataIndices;
	uint16_t NumberOutputButtonCaps, NumberOutputValueCaps, NumberOutputDataIndices;
	uint16_t NumberFeatureButtonCaps, NumberFeatureValueCaps, NumberFeatureDataIndices;
} HIDP_CAPS;

typedef struct {
	uint16_t LinkUsage, LinkUsagePage, Parent, NumberOfChildren, NextSibling, FirstChild;
	uint32_t CollectionType : 8, IsAlias : 1, Reserved : 23;
	void *UserContext;
} HIDP_LINK_COLLECTION_NODE;

typedef struct {
	uint16_t UsagePage;
	uint8_t ReportID, IsAlias;
	uint16_t BitField, LinkCollection, LinkUsage, LinkUsagePage;
	uint8_t IsRange, IsStringRange, IsDesignatorRange, IsAbsolute;
	uint32_t Reserved[10];
	uint16_t Usage, Reserved1, StringIndex, Reserved2, DesignatorIndex, Reserved3, DataIndex, Reserved4;
} HIDP_BUTTON_CAPS;

typedef struct {
	uint16_t UsagePage;
	uint8_t ReportID, IsAlias;
	uint16_t BitField, LinkCollection, LinkUsage, LinkUsagePage;
	uint8_t IsRange, IsStringRange, IsDesignatorRange, IsAbsolute, HasNull, Reserved;
	uint16_t BitSize, ReportCount;
	uint16_t Reserved2[5];
	uint32_t UnitsExp, Units;
	int32_t LogicalMin, LogicalMax, PhysicalMin, PhysicalMax;
	uint16_t Usage, Reserved1, StringIndex, Reserved3, DesignatorIndex, Reserved4, DataIndex, Reserved5;
} HIDP_VALUE_CAPS;

typedef struct {
	uint16_t Usage, UsagePage;
} USAGE_AND_PAGE;

#define PP_MAGIC 0x50414e4cu
typedef struct {
	uint32_t magic;
	int dev;
} preparsed_t;

static device_t *dev_of_pp(void *pp)
{
	preparsed_t *p = pp;
	return (p && p->magic == PP_MAGIC) ? &dev[p->dev] : NULL;
}

EXPORT BOOL HidD_GetPreparsedData(void *handle, void **pp)
{
	int i = dev_of_handle((intptr_t)handle, 0x7000);
	if (i < 0)
		return 0;
	preparsed_t *p = malloc(sizeof *p);
	p->magic = PP_MAGIC;
	p->dev = i;
	*pp = p;
	return 1;
}

EXPORT BOOL HidD_FreePreparsedData(void *pp)
{
	if (!dev_of_pp(pp))
		return 0;
	((preparsed_t *)pp)->magic = 0;
	free(pp);
	return 1;
}

/* The buffer length is in bytes. */
EXPORT BOOL HidD_GetManufacturerString(void *handle, WCHAR *buf, uint32_t len)
{
	if (dev_of_handle((intptr_t)handle, 0x7000) < 0)
		return 0;
	to_wide(buf, len / 2, "Stand-in panel");
	return 1;
}

EXPORT BOOL HidD_GetProductString(void *handle, WCHAR *buf, uint32_t len)
{
	int i = dev_of_handle((intptr_t)handle, 0x7000);
	if (i < 0)
		return 0;
	to_wide(buf, len / 2, dev[i].product);
	return 1;
}

static int count_fields(const device_t *d, int button)
{
	int n = 0;
	for (int i = 0; i < d->nfield; i++)
		n += d->field[i].button == button;
	return n;
}

EXPORT uint32_t HidP_GetCaps(void *pp, HIDP_CAPS *caps)
{
	device_t *d = dev_of_pp(pp);
	if (!d)
		return HIDP_STATUS_INVALID_REPORT_LENGTH;
	memset(caps, 0, sizeof *caps);
	caps->UsagePage = PAGE_DIGITIZER;
	caps->Usage = d->coll[0].usage;
	caps->InputReportByteLength = d->report_len;
	caps->NumberLinkCollectionNodes = (uint16_t)d->ncoll;
	caps->NumberInputButtonCaps = (uint16_t)count_fields(d, 1);
	caps->NumberInputValueCaps = (uint16_t)count_fields(d, 0);
	caps->NumberInputDataIndices = (uint16_t)d->nfield;
	return HIDP_STATUS_SUCCESS;
}

EXPORT uint32_t HidP_GetLinkCollectionNodes(HIDP_LINK_COLLECTION_NODE *nodes, uint32_t *len, void *pp)
{
	device_t *d = dev_of_pp(pp);
	if (!d)
		return HIDP_STATUS_INVALID_REPORT_LENGTH;
	if (*len < (uint32_t)d->ncoll) {
		*len = (uint32_t)d->ncoll;
		return HIDP_STATUS_BUFFER_TOO_SMALL;
	}
	for (int i = 0; i < d->ncoll; i++) {
		HIDP_LINK_COLLECTION_NODE *n = &nodes[i];
		memset(n, 0, sizeof *n);
		n->LinkUsage = d->coll[i].usage;
		n->LinkUsagePage = PAGE_DIGITIZER;
		n->Parent = d->coll[i].parent;
		n->CollectionType = d->coll[i].type;
		for (int j = d->ncoll - 1; j > i; j--) /* children of node i; the lowest is the first */
			if (d->coll[j].parent == i) {
				n->NumberOfChildren++;
				n->FirstChild = (uint16_t)j;
			}
		if (i > 0)
			for (int j = i + 1; j < d->ncoll; j++)
				if (d->coll[j].parent == d->coll[i].parent) {
					n->NextSibling = (uint16_t)j;
					break;
				}
	}
	*len = (uint32_t)d->ncoll;
	return HIDP_STATUS_SUCCESS;
}

/* Fills the common head of a button or value cap from field i. */
#define FILL_CAP_HEAD(c, d, f, i)                                   \
	do {                                                            \
		memset((c), 0, sizeof *(c));                                \
		(c)->UsagePage = (f)->page;                                 \
		(c)->ReportID = (d)->report_id;                             \
		(c)->LinkCollection = (f)->coll;                            \
		(c)->LinkUsage = (d)->coll[(f)->coll].usage;                \
		(c)->LinkUsagePage = PAGE_DIGITIZER;                        \
		(c)->IsAbsolute = 1;                                        \
		(c)->BitField = 0x02;                                       \
		(c)->Usage = (f)->usage;                                    \
		(c)->DataIndex = (uint16_t)(i);                             \
	} while (0)

EXPORT uint32_t HidP_GetButtonCaps(int type, HIDP_BUTTON_CAPS *caps, uint16_t *len, void *pp)
{
	device_t *d = dev_of_pp(pp);
	if (!d)
		return HIDP_STATUS_INVALID_REPORT_LENGTH;
	int n = type == 0 ? count_fields(d, 1) : 0;
	if (*len < n) {
		*len = (uint16_t)n;
		return HIDP_STATUS_BUFFER_TOO_SMALL;
	}
	for (int i = 0, k = 0; i < d->nfield && k < n; i++) {
		field_t *f = &d->field[i];
		if (!f->button)
			continue;
		FILL_CAP_HEAD(&caps[k], d, f, i);
		k++;
	}
	*len = (uint16_t)n;
	return HIDP_STATUS_SUCCESS;
}

EXPORT uint32_t HidP_GetValueCaps(int type, HIDP_VALUE_CAPS *caps, uint16_t *len, void *pp)
{
	device_t *d = dev_of_pp(pp);
	if (!d)
		return HIDP_STATUS_INVALID_REPORT_LENGTH;
	int n = type == 0 ? count_fields(d, 0) : 0;
	if (*len < n) {
		*len = (uint16_t)n;
		return HIDP_STATUS_BUFFER_TOO_SMALL;
	}
	for (int i = 0, k = 0; i < d->nfield && k < n; i++) {
		field_t *f = &d->field[i];
		if (f->button)
			continue;
		HIDP_VALUE_CAPS *c = &caps[k++];
		FILL_CAP_HEAD(c, d, f, i);
		c->BitSize = f->size;
		c->ReportCount = 1;
		c->LogicalMin = c->PhysicalMin = f->lmin;
		c->LogicalMax = c->PhysicalMax = f->lmax;
	}
	*len = (uint16_t)n;
	return HIDP_STATUS_SUCCESS;
}

static uint32_t check_report(device_t *d, int type, const uint8_t *report, uint32_t len)
{
	if (!d)
		return HIDP_STATUS_INVALID_REPORT_LENGTH;
	if (type != 0)
		return HIDP_STATUS_USAGE_NOT_FOUND;
	if (len != d->report_len)
		return HIDP_STATUS_INVALID_REPORT_LENGTH;
	if (report[0] != d->report_id)
		return HIDP_STATUS_INCOMPATIBLE_REPORT_ID;
	return HIDP_STATUS_SUCCESS;
}

EXPORT uint32_t HidP_GetUsageValue(int type, uint16_t page, uint16_t coll, uint16_t usage, uint32_t *value,
                                   void *pp, const uint8_t *report, uint32_t len)
{
	device_t *d = dev_of_pp(pp);
	uint32_t st = check_report(d, type, report, len);
	if (st != HIDP_STATUS_SUCCESS)
		return st;
	for (int i = 0; i < d->nfield; i++) {
		field_t *f = &d->field[i];
		if (!f->button && f->page == page && f->usage == usage && coll_matches(coll, f->coll)) {
			*value = get_bits(report, f->bit, f->size);
			return HIDP_STATUS_SUCCESS;
		}
	}
	return HIDP_STATUS_USAGE_NOT_FOUND;
}

/* Buttons that are on, of one page (or of every page when all_pages), in one collection. */
static uint32_t buttons_on(int type, int all_pages, uint16_t page, uint16_t coll, USAGE_AND_PAGE *on,
                           uint32_t *n, void *pp, const uint8_t *report, uint32_t len)
{
	device_t *d = dev_of_pp(pp);
	uint32_t st = check_report(d, type, report, len);
	if (st != HIDP_STATUS_SUCCESS)
		return st;
	*n = 0;
	for (int i = 0; i < d->nfield; i++) {
		field_t *f = &d->field[i];
		if (f->button && (all_pages || f->page == page) && coll_matches(coll, f->coll) &&
		    get_bits(report, f->bit, f->size)) {
			on[*n].Usage = f->usage;
			on[*n].UsagePage = f->page;
			(*n)++;
		}
	}
	return HIDP_STATUS_SUCCESS;
}

EXPORT uint32_t HidP_GetUsages(int type, uint16_t page, uint16_t coll, uint16_t *list, uint32_t *len,
                               void *pp, const uint8_t *report, uint32_t rlen)
{
	USAGE_AND_PAGE on[32];
	uint32_t n;
	uint32_t st = buttons_on(type, 0, page, coll, on, &n, pp, report, rlen);
	if (st != HIDP_STATUS_SUCCESS)
		return st;
	for (uint32_t i = 0; i < n && i < *len; i++)
		list[i] = on[i].Usage;
	st = n > *len ? HIDP_STATUS_BUFFER_TOO_SMALL : HIDP_STATUS_SUCCESS;
	*len = n;
	return st;
}

EXPORT uint32_t HidP_GetUsagesEx(int type, uint16_t coll, USAGE_AND_PAGE *list, uint32_t *len,
                                 void *pp, const uint8_t *report, uint32_t rlen)
{
	USAGE_AND_PAGE on[32];
	uint32_t n;
	uint32_t st = buttons_on(type, 1, 0, coll, on, &n, pp, report, rlen);
	if (st != HIDP_STATUS_SUCCESS)
		return st;
	for (uint32_t i = 0; i < n && i < *len; i++)
		list[i] = on[i];
	st = n > *len ? HIDP_STATUS_BUFFER_TOO_SMALL : HIDP_STATUS_SUCCESS;
	*len = n;
	return st;
}

/* ---------------------------------------------------------------- setupapi.dll */

typedef struct {
	uint32_t cbSize;
	uint8_t InterfaceClassGuid[16];
	uint32_t Flags;
	uintptr_t Reserved;
} SP_DEVICE_INTERFACE_DATA;

typedef struct {
	uint32_t cbSize;
	uint8_t ClassGuid[16];
	uint32_t DevInst;
	uintptr_t Reserved;
} SP_DEVINFO_DATA;

/* GUID_DEVINTERFACE_HID as it lies in memory. */
static const uint8_t hid_guid[16] = { 0xb2, 0x55, 0x1e, 0x4d, 0x6f, 0xf1, 0xcf, 0x11,
                                      0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 };
static int device_info_set;

EXPORT void *SetupDiGetClassDevsW(const uint8_t *guid, const WCHAR *enumerator, void *hwnd, uint32_t flags)
{
	init_devices();
	/* Only the HID interface class has members here. */
	if (!guid || memcmp(guid, hid_guid, 16) != 0 || !(flags & 0x10))
		return (void *)(intptr_t)-1;
	return &device_info_set;
}

EXPORT BOOL SetupDiEnumDeviceInterfaces(void *set, void *devinfo, const uint8_t *guid, uint32_t index,
                                        SP_DEVICE_INTERFACE_DATA *data)
{
	if (set != &device_info_set || index >= NDEV || data->cbSize != sizeof *data)
		return 0;
	memcpy(data->InterfaceClassGuid, guid, 16);
	data->Flags = 1; /* SPINT_ACTIVE */
	data->Reserved = index + 1;
	return 1;
}

EXPORT BOOL SetupDiGetDeviceInterfaceDetailW(void *set, SP_DEVICE_INTERFACE_DATA *data, void *detail,
                                             uint32_t size, uint32_t *required, SP_DEVINFO_DATA *devinfo)
{
	if (set != &device_info_set || !data || data->Reserved < 1 || data->Reserved > NDEV)
		return 0;
	int i = (int)data->Reserved - 1;
	uint32_t need = 4 + (uint32_t)(strlen(dev[i].path) + 1) * 2;
	if (required)
		*required = need;
	if (!detail || size < need || *(uint32_t *)detail != 8)
		return 0;
	to_wide((WCHAR *)((uint8_t *)detail + 4), (size - 4) / 2, dev[i].path);
	if (devinfo) {
		if (devinfo->cbSize != sizeof *devinfo)
			return 0;
		memcpy(devinfo->ClassGuid, hid_guid, 16);
		devinfo->DevInst = (uint32_t)i + 1;
		devinfo->Reserved = (uintptr_t)i + 1;
	}
	return 1;
}

EXPORT BOOL SetupDiGetDeviceRegistryPropertyW(void *set, SP_DEVINFO_DATA *devinfo, uint32_t property,
                                              uint32_t *regtype, uint8_t *buf, uint32_t size, uint32_t *required)
{
	if (set != &device_info_set || !devinfo || devinfo->Reserved < 1 || devinfo->Reserved > NDEV)
		return 0;
	if (property != 0x22) /* SPDRP_INSTALL_STATE, the only property listed */
		return 0;
	if (required)
		*required = 4;
	if (!buf || size < 4)
		return 0;
	if (regtype)
		*regtype = 4; /* REG_DWORD */
	memset(buf, 0, 4); /* CM_INSTALL_STATE_INSTALLED */
	return 1;
}

EXPORT BOOL SetupDiDestroyDeviceInfoList(void *set)
{
	return set == &device_info_set;
}

/* ---------------------------------------------------------------- user32.dll raw input */

#define WM_INPUT 0x00FF
#define RIDEV_REMOVE 0x1
#define RID_INPUT 0x10000003u
#define RID_HEADER 0x10000005u
#define RIDI_DEVICENAME 0x20000007u
#define RIM_TYPEHID 2

typedef struct {
	uint16_t usUsagePage, usUsage;
	uint32_t dwFlags;
	void *hwndTarget;
} RAWINPUTDEVICE;

typedef struct {
	uint32_t dwType, dwSize;
	void *hDevice;
	uintptr_t wParam;
} RAWINPUTHEADER;

#define RING 1024
#define MAX_REPORT 64
typedef struct {
	uint32_t seq;
	int dev;
	uint8_t report[MAX_REPORT];
} packet_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static packet_t ring[RING];
static uint32_t next_seq = 1;
static void *hwnd_for[NDEV];   /* window registered for touch, for pen */
static void *served_hwnd;      /* window the running track was started for */
static pthread_t player;
static int player_started;
static volatile int player_stop;

/* HRAWINPUT is 0x10000 + the packet's sequence number. */
static void post_report(int d, const uint8_t *report)
{
	pthread_mutex_lock(&lock);
	void *hwnd = hwnd_for[d];
	uint32_t seq = next_seq++;
	packet_t *p = &ring[seq % RING];
	p->seq = seq;
	p->dev = d;
	memcpy(p->report, report, dev[d].report_len);
	pthread_mutex_unlock(&lock);
	if (hwnd)
		x11post(hwnd, WM_INPUT, 0 /* RIM_INPUT */, (long)(0x10000 + seq));
}

static uint32_t scaled(device_t *d, uint16_t coll, uint16_t page, uint16_t usage, double v)
{
	for (int i = 0; i < d->nfield; i++) {
		field_t *f = &d->field[i];
		if (f->coll == coll && f->page == page && f->usage == usage) {
			if (v < 0)
				v = 0;
			if (v > 1)
				v = 1;
			return (uint32_t)lround(f->lmin + v * (f->lmax - f->lmin));
		}
	}
	return 0;
}

/* A touch frame of n contacts: the first report carries the contact count, the next ones (when
 * more contacts than one report holds) a count of 0. */
static void play_touch(double *c, int n, uint32_t ms)
{
	device_t *d = &dev[TOUCH];
	int reports = n > FINGERS_PER_REPORT ? (n + FINGERS_PER_REPORT - 1) / FINGERS_PER_REPORT : 1;
	for (int r = 0; r < reports; r++) {
		uint8_t rep[MAX_REPORT] = { 0 };
		rep[0] = d->report_id;
		for (int s = 0; s < FINGERS_PER_REPORT; s++) {
			int k = r * FINGERS_PER_REPORT + s;
			if (k >= n)
				break;
			uint16_t coll = (uint16_t)(1 + s);
			set_value(d, rep, coll, PAGE_DIGITIZER, 0x51, (uint32_t)c[4 * k]);
			set_value(d, rep, coll, PAGE_DIGITIZER, 0x42, c[4 * k + 1] != 0);
			set_value(d, rep, coll, PAGE_DESKTOP, 0x30, scaled(d, coll, PAGE_DESKTOP, 0x30, c[4 * k + 2]));
			set_value(d, rep, coll, PAGE_DESKTOP, 0x31, scaled(d, coll, PAGE_DESKTOP, 0x31, c[4 * k + 3]));
		}
		set_value(d, rep, 0, PAGE_DIGITIZER, 0x56, (ms * 10) & 0xFFFF); /* 100 us units */
		set_value(d, rep, 0, PAGE_DIGITIZER, 0x54, r == 0 ? (uint32_t)n : 0);
		post_report(TOUCH, rep);
	}
}

static void play_pen(double *v, int n)
{
	device_t *d = &dev[PEN];
	uint8_t rep[MAX_REPORT] = { 0 };
	if (n < 5)
		return;
	rep[0] = d->report_id;
	set_value(d, rep, 1, PAGE_DIGITIZER, 0x42, v[0] != 0);
	set_value(d, rep, 1, PAGE_DIGITIZER, 0x32, v[1] != 0);
	set_value(d, rep, 1, PAGE_DESKTOP, 0x30, scaled(d, 1, PAGE_DESKTOP, 0x30, v[2]));
	set_value(d, rep, 1, PAGE_DESKTOP, 0x31, scaled(d, 1, PAGE_DESKTOP, 0x31, v[3]));
	set_value(d, rep, 1, PAGE_DIGITIZER, 0x30, scaled(d, 1, PAGE_DIGITIZER, 0x30, v[4]));
	set_value(d, rep, 1, PAGE_DIGITIZER, 0x3D, 9000); /* upright */
	set_value(d, rep, 1, PAGE_DIGITIZER, 0x3E, 9000);
	post_report(PEN, rep);
}

static double now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

static void *play_track(void *arg)
{
	const char *name = getenv("DRAWING_TRACK");
	FILE *f = name ? fopen(name, "r") : NULL;
	if (!f || !x11post_open()) {
		if (f)
			fclose(f);
		return NULL;
	}
	double start = now_ms();
	char line[4096];
	while (!player_stop && fgets(line, sizeof line, f)) {
		char kind[16];
		unsigned ms;
		int used;
		if (sscanf(line, "%u %15s%n", &ms, kind, &used) < 2)
			continue;
		double v[4 * MAX_CONTACTS + 8];
		int n = 0;
		char *s = line + used, *end;
		for (double val; n < (int)(sizeof v / sizeof v[0]) && (val = strtod(s, &end), end != s); s = end)
			v[n++] = val;
		while (!player_stop && now_ms() < start + ms)
			nanosleep(&(struct timespec){ 0, 2000000 }, NULL);
		if (player_stop)
			break;
		if (strcmp(kind, "touch") == 0)
			play_touch(v, n / 4 > MAX_CONTACTS ? MAX_CONTACTS : n / 4, ms);
		else if (strcmp(kind, "pen") == 0)
			play_pen(v, n);
	}
	fclose(f);
	return NULL;
}

static void stop_player(void)
{
	if (player_started) {
		player_stop = 1;
		pthread_join(player, NULL);
		player_started = 0;
	}
	served_hwnd = NULL;
}

EXPORT BOOL RegisterRawInputDevices(const RAWINPUTDEVICE *devices, uint32_t count, uint32_t size)
{
	init_devices();
	if (size != sizeof(RAWINPUTDEVICE))
		return 0;
	pthread_mutex_lock(&lock);
	for (uint32_t i = 0; i < count; i++) {
		const RAWINPUTDEVICE *r = &devices[i];
		int d = r->usUsagePage != PAGE_DIGITIZER ? -1 : r->usUsage == 0x04 ? TOUCH : r->usUsage == 0x02 ? PEN : -1;
		if (d < 0)
			continue;
		hwnd_for[d] = (r->dwFlags & RIDEV_REMOVE) ? NULL : r->hwndTarget;
	}
	void *hwnd = hwnd_for[TOUCH] ? hwnd_for[TOUCH] : hwnd_for[PEN];
	pthread_mutex_unlock(&lock);

	if (hwnd != served_hwnd) {
		stop_player();
		if (hwnd) {
			served_hwnd = hwnd;
			player_stop = 0;
			player_started = pthread_create(&player, NULL, play_track, NULL) == 0;
		}
	}
	return 1;
}

EXPORT uint32_t GetRawInputData(void *hraw, uint32_t command, void *data, uint32_t *size, uint32_t header_size)
{
	if (header_size != sizeof(RAWINPUTHEADER) || (command != RID_INPUT && command != RID_HEADER))
		return (uint32_t)-1;
	intptr_t h = (intptr_t)hraw - 0x10000;
	pthread_mutex_lock(&lock);
	packet_t p = ring[(uint32_t)h % RING];
	pthread_mutex_unlock(&lock);
	if (h <= 0 || p.seq != (uint32_t)h)
		return (uint32_t)-1;

	uint32_t len = dev[p.dev].report_len;
	uint32_t total = command == RID_HEADER ? sizeof(RAWINPUTHEADER) : sizeof(RAWINPUTHEADER) + 8 + len;
	if (!data) {
		*size = total;
		return 0;
	}
	if (*size < total)
		return (uint32_t)-1;
	RAWINPUTHEADER hdr = { RIM_TYPEHID, sizeof(RAWINPUTHEADER) + 8 + len,
	                       (void *)(intptr_t)(0x5000 + p.dev), 0 };
	memcpy(data, &hdr, sizeof hdr);
	if (command == RID_INPUT) {
		uint32_t hid[2] = { len, 1 }; /* dwSizeHid, dwCount */
		memcpy((uint8_t *)data + sizeof hdr, hid, sizeof hid);
		memcpy((uint8_t *)data + sizeof hdr + sizeof hid, p.report, len);
	}
	return total;
}

/* For RIDI_DEVICENAME the size is in characters. */
EXPORT uint32_t GetRawInputDeviceInfoW(void *hdevice, uint32_t command, WCHAR *data, uint32_t *size)
{
	int i = dev_of_handle((intptr_t)hdevice, 0x5000);
	if (i < 0 || command != RIDI_DEVICENAME)
		return (uint32_t)-1;
	uint32_t need = (uint32_t)strlen(dev[i].path) + 1;
	if (!data) {
		*size = need;
		return 0;
	}
	if (*size < need) {
		*size = need;
		return (uint32_t)-1;
	}
	to_wide(data, need, dev[i].path);
	return need;
}
