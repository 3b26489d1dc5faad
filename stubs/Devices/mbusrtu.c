/* Stand-in for the Modbus driver library MBusRTU.dll (Modbus RTU on a COM line, Modbus TCP): the
   functions SytaLin's Modbus class imports. A line (COM line id, or host and TCP port) opened gets a
   handle; the devices behind it are an image in memory, holding registers and coils per unit
   address. Reads (functions 1 to 4) answer as a Modbus reply does: unit, function, byte count, then
   the data high byte first; function 4 reads the holding registers and 2 the coils. Writes
   (5, 6, 15, 16) go into the image; 23 writes, then reads. What is written is read back. A handle
   that is not open, or a unit nothing wrote, gets no answer: -7, the timeout the callers test for.
   A register or coil nothing wrote gives the Modbus exception 2 (illegal data address), another
   function the exception 1. Built into bin/ as libMBusRTU.so by SytaLin.csproj, which maps
   MBusRTU.dll to it. */
#include "lines.h"
#include <stdlib.h>

#define UNITS 64
#define EX_FUNCTION 1 /* Modbus exception: illegal function */
#define EX_ADDRESS 2  /* Modbus exception: illegal data address */
#define EX_VALUE 3    /* Modbus exception: illegal data value (reply longer than the buffer) */

typedef struct {
    short line, addr;
    unsigned short reg[65536];
    unsigned char regSet[65536], coil[65536], coilSet[65536];
} UNIT;

static UNIT *units[UNITS];

/* The unit at addr behind the line, made when create is set (a write). */
static UNIT *unit(int line, short addr, int create) {
    int i;
    for (i = 0; i < UNITS && units[i]; i++)
        if (units[i]->line == line && units[i]->addr == addr) return units[i];
    if (!create || i == UNITS || !(units[i] = calloc(1, sizeof(UNIT)))) return 0;
    units[i]->line = line;
    units[i]->addr = addr;
    return units[i];
}
static short write_regs(UNIT *u, unsigned short mem, int n, const unsigned char *send) {
    int i;
    for (i = 0; i < n; i++) {
        u->reg[(unsigned short)(mem + i)] = (unsigned short)(send[2 * i] << 8 | send[2 * i + 1]);
        u->regSet[(unsigned short)(mem + i)] = 1;
    }
    return 0;
}
static short read_regs(UNIT *u, unsigned short mem, int n, int maxLen, unsigned char *ret) {
    int i;
    if (3 + 2 * n > maxLen) return EX_VALUE;
    for (i = 0; i < n; i++) if (!u->regSet[(unsigned short)(mem + i)]) return EX_ADDRESS;
    ret[2] = (unsigned char)(2 * n);
    for (i = 0; i < n; i++) {
        ret[3 + 2 * i] = u->reg[(unsigned short)(mem + i)] >> 8;
        ret[4 + 2 * i] = u->reg[(unsigned short)(mem + i)] & 0xff;
    }
    return 0;
}
static short read_coils(UNIT *u, unsigned short mem, int n, int maxLen, unsigned char *ret) {
    int i, bytes = (n + 7) / 8;
    if (3 + bytes > maxLen) return EX_VALUE;
    for (i = 0; i < n; i++) if (!u->coilSet[(unsigned short)(mem + i)]) return EX_ADDRESS;
    ret[2] = (unsigned char)bytes;
    memset(ret + 3, 0, bytes);
    for (i = 0; i < n; i++) if (u->coil[(unsigned short)(mem + i)]) ret[3 + i / 8] |= 1 << (i % 8);
    return 0;
}

short dll_mbus_open(short line_id, int baud, short nr_bits, short parity, short stopbits, short retries, short time_out, short mode, short *h_line) {
    return open_com(line_id, h_line);
}
short dll_mbus_openEthernet(const char *szIPAddress, unsigned short usTcpPort, short retries, short time_out, short mode, short *p_h_line) {
    return open_tcp(szIPAddress, usTcpPort, p_h_line);
}
short dll_mbus_close(short h_line) {
    return close_line(h_line);
}
/* One request: noWords registers (for functions 1, 2, 15: bits) at memAddr; sendBuffer holds the data of a write. */
short dll_mbus_ReadWrite(short h_line, short addr, short func, unsigned short memAddr, short noWords, short maxLen,
                         unsigned char *retBuffer, const unsigned char *sendBuffer) {
    int i, line = line_of(h_line), write = func == 5 || func == 6 || func == 15 || func == 16;
    UNIT *u;
    if (line < 0 || !(u = unit(line, addr, write && sendBuffer))) return ERR_TIMEOUT;
    retBuffer[0] = (unsigned char)addr;
    retBuffer[1] = (unsigned char)func;
    switch (func) {
    case 1: case 2: return read_coils(u, memAddr, noWords, maxLen, retBuffer);
    case 3: case 4: return read_regs(u, memAddr, noWords, maxLen, retBuffer);
    case 5:
        u->coil[memAddr] = sendBuffer[0] || sendBuffer[1];
        u->coilSet[memAddr] = 1;
        return 0;
    case 6: return write_regs(u, memAddr, 1, sendBuffer);
    case 15:
        for (i = 0; i < noWords; i++) {
            u->coil[(unsigned short)(memAddr + i)] = (sendBuffer[i / 8] >> (i % 8)) & 1;
            u->coilSet[(unsigned short)(memAddr + i)] = 1;
        }
        return 0;
    case 16: return write_regs(u, memAddr, noWords, sendBuffer);
    default: return EX_FUNCTION;
    }
}
/* Function 23: writes noWordsSend registers at memAddrSend, then reads noWordsRecv at memAddrRecv. */
short dll_mbus_BlockReadWrite(short h_line, short addr, short func, unsigned short memAddrRecv, short noWordsRecv,
                              unsigned short memAddrSend, short noWordsSend, short maxLen,
                              unsigned char *retBuffer, unsigned char *CountRecv, const unsigned char *sendBuffer) {
    int line = line_of(h_line);
    UNIT *u;
    short rc;
    if (line < 0 || !(u = unit(line, addr, sendBuffer != 0))) return ERR_TIMEOUT;
    if (func != 23) return EX_FUNCTION;
    retBuffer[0] = (unsigned char)addr;
    retBuffer[1] = (unsigned char)func;
    if (sendBuffer) write_regs(u, memAddrSend, noWordsSend, sendBuffer);
    rc = read_regs(u, memAddrRecv, noWordsRecv, maxLen, retBuffer);
    *CountRecv = rc ? 0 : retBuffer[2];
    return rc;
}
short dll_mbus_GetVersionString(unsigned char *retBuffer, short maxChar) {
    return (short)snprintf((char *)retBuffer, maxChar, "MBusRTU stand-in 1.0");
}
