/* Stand-in for the ISO 1745 driver library dch32dll.dll (serial and Ethernet lines, DTR/RTS): the
   functions SytaLin's ISO1745 class imports. A line (COM line id, or host and TCP port) opened gets a
   handle; the devices behind it are an image in memory that keeps each value per device address,
   channel and code, and each function block per address, channel and block type. What is written
   is read back. A handle that is not open, or a device address nothing wrote, gets no answer: -7,
   the timeout the callers test for. A channel or code nothing wrote on a device that answers gives
   -108, the channel error. Block reads take the codes of the block (code & 0xf0) one after another,
   as the callers pick them by position. Direct jobs (dll_ali_dir) are not understood by the image.
   Built into bin/ as libdch32dll.so by SytaLin.csproj, which maps dch32dll.dll to it. */
#include "lines.h"

#define VALUES 4096
#define BLOCKS 64
#define FB_SIZE 606
#define ERR_CHANNEL -108 /* the device has no such channel or code */

typedef struct { short line, addr, channel, code; float v; } VALUE;
typedef struct { short line, addr, channel; unsigned char typ, data[FB_SIZE]; } BLOCK;

static short dtr[LINES], rts[LINES];
static VALUE values[VALUES];
static BLOCK blocks[BLOCKS];
static int nValues, nBlocks;

static int device_known(int line, short addr) {
    int i;
    for (i = 0; i < nValues; i++) if (values[i].line == line && values[i].addr == addr) return 1;
    for (i = 0; i < nBlocks; i++) if (blocks[i].line == line && blocks[i].addr == addr) return 1;
    return 0;
}
static VALUE *find(int line, short addr, short channel, short code) {
    int i;
    for (i = 0; i < nValues; i++)
        if (values[i].line == line && values[i].addr == addr && values[i].channel == channel && values[i].code == code) return &values[i];
    return 0;
}
static BLOCK *find_block(int line, short addr, short channel, unsigned char typ) {
    int i;
    for (i = 0; i < nBlocks; i++)
        if (blocks[i].line == line && blocks[i].addr == addr && blocks[i].channel == channel && blocks[i].typ == typ) return &blocks[i];
    return 0;
}
/* The line of an open handle whose device at addr answers, or the error. */
static short device(short h, short addr, int *line) {
    *line = line_of(h);
    if (*line < 0 || !device_known(*line, addr)) return ERR_TIMEOUT;
    return 0;
}
/* Values of the codes base+1 .. base+n of a block; 0 where nothing wrote, -108 if nothing at all. */
static short read_block(short h, short addr, short channel, short base, float *out, int n) {
    int line, i, found = 0;
    short rc = device(h, addr, &line);
    if (rc) return rc;
    for (i = 0; i < n; i++) {
        VALUE *v = find(line, addr, channel, base + i + 1);
        out[i] = v ? v->v : 0;
        found |= v != 0;
    }
    return found ? 0 : ERR_CHANNEL;
}

short dll_mpci_open(short line_id, short baud, short nr_bits, short retries, short time_out, short *h_line) {
    return open_com(line_id, h_line);
}
short dll_mpci_openEthernet(const char *szIPAddress, unsigned short usTcpPort, short retries, short time_out, short nType, short *p_h_line) {
    return open_tcp(szIPAddress, usTcpPort, p_h_line);
}
short dll_mpci_close(short h_line) {
    return close_line(h_line);
}
short dll_set_DTR_RTS(short line_id, short bDTR, short bRTS) {
    char name[16];
    int l;
    snprintf(name, sizeof name, "COM%d", line_id + 1);
    for (l = 0; l < LINES && strcmp(lines[l], name); l++);
    if (l == LINES) return ERR_TIMEOUT;
    dtr[l] = bDTR;
    rts[l] = bRTS;
    return 0;
}
short dll_ali_real_read(short h_line, short address, short channel, short code, float *p_v_real_read, short vod) {
    int line;
    VALUE *v;
    short rc = device(h_line, address, &line);
    if (rc) return rc;
    if (!(v = find(line, address, channel, code))) return ERR_CHANNEL;
    *p_v_real_read = v->v;
    return 0;
}
short dll_ali_real_write(short h_line, short address, short channel, short code, float v_real_write, short vod) {
    int line = line_of(h_line);
    VALUE *v;
    if (line < 0) return ERR_TIMEOUT;
    if (!(v = find(line, address, channel, code))) {
        if (nValues == VALUES) return ERR_CHANNEL;
        v = &values[nValues++];
        v->line = line; v->addr = address; v->channel = channel; v->code = code;
    }
    v->v = v_real_write;
    return 0;
}
/* Block of 9 reals (the callers use positions 0..8). */
short dll_ali_block_real_read(short h_line, short address, short channel, short code, float *p_v_block_read, short vod) {
    return read_block(h_line, address, channel, code & 0xf0, p_v_block_read, 9);
}
/* Block 0: two state bytes (codes 1 and 2), a third one and the vod, then 7 reals (codes 3 to 9), as the callers read it. */
short dll_ali_block_0_read(short h_line, short address, short channel, unsigned char *p_v_bl_read, short vod) {
    float v[9];
    int i;
    short rc = read_block(h_line, address, channel, 0, v, 9);
    if (rc) return rc;
    p_v_bl_read[0] = (unsigned char)v[0];
    p_v_bl_read[1] = (unsigned char)v[1];
    p_v_bl_read[2] = 0;
    p_v_bl_read[3] = (unsigned char)vod;
    for (i = 0; i < 7; i++) memcpy(p_v_bl_read + 4 + 4 * i, &v[i + 2], 4);
    return 0;
}
/* A function block: the first byte names the block type; 606 bytes of block come back. */
short dll_ali_fb_read(short h_line, short address, short channel, unsigned char *p_v_fb_read) {
    int line;
    BLOCK *b;
    short rc = device(h_line, address, &line);
    if (rc) return rc;
    if (!(b = find_block(line, address, channel, p_v_fb_read[0]))) return ERR_CHANNEL;
    memcpy(p_v_fb_read, b->data, FB_SIZE);
    return 0;
}
short dll_ali_fb_write(short h_line, short address, short channel, unsigned char *p_v_fb_write) {
    int line = line_of(h_line);
    BLOCK *b;
    if (line < 0) return ERR_TIMEOUT;
    if (!(b = find_block(line, address, channel, p_v_fb_write[0]))) {
        if (nBlocks == BLOCKS) return ERR_CHANNEL;
        b = &blocks[nBlocks++];
        b->line = line; b->addr = address; b->channel = channel; b->typ = p_v_fb_write[0];
    }
    memcpy(b->data, p_v_fb_write, FB_SIZE);
    return 0;
}
short dll_ali_dir(short h_line, short max_length, unsigned char *p_msg_in, const unsigned char *p_msg_out, short *p_rtn_length) {
    *p_rtn_length = 0;
    return line_of(h_line) < 0 ? ERR_TIMEOUT : ERR_CHANNEL;
}
short dll_GetVersionString(unsigned char *retBuffer, short maxChar) {
    return (short)snprintf((char *)retBuffer, maxChar, "dch32dll stand-in 1.0");
}
