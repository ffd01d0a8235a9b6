/* Stand-in for the EM9118 board's Windows driver (EM9118_3.dll / EM9118_4.dll), which is not
 * here: one export for each function that EM9118Wapper3 and EM9118Wapper4 declare, with C
 * types that match them. It holds the settings of one plain board in memory, with no device
 * behind it:
 * - create gives a handle, connects give 0 (a command connect fails on an IP string that is
 *   not a dotted address); every other call gives 0;
 * - what is set reads back: digital IO, PWM's real frequency and duty (equal to the request),
 *   the channels that go into the FIFO, and the FIFO channel counts and group byte count;
 *   DA, IO direction and the AD, trigger and counter modes are taken and not kept;
 * - counters and encoders stand still at 0;
 * - AD input n (1..6) holds the fixed code 0x8000 + n * 0x800; a code is worth
 *   (code - 0x8000) * 10 / 32768 V (range +-10 V);
 * - buffered sampling repeats one group while started: the AD codes of the channels in the
 *   FIFO (2 bytes each, little-endian), then the counters (4 bytes each), the encoders
 *   (4 bytes each) and, when IO is in the FIFO, the digital inputs (2 bytes).
 * Built with gcc as a shared library under both file names (see the test project). */
#include <arpa/inet.h>
#include <string.h>

#define AD_COUNT 6
#define CT_COUNT 2
#define EC_COUNT 2
#define IO_COUNT 16

static unsigned char io_status[IO_COUNT], io_in_fifo;
static int ad_in_fifo[AD_COUNT], ct_in_fifo[CT_COUNT], ec_in_fifo[EC_COUNT];
static int running;
static double ct_base_ms[CT_COUNT];

static unsigned short ad_code(int ch) { return (unsigned short)(0x8000 + ch * 0x800); }
static double ad_value(unsigned short code) { return (code - 0x8000) * 10.0 / 32768; }
static int count_of(const int *flags, int n) { int c = 0; while (n--) c += flags[n] != 0; return c; }

int EM9118_GetFifoAdChCount(int dev) { return count_of(ad_in_fifo, AD_COUNT); }
int EM9118_GetFifoCtChCount(int dev) { return count_of(ct_in_fifo, CT_COUNT); }
int EM9118_GetFifoEcChCount(int dev) { return count_of(ec_in_fifo, EC_COUNT); }
static int group_bytes(void)
{
    return 2 * EM9118_GetFifoAdChCount(0) + 4 * EM9118_GetFifoCtChCount(0)
        + 4 * EM9118_GetFifoEcChCount(0) + (io_in_fifo ? 2 : 0);
}

int EM9118_DeviceCreate(void) { return 1; }
void EM9118_DeviceClose(int dev) { running = 0; }
void EM9118_CmdClose(int dev, int timeout) { }
void EM9118_DataClose(int dev, int timeout) { }
int EM9118_CmdConnect(int dev, const char *ip, int ipBC, int port, int timeout)
{
    struct in_addr addr;
    return ip != NULL && inet_aton(ip, &addr) ? 0 : -1;
}
int EM9118_DataConnect(int dev, int dataPort, int timeout) { return 0; }

int EM9118_PwmSetPulse(int dev, int ch, double freq, double duty, double *realFreq, double *realDuty, int timeout)
{
    *realFreq = freq;
    *realDuty = duty;
    return 0;
}
int EM9118_PwmStartOrStopAll(int dev, unsigned char startOrStop, int timeout) { return 0; }

int EM9118_EcClear(int dev, int ch, int timeout) { return 0; }
int EM9118_EcReadCodeAll(int dev, int *ab, short *z, int timeout)
{
    memset(ab, 0, EC_COUNT * sizeof *ab);
    memset(z, 0, EC_COUNT * sizeof *z);
    return 0;
}

int EM9118_IoSetDir(int dev, unsigned char *dir, int timeout) { return 0; }
int EM9118_IoSetAll(int dev, unsigned char *status, int timeout) { memcpy(io_status, status, IO_COUNT); return 0; }
int EM9118_IoGetAll(int dev, unsigned char *status, int timeout) { memcpy(status, io_status, IO_COUNT); return 0; }
int EM9118_IoInFifo(int dev, unsigned char isInFifo, int timeout) { io_in_fifo = isInFifo; return 0; }

int EM9118_DaSetOutMode(int dev, int ch, int codeOrVal, int rangeInx, int timeout) { return 0; }
int EM9118_DaSet(int dev, int ch, short value, int timeout) { return 0; }

/* Both overloads (ushort[] and byte[]) bind here. */
int EM9118_CtSetModeAll(int dev, void *mode, int timeout) { return 0; }
int EM9118_CtSetFreqBase(int dev, int ch, double freqBase_ms, double real_ms, int timeout)
{
    ct_base_ms[ch % CT_COUNT] = freqBase_ms;
    return 0;
}
int EM9118_CtReadCodeAll(int dev, unsigned int *code, int timeout) { memset(code, 0, CT_COUNT * sizeof *code); return 0; }
/* With a base period set the value is a frequency in Hz (counts per period), else the count. */
int EM9118_CtCodeToValue(int dev, int ch, unsigned int code, double *value)
{
    double base = ct_base_ms[ch % CT_COUNT];
    *value = base > 0 ? code * 1000.0 / base : code;
    return 0;
}
int EM9118_CtClear(int dev, int ch, int timeout) { return 0; }

int EM9118_AdSetChRange(int dev, int beginNo, int endNo, int timeout) { return 0; }
int EM9118_AdSetEndMode(int dev, int endMode, int timeout) { return 0; }
int EM9118_AdSetRange(int dev, int rangeInx, int timeout) { return 0; }
int EM9118_AdSetGain(int dev, int gainInx, int timeout) { return 0; }
int EM9118_AdReadOnceCode(int dev, int beginCh, int endCh, unsigned short *code, int timeout)
{
    for (int ch = beginCh; ch <= endCh; ch++) code[ch - beginCh] = ad_code(ch);
    return 0;
}
int EM9118_AdGetValue(int dev, unsigned short *code, int count, double *value)
{
    for (int i = 0; i < count; i++) value[i] = ad_value(code[i]);
    return 0;
}

int EM9118_TriSetSrc(int dev, int triSrc, int timeout) { return 0; }
int EM9118_TriSetMode(int dev, int triMode, int timeout) { return 0; }
int EM9118_HcSetChFreq(int dev, double chFreq, int timeout) { return 0; }
int EM9118_HcSetGroupFreq(int dev, double groupFreq, int timeout) { return 0; }
int EM9118_HcStart(int dev, int clkSrc, int triSrc, int edgeOrLevel, int upOrDown, int timeout) { running = 1; return 0; }
int EM9118_HcStop(int dev, int timeout) { running = 0; return 0; }

static void put(signed char *p, unsigned int v, int bytes) { while (bytes--) { *p++ = (signed char)v; v >>= 8; } }
int EM9118_HcReadData(int dev, int byteCount, signed char *buffer, int *realByteCount, int timeout)
{
    int size = group_bytes(), done = 0;
    while (running && size > 0 && done + size <= byteCount) {
        for (int i = 0; i < AD_COUNT; i++) if (ad_in_fifo[i]) { put(buffer + done, ad_code(i + 1), 2); done += 2; }
        for (int i = 0; i < CT_COUNT; i++) if (ct_in_fifo[i]) { put(buffer + done, 0, 4); done += 4; }
        for (int i = 0; i < EC_COUNT; i++) if (ec_in_fifo[i]) { put(buffer + done, 0, 4); done += 4; }
        if (io_in_fifo) {
            unsigned int bits = 0;
            for (int i = 0; i < IO_COUNT; i++) bits |= (io_status[i] ? 1u : 0u) << i;
            put(buffer + done, bits, 2);
            done += 2;
        }
    }
    *realByteCount = done;
    return 0;
}
int EM9118M_HcFifoStatus(int dev, int *status1, int *status2, int timeout)
{
    *status1 = running;
    *status2 = 0;
    return 0;
}

/* Words of a stream buffer: each group starts with its AD words and, with IO in the FIFO,
 * ends with the IO word. */
static int take_words(unsigned short *words, int count, unsigned short *out, int first, int n)
{
    int size = group_bytes() / 2, got = 0;
    for (int g = 0; size > 0 && g + size <= count; g += size)
        for (int i = 0; i < n; i++) out[got++] = words[g + first + i];
    return got;
}
int EM9118_AdGetCode(int dev, unsigned short *words, int count, unsigned short *code, int *codeCount)
{
    *codeCount = take_words(words, count, code, 0, EM9118_GetFifoAdChCount(0));
    return 0;
}
int EM9118_IoGetCode(int dev, unsigned short *words, int count, unsigned short *code, int *codeCount)
{
    *codeCount = io_in_fifo ? take_words(words, count, code, group_bytes() / 2 - 1, 1) : 0;
    return 0;
}

/* The flags are 4-byte ints (BOOL) for each channel. */
int EM9118_AdChIsInFifo(int dev, int *flags, int timeout) { memcpy(ad_in_fifo, flags, sizeof ad_in_fifo); return 0; }
int EM9118_EcChIsInFifo(int dev, int *flags, int timeout) { memcpy(ec_in_fifo, flags, sizeof ec_in_fifo); return 0; }
int EM9118_CtChIsInFifo(int dev, int *flags, int timeout) { memcpy(ct_in_fifo, flags, sizeof ct_in_fifo); return 0; }
int EM9118_GetFifoGroupByteCount(int dev, int *byteCount) { *byteCount = group_bytes(); return 0; }

/* chinx counts from 0 among the AD channels that are in the FIFO. */
int EM9118_AdChGetCode(int dev, int chinx, unsigned int byteCount, signed char *buffer, short *code, unsigned int codeCount)
{
    int size = group_bytes();
    unsigned int got = 0;
    for (unsigned int g = 0; size > 0 && g + size <= byteCount && got < codeCount; g += size)
        code[got++] = (short)((unsigned char)buffer[g + 2 * chinx] | ((unsigned char)buffer[g + 2 * chinx + 1] << 8));
    return (int)got;
}
int EM9118_AdChBatchCodeToValue(int dev, int ch, short *code, int count, double *value)
{
    for (int i = 0; i < count; i++) value[i] = ad_value((unsigned short)code[i]);
    return 0;
}
