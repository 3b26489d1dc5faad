/* Stand-in for the Modbus driver library MBusRTU.dll (Modbus RTU on a COM line, Modbus TCP): the
   functions SytaLin's Modbus class imports. A line (COM line id, or host and TCP port) opened gets a
   handle. A line opened with dll_mbus_openEthernet connects to its host and port, and each request
   goes to the device there as Modbus TCP: an MBAP header, then unit, function and data; the device's
   reply (unit, function, then its data) is handed back, an exception reply as its code. A refused
   connection or a missing reply gives -7, the timeout the callers test for; the next request
   connects again. Behind a COM line the devices are an image in memory, holding registers and coils
   per unit address. Reads (functions 1 to 4) answer as a Modbus reply does: unit, function, byte
   count, then the data high byte first; function 4 reads the holding registers and 2 the coils.
   Writes (5, 6, 15, 16) go into the image; 23 writes, then reads. What is written is read back. A
   handle that is not open, or a unit nothing wrote, gets no answer: -7. A register or coil nothing
   wrote gives the Modbus exception 2 (illegal data address), another function the exception 1.
   Built into bin/ as libMBusRTU.so by SytaLin.csproj, which maps MBusRTU.dll to it. */
#include "lines.h"
#include <errno.h>
#include <stdlib.h>
#include <netdb.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

#define UNITS 64
#define EX_FUNCTION 1 /* Modbus exception: illegal function */
#define EX_ADDRESS 2  /* Modbus exception: illegal data address */
#define EX_VALUE 3    /* Modbus exception: illegal data value (reply longer than the buffer) */
#define PDU 272       /* room for a request or reply: unit, function, up to 11 bytes, a byte count of data */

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

static int fd[HANDLES];        /* socket + 1 of an Ethernet handle's connection, 0 when none */
static short wait_ms[HANDLES]; /* the handle's timeout for a reply */

static long now_ms(void) {
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000L + t.tv_nsec / 1000000;
}
/* Whether a call on handle h begun at start (now_ms) that failed is made again: a signal (Mono's
   garbage collector signals every thread) interrupted it within the handle's timeout. */
static int again(short h, long start) {
    return errno == EINTR && (wait_ms[h] <= 0 || now_ms() - start < wait_ms[h]);
}
/* Connects the handle's line "host:port": the socket, or -1. */
static int connect_line(short h) {
    char name[64], *colon;
    struct addrinfo hints = {0}, *ai, *a;
    struct timeval tv = { wait_ms[h] / 1000, wait_ms[h] % 1000 * 1000 };
    int s = -1, r;
    long start = now_ms();
    snprintf(name, sizeof name, "%s", lines[line_of(h)]);
    colon = strrchr(name, ':');
    *colon = 0;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(name, colon + 1, &hints, &ai)) return -1;
    for (a = ai; a && s < 0; a = a->ai_next) {
        if ((s = socket(a->ai_family, SOCK_STREAM, 0)) < 0) continue;
        setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
        setsockopt(s, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv); /* also bounds the connect */
        /* again after a signal: on Linux a connect under way is then waited for once more */
        while ((r = connect(s, a->ai_addr, a->ai_addrlen)) && again(h, start));
        if (r && errno != EISCONN) {
            close(s);
            s = -1;
        }
    }
    freeaddrinfo(ai);
    return s;
}
/* Sends (out set) or receives n bytes on handle h's connection: 0, or -1 on a timeout or a closed connection. */
static int io_all(short h, unsigned char *p, int n, int out) {
    int r;
    long start = now_ms();
    for (; n > 0; p += r, n -= r)
        while ((r = out ? send(fd[h] - 1, p, n, MSG_NOSIGNAL) : recv(fd[h] - 1, p, n, 0)) <= 0)
            if (r == 0 || !again(h, start)) return -1;
    return 0;
}
/* One Modbus TCP exchange on an Ethernet handle: pdu (unit, function, data) behind an MBAP header;
   the reply, from its unit on, into ret. */
static short exchange(short h, const unsigned char *pdu, int n, short maxLen, unsigned char *ret) {
    unsigned char b[6 + PDU] = { 0, 1, 0, 0, n >> 8, n & 0xff }; /* transaction 1, protocol 0, length */
    int len;
    memcpy(b + 6, pdu, n);
    if (!fd[h]) fd[h] = connect_line(h) + 1;
    if (!fd[h] || io_all(h, b, 6 + n, 1) || io_all(h, b, 6, 0)
        || (len = b[4] << 8 | b[5]) < 3 || len > PDU || io_all(h, b + 6, len, 0)) {
        if (fd[h]) close(fd[h] - 1);
        fd[h] = 0;
        return ERR_TIMEOUT;
    }
    if (b[7] & 0x80) return b[8];
    if (len > maxLen) return EX_VALUE;
    memcpy(ret, b + 6, len);
    return 0;
}

short dll_mbus_open(short line_id, int baud, short nr_bits, short parity, short stopbits, short retries, short time_out, short mode, short *h_line) {
    return open_com(line_id, h_line);
}
short dll_mbus_openEthernet(const char *szIPAddress, unsigned short usTcpPort, short retries, short time_out, short mode, short *p_h_line) {
    short rc = open_tcp(szIPAddress, usTcpPort, p_h_line);
    if (rc) return rc;
    wait_ms[*p_h_line] = time_out;
    if ((fd[*p_h_line] = connect_line(*p_h_line) + 1)) return 0;
    close_line(*p_h_line);
    return ERR_TIMEOUT;
}
short dll_mbus_close(short h_line) {
    if (line_of(h_line) >= 0 && fd[h_line]) {
        close(fd[h_line] - 1);
        fd[h_line] = 0;
    }
    return close_line(h_line);
}
/* One request: noWords registers (for functions 1, 2, 15: bits) at memAddr; sendBuffer holds the data of a write. */
short dll_mbus_ReadWrite(short h_line, short addr, short func, unsigned short memAddr, short noWords, short maxLen,
                         unsigned char *retBuffer, const unsigned char *sendBuffer) {
    int i, line = line_of(h_line), write = func == 5 || func == 6 || func == 15 || func == 16;
    UNIT *u;
    unsigned char q[PDU] = { addr, func, memAddr >> 8, memAddr & 0xff, noWords >> 8, noWords & 0xff };
    if (line >= 0 && strchr(lines[line], ':')) { /* Ethernet: a single write sends its value, a multiple one a byte count and the data */
        if (func == 5) { q[4] = sendBuffer[0] || sendBuffer[1] ? 0xff : 0; q[5] = 0; }
        if (func == 6) { q[4] = sendBuffer[0]; q[5] = sendBuffer[1]; }
        if (func != 15 && func != 16) return exchange(h_line, q, 6, maxLen, retBuffer);
        q[6] = func == 15 ? (noWords + 7) / 8 : 2 * noWords;
        memcpy(q + 7, sendBuffer, q[6]);
        return exchange(h_line, q, 7 + q[6], maxLen, retBuffer);
    }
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
    unsigned char q[PDU] = { addr, func, memAddrRecv >> 8, memAddrRecv & 0xff, noWordsRecv >> 8, noWordsRecv & 0xff,
                             memAddrSend >> 8, memAddrSend & 0xff, noWordsSend >> 8, noWordsSend & 0xff, 2 * noWordsSend };
    if (line >= 0 && strchr(lines[line], ':')) { /* Ethernet: the read and the written registers, byte count, data */
        memcpy(q + 11, sendBuffer, q[10]);
        rc = exchange(h_line, q, 11 + q[10], maxLen, retBuffer);
        *CountRecv = rc ? 0 : retBuffer[2];
        return rc;
    }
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
