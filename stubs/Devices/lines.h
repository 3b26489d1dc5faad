/* The lines of the serial/Ethernet driver stand-ins (mbusrtu.c, dch32dll.c): a COM line id or a host
   and TCP port, opened into a handle. Each library that includes this keeps its own lines. */
#include <stdio.h>
#include <string.h>

#define LINES 16
#define HANDLES 256
#define ERR_TIMEOUT -7 /* no answer: handle not open, or no such device */

static char lines[LINES][64];
static short handle[HANDLES]; /* line index + 1 of an open handle, 0 when closed */

static short open_line(const char *name, short *h_line) {
    int l, h;
    for (l = 0; l < LINES && lines[l][0] && strcmp(lines[l], name); l++);
    if (l == LINES) return ERR_TIMEOUT;
    snprintf(lines[l], sizeof lines[l], "%s", name);
    for (h = 0; h < HANDLES && handle[h]; h++);
    if (h == HANDLES) return ERR_TIMEOUT;
    handle[h] = l + 1;
    *h_line = h;
    return 0;
}
static short open_com(short line_id, short *h_line) {
    char name[16];
    snprintf(name, sizeof name, "COM%d", line_id + 1);
    return open_line(name, h_line);
}
static short open_tcp(const char *host, unsigned short port, short *h_line) {
    char name[64];
    snprintf(name, sizeof name, "%s:%u", host, port);
    return open_line(name, h_line);
}
static int line_of(short h) { return h >= 0 && h < HANDLES ? handle[h] - 1 : -1; }
static short close_line(short h) {
    if (line_of(h) < 0) return ERR_TIMEOUT;
    handle[h] = 0;
    return 0;
}
