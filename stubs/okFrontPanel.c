/*
 * Stand-in for the native library "okFrontPanel.dll" and the USB FPGA boards it drives, neither of
 * which can be had here. Written for this project from the C# declarations alone; used by the
 * tests and the example only, never part of the library's build. Plain C, one file.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

void okFrontPanelDLL_GetVersion(char *date, char *time)
{
	strcpy(date, __DATE__);
	strcpy(time, __TIME__);
}

/* Clock PLLs: settings kept in plain structs, frequencies worked out from them. */

#define DIV(a, b) ((b) != 0 ? (a) / (b) : 0.0)
#define PLL_OK(n) ((n) >= 0 && (n) < 3)
#define OUT_OK(n) ((n) >= 0 && (n) < 6)

struct pll22150 {
	double ref, capload;
	int extosc, p, q;
	int divsrc[2], divn[2];
	int outsrc[6], outen[6];
};

void *okPLL22150_Construct(void) { return calloc(1, sizeof(struct pll22150)); }
void okPLL22150_Destruct(struct pll22150 *o) { free(o); }
void okPLL22150_SetCrystalLoad(struct pll22150 *o, double capload) { o->capload = capload; }
void okPLL22150_SetReference(struct pll22150 *o, double freq, int extosc) { o->ref = freq; o->extosc = extosc; }
double okPLL22150_GetReference(struct pll22150 *o) { return o->ref; }
int okPLL22150_GetVCOP(struct pll22150 *o) { return o->p; }
int okPLL22150_GetVCOQ(struct pll22150 *o) { return o->q; }
double okPLL22150_GetVCOFrequency(struct pll22150 *o) { return DIV(o->ref * o->p, o->q); }
void okPLL22150_SetDiv1(struct pll22150 *o, int divsrc, int n) { o->divsrc[0] = divsrc; o->divn[0] = n; }
void okPLL22150_SetDiv2(struct pll22150 *o, int divsrc, int n) { o->divsrc[1] = divsrc; o->divn[1] = n; }
int okPLL22150_GetDiv1Source(struct pll22150 *o) { return o->divsrc[0]; }
int okPLL22150_GetDiv2Source(struct pll22150 *o) { return o->divsrc[1]; }
int okPLL22150_GetDiv1Divider(struct pll22150 *o) { return o->divn[0]; }
int okPLL22150_GetDiv2Divider(struct pll22150 *o) { return o->divn[1]; }

int okPLL22150_SetVCOParameters(struct pll22150 *o, int p, int q)
{
	if (p < 1 || q < 1)
		return 0;
	o->p = p;
	o->q = q;
	return 1;
}

void okPLL22150_SetOutputSource(struct pll22150 *o, int output, int clksrc)
{
	if (OUT_OK(output))
		o->outsrc[output] = clksrc;
}

void okPLL22150_SetOutputEnable(struct pll22150 *o, int output, int enable)
{
	if (OUT_OK(output))
		o->outen[output] = enable;
}

int okPLL22150_GetOutputSource(struct pll22150 *o, int output)
{
	return OUT_OK(output) ? o->outsrc[output] : 0;
}

int okPLL22150_IsOutputEnabled(struct pll22150 *o, int output)
{
	return OUT_OK(output) ? o->outen[output] : 0;
}

/* Divider k's input: the VCO when its source is ok_DivSrc_VCO (1), else the reference. */
static double div_input(struct pll22150 *o, int k)
{
	return o->divsrc[k] == 1 ? okPLL22150_GetVCOFrequency(o) : o->ref;
}

double okPLL22150_GetOutputFrequency(struct pll22150 *o, int output)
{
	if (!OUT_OK(output))
		return 0;
	switch (o->outsrc[output]) {
	case 0: return o->ref;
	case 1: return DIV(div_input(o, 0), o->divn[0]);
	case 2: return div_input(o, 0) / 2;
	case 3: return div_input(o, 0) / 3;
	case 4: return DIV(div_input(o, 1), o->divn[1]);
	case 5: return div_input(o, 1) / 2;
	case 6: return div_input(o, 1) / 4;
	}
	return 0;
}

void okPLL22150_GetProgrammingInfo(struct pll22150 *o, char *buf)
{
	int n = sprintf(buf, "22150 %.17g %.17g %d %d %d %d %d %d %d", o->ref, o->capload, o->extosc,
		o->p, o->q, o->divsrc[0], o->divn[0], o->divsrc[1], o->divn[1]);
	for (int i = 0; i < 6; i++)
		n += sprintf(buf + n, " %d %d", o->outsrc[i], o->outen[i]);
}

void okPLL22150_InitFromProgrammingInfo(struct pll22150 *o, char *buf)
{
	struct pll22150 t;
	int n, k;
	if (sscanf(buf, "22150 %lf %lf %d %d %d %d %d %d %d%n", &t.ref, &t.capload, &t.extosc,
		&t.p, &t.q, &t.divsrc[0], &t.divn[0], &t.divsrc[1], &t.divn[1], &n) != 9)
		return;
	for (int i = 0; i < 6; i++, n += k)
		if (sscanf(buf + n, " %d %d%n", &t.outsrc[i], &t.outen[i], &k) != 2)
			return;
	if (buf[n] == 0)
		*o = t;
}

struct pll22393 {
	double ref, capload;
	int p[3], q[3], en[3], lf[3];
	int div[6], src[6], outen[6];
};

void *okPLL22393_Construct(void) { return calloc(1, sizeof(struct pll22393)); }
void okPLL22393_Destruct(struct pll22393 *o) { free(o); }
void okPLL22393_SetCrystalLoad(struct pll22393 *o, double capload) { o->capload = capload; }
void okPLL22393_SetReference(struct pll22393 *o, double freq) { o->ref = freq; }
double okPLL22393_GetReference(struct pll22393 *o) { return o->ref; }

int okPLL22393_SetPLLParameters(struct pll22393 *o, int n, int p, int q, int enable)
{
	if (!PLL_OK(n) || p < 1 || q < 1)
		return 0;
	o->p[n] = p;
	o->q[n] = q;
	o->en[n] = enable;
	return 1;
}

int okPLL22393_SetPLLLF(struct pll22393 *o, int n, int lf)
{
	if (!PLL_OK(n))
		return 0;
	o->lf[n] = lf;
	return 1;
}

int okPLL22393_SetOutputDivider(struct pll22393 *o, int n, int div)
{
	if (!OUT_OK(n) || div < 1)
		return 0;
	o->div[n] = div;
	return 1;
}

/* Members of ok_ClockSource_22393: Ref = 0, then PLL0_0 = 2 to PLL2_180 = 7. */
int okPLL22393_SetOutputSource(struct pll22393 *o, int n, int clksrc)
{
	if (!OUT_OK(n) || clksrc < 0 || clksrc == 1 || clksrc > 7)
		return 0;
	o->src[n] = clksrc;
	return 1;
}

void okPLL22393_SetOutputEnable(struct pll22393 *o, int n, int enable)
{
	if (OUT_OK(n))
		o->outen[n] = enable;
}

int okPLL22393_GetPLLP(struct pll22393 *o, int n) { return PLL_OK(n) ? o->p[n] : 0; }
int okPLL22393_GetPLLQ(struct pll22393 *o, int n) { return PLL_OK(n) ? o->q[n] : 0; }
int okPLL22393_IsPLLEnabled(struct pll22393 *o, int n) { return PLL_OK(n) ? o->en[n] : 0; }
int okPLL22393_GetOutputDivider(struct pll22393 *o, int n) { return OUT_OK(n) ? o->div[n] : 0; }
int okPLL22393_GetOutputSource(struct pll22393 *o, int n) { return OUT_OK(n) ? o->src[n] : 0; }
int okPLL22393_IsOutputEnabled(struct pll22393 *o, int n) { return OUT_OK(n) ? o->outen[n] : 0; }

double okPLL22393_GetPLLFrequency(struct pll22393 *o, int n)
{
	return PLL_OK(n) && o->en[n] ? DIV(o->ref * o->p[n], o->q[n]) : 0;
}

double okPLL22393_GetOutputFrequency(struct pll22393 *o, int n)
{
	if (!OUT_OK(n))
		return 0;
	double in = o->src[n] == 0 ? o->ref : okPLL22393_GetPLLFrequency(o, (o->src[n] - 2) / 2);
	return DIV(in, o->div[n]);
}

void okPLL22393_GetProgrammingInfo(struct pll22393 *o, char *buf)
{
	int n = sprintf(buf, "22393 %.17g %.17g", o->ref, o->capload);
	for (int i = 0; i < 3; i++)
		n += sprintf(buf + n, " %d %d %d %d", o->p[i], o->q[i], o->en[i], o->lf[i]);
	for (int i = 0; i < 6; i++)
		n += sprintf(buf + n, " %d %d %d", o->div[i], o->src[i], o->outen[i]);
}

void okPLL22393_InitFromProgrammingInfo(struct pll22393 *o, char *buf)
{
	struct pll22393 t;
	int n, k;
	if (sscanf(buf, "22393 %lf %lf%n", &t.ref, &t.capload, &n) != 2)
		return;
	for (int i = 0; i < 3; i++, n += k)
		if (sscanf(buf + n, " %d %d %d %d%n", &t.p[i], &t.q[i], &t.en[i], &t.lf[i], &k) != 4)
			return;
	for (int i = 0; i < 6; i++, n += k)
		if (sscanf(buf + n, " %d %d %d%n", &t.div[i], &t.src[i], &t.outen[i], &k) != 3)
			return;
	if (buf[n] == 0)
		*o = t;
}

/*
 * Boards on USB, with no USB. The attached boards come from the setting OKFP_BOARDS:
 * comma-separated "model:serial" entries, model an ok_BoardModel number. It is read where it is
 * needed; all other state lives in the object that okUsbFrontPanel_Construct gives.
 */

enum { ok_NoError = 0, ok_Failed = -1, ok_Timeout = -2, ok_InvalidBitstream = -6,
	ok_FileError = -7, ok_DeviceNotOpen = -8, ok_InvalidEndpoint = -9,
	ok_InvalidBlockSize = -10, ok_I2CNack = -13 };

/* The firmware version that every stand-in board reports. */
#define FIRMWARE_MAJOR_VERSION 3
#define FIRMWARE_MINOR_VERSION 1

/* The loopback design that an open board runs: cleared by a reset and by each configuration. */
struct design {
	int wirein[32], wiresent[32], wireout[32];
	unsigned int fired[32], seen[32];
	char *queue[32];
	int64_t queued[32];
};

struct panel {
	int open, model, configured, async, timeout, interval;
	char serial[256], id[256];
	struct design d;
	int64_t last;
	char i2c[128][256], i2cwritten[128];
	struct pll22150 pll22150[2]; /* current, EEPROM */
	struct pll22393 pll22393[2];
};

static void clear_design(struct panel *f)
{
	for (int i = 0; i < 32; i++)
		free(f->d.queue[i]);
	memset(&f->d, 0, sizeof f->d);
}

/* Finds entry num of OKFP_BOARDS and gives its model and its serial, cut to len-1 characters. */
static int board_entry(int num, int *model, char *serial, int len)
{
	const char *s = getenv("OKFP_BOARDS");
	if (s == NULL || *s == 0)
		return 0;
	for (int i = 0; ; i++) {
		const char *end = strchr(s, ',');
		int n = end ? (int)(end - s) : (int)strlen(s);
		if (i == num) {
			const char *colon = memchr(s, ':', n);
			int from = colon ? (int)(colon - s) + 1 : n;
			if (n - from > len - 1)
				n = from + len - 1;
			*model = atoi(s);
			memcpy(serial, s + from, n - from);
			serial[n - from] = 0;
			return 1;
		}
		if (end == NULL)
			return 0;
		s = end + 1;
	}
}

void *okUsbFrontPanel_Construct(void) { return calloc(1, sizeof(struct panel)); }

void *okUsbFrontPanel_Destruct(struct panel *f)
{
	clear_design(f);
	free(f);
	return NULL;
}

int okUsbFrontPanel_GetDeviceCount(struct panel *f)
{
	int n = 0, model;
	char serial[256];
	while (board_entry(n, &model, serial, sizeof serial))
		n++;
	return n;
}

int okUsbFrontPanel_GetDeviceListModel(struct panel *f, int num)
{
	int model;
	char serial[256];
	return board_entry(num, &model, serial, sizeof serial) ? model : 0;
}

void okUsbFrontPanel_GetDeviceListSerial(struct panel *f, int num, char *buf, int len)
{
	int model;
	if (!board_entry(num, &model, buf, len))
		buf[0] = 0;
}

/* null or "" opens the first entry; the state starts afresh at each open. */
int okUsbFrontPanel_OpenBySerial(struct panel *f, char *serial)
{
	int model;
	char found[256];
	clear_design(f);
	memset(f, 0, sizeof *f);
	for (int i = 0; board_entry(i, &model, found, sizeof found); i++) {
		if (serial == NULL || serial[0] == 0 || strcmp(serial, found) == 0) {
			f->open = 1;
			f->model = model;
			strcpy(f->serial, found);
			return ok_NoError;
		}
	}
	return ok_DeviceNotOpen;
}

int okUsbFrontPanel_IsOpen(struct panel *f) { return f->open; }
int okUsbFrontPanel_GetBoardModel(struct panel *f) { return f->model; }
void okUsbFrontPanel_GetSerialNumber(struct panel *f, char *buf) { strcpy(buf, f->serial); }
void okUsbFrontPanel_GetDeviceID(struct panel *f, char *buf) { strcpy(buf, f->id); }
int okUsbFrontPanel_GetDeviceMajorVersion(struct panel *f) { return f->open ? FIRMWARE_MAJOR_VERSION : -1; }
int okUsbFrontPanel_GetDeviceMinorVersion(struct panel *f) { return f->open ? FIRMWARE_MINOR_VERSION : -1; }
int okUsbFrontPanel_IsHighSpeed(struct panel *f) { return f->open; }
int okUsbFrontPanel_Has16BitHostInterface(struct panel *f) { return f->open; }
int okUsbFrontPanel_IsFrontPanel3Supported(struct panel *f) { return f->open; }
int okUsbFrontPanel_IsFrontPanelEnabled(struct panel *f) { return f->configured; }
void okUsbFrontPanel_EnableAsynchronousTransfers(struct panel *f, int enable) { f->async = enable; }
void okUsbFrontPanel_SetTimeout(struct panel *f, int timeout) { f->timeout = timeout; }

void okUsbFrontPanel_SetDeviceID(struct panel *f, char *strID)
{
	if (f->open)
		snprintf(f->id, sizeof f->id, "%s", strID);
}

int okUsbFrontPanel_ConfigureFPGAFromMemory(struct panel *f, char *data, int64_t length)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (data == NULL || length <= 0)
		return ok_InvalidBitstream;
	clear_design(f);
	f->configured = 1;
	return ok_NoError;
}

int okUsbFrontPanel_ConfigureFPGA(struct panel *f, char *strFilename)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	FILE *file = fopen(strFilename, "rb");
	if (file == NULL)
		return ok_FileError;
	fseek(file, 0, SEEK_END);
	long length = ftell(file);
	rewind(file);
	char *data = malloc(length > 0 ? length : 1);
	length = (long)fread(data, 1, length, file);
	fclose(file);
	int result = okUsbFrontPanel_ConfigureFPGAFromMemory(f, data, length);
	free(data);
	return result;
}

int okUsbFrontPanel_ResetFPGA(struct panel *f)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	clear_design(f);
	return ok_NoError;
}

/* Wires: wire-out 0x20+i shows wire-in i as last sent. */
int okUsbFrontPanel_SetWireInValue(struct panel *f, int ep, int val, int mask)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (ep < 0x00 || ep > 0x1F)
		return ok_InvalidEndpoint;
	f->d.wirein[ep] = (f->d.wirein[ep] & ~mask) | (val & mask);
	return ok_NoError;
}

void okUsbFrontPanel_UpdateWireIns(struct panel *f)
{
	if (f->open)
		memcpy(f->d.wiresent, f->d.wirein, sizeof f->d.wiresent);
}

void okUsbFrontPanel_UpdateWireOuts(struct panel *f)
{
	if (f->open)
		memcpy(f->d.wireout, f->d.wiresent, sizeof f->d.wireout);
}

int okUsbFrontPanel_GetWireOutValue(struct panel *f, int epAddr)
{
	return f->open && epAddr >= 0x20 && epAddr <= 0x3F ? f->d.wireout[epAddr - 0x20] : 0;
}

/* Triggers: trigger-in ep fires trigger-out ep+0x20. */
int okUsbFrontPanel_ActivateTriggerIn(struct panel *f, int epAddr, int bit)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (epAddr < 0x40 || epAddr > 0x5F)
		return ok_InvalidEndpoint;
	if (bit < 0 || bit > 31)
		return ok_Failed;
	f->d.fired[epAddr - 0x40] |= 1u << bit;
	return ok_NoError;
}

void okUsbFrontPanel_UpdateTriggerOuts(struct panel *f)
{
	if (!f->open)
		return;
	memcpy(f->d.seen, f->d.fired, sizeof f->d.seen);
	memset(f->d.fired, 0, sizeof f->d.fired);
}

int okUsbFrontPanel_IsTriggered(struct panel *f, int epAddr, int mask)
{
	return f->open && epAddr >= 0x60 && epAddr <= 0x7F && (f->d.seen[epAddr - 0x60] & mask) != 0;
}

/* Pipes: pipe-in ep queues bytes that pipe-out ep+0x20 gives back. */
int64_t okUsbFrontPanel_WriteToPipeIn(struct panel *f, int epAddr, int64_t length, char *data)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (epAddr < 0x80 || epAddr > 0x9F)
		return ok_InvalidEndpoint;
	if (length < 0)
		return ok_Failed;
	int i = epAddr - 0x80;
	f->d.queue[i] = realloc(f->d.queue[i], f->d.queued[i] + length + 1);
	memcpy(f->d.queue[i] + f->d.queued[i], data, length);
	f->d.queued[i] += length;
	return f->last = length;
}

int64_t okUsbFrontPanel_ReadFromPipeOut(struct panel *f, int epAddr, int64_t length, char *data)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (epAddr < 0xA0 || epAddr > 0xBF)
		return ok_InvalidEndpoint;
	if (length < 0)
		return ok_Failed;
	int i = epAddr - 0xA0;
	if (f->d.queued[i] < length)
		return ok_Timeout;
	memcpy(data, f->d.queue[i], length);
	memmove(f->d.queue[i], f->d.queue[i] + length, f->d.queued[i] - length);
	f->d.queued[i] -= length;
	return f->last = length;
}

int64_t okUsbFrontPanel_GetLastTransferLength(struct panel *f)
{
	return f->open ? f->last : ok_DeviceNotOpen;
}

int64_t okUsbFrontPanel_WriteToBlockPipeIn(struct panel *f, int epAddr, int blockSize, int64_t length, char *data)
{
	if (f->open && (blockSize <= 0 || length % blockSize != 0))
		return ok_InvalidBlockSize;
	return okUsbFrontPanel_WriteToPipeIn(f, epAddr, length, data);
}

int64_t okUsbFrontPanel_ReadFromBlockPipeOut(struct panel *f, int epAddr, int blockSize, int64_t length, char *data)
{
	if (f->open && (blockSize <= 0 || length % blockSize != 0))
		return ok_InvalidBlockSize;
	return okUsbFrontPanel_ReadFromPipeOut(f, epAddr, length, data);
}

int okUsbFrontPanel_SetBTPipePollingInterval(struct panel *f, int interval)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	f->interval = interval;
	return ok_NoError;
}

/* I2C: each 7-bit address has a 256-byte memory; an address nothing wrote doesn't answer. */
int okUsbFrontPanel_WriteI2C(struct panel *f, int addr, int length, char *data)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (addr < 0 || addr > 127 || length < 0 || length > 256)
		return ok_Failed;
	memcpy(f->i2c[addr], data, length);
	f->i2cwritten[addr] = 1;
	return ok_NoError;
}

int okUsbFrontPanel_ReadI2C(struct panel *f, int addr, int length, char *data)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	if (addr < 0 || addr > 127 || length < 0 || length > 256)
		return ok_Failed;
	if (!f->i2cwritten[addr])
		return ok_I2CNack;
	memcpy(data, f->i2c[addr], length);
	return ok_NoError;
}

/* The board's PLL settings: index 0 is the current one, 1 the one in the EEPROM. */
static int check_pll(struct panel *f, void *pll)
{
	return !f->open ? ok_DeviceNotOpen : pll == NULL ? ok_Failed : ok_NoError;
}

#define PLL_COPY(name, type, to, from) \
	int okUsbFrontPanel_##name(struct panel *f, struct type *pll) \
	{ \
		int r = check_pll(f, pll); \
		if (r == ok_NoError) \
			*to = *from; \
		return r; \
	}

PLL_COPY(GetPLL22150Configuration, pll22150, pll, &f->pll22150[0])
PLL_COPY(SetPLL22150Configuration, pll22150, &f->pll22150[0], pll)
PLL_COPY(GetEepromPLL22150Configuration, pll22150, pll, &f->pll22150[1])
PLL_COPY(SetEepromPLL22150Configuration, pll22150, &f->pll22150[1], pll)
PLL_COPY(GetPLL22393Configuration, pll22393, pll, &f->pll22393[0])
PLL_COPY(SetPLL22393Configuration, pll22393, &f->pll22393[0], pll)
PLL_COPY(GetEepromPLL22393Configuration, pll22393, pll, &f->pll22393[1])
PLL_COPY(SetEepromPLL22393Configuration, pll22393, &f->pll22393[1], pll)

int okUsbFrontPanel_LoadDefaultPLLConfiguration(struct panel *f)
{
	if (!f->open)
		return ok_DeviceNotOpen;
	f->pll22150[0] = f->pll22150[1];
	f->pll22393[0] = f->pll22393[1];
	return ok_NoError;
}
