/* Stand-in for the CIF device driver library (CIF32DLL) of a Profibus-DP master card: the
   functions VeltaRen's ProfibusIfc imports. Each of up to 4 boards keeps its process image in
   memory; the bus is looped back, so the input area reads what the output area holds and what
   is written can be read back. Built into bin/ as libCIF32DLL.so by VeltaRen.csproj, which maps CIF32DLL.dll to it. */
#include <string.h>

#define BOARDS 4
#define IMAGE 4096
#define ERR_BOARD -1 /* no such board, or driver/board not opened */
#define ERR_RANGE -2 /* offset and size run past the process image */

static unsigned char image[BOARDS][IMAGE];
static int drvOpen[BOARDS], boardInit[BOARDS], hostState[BOARDS];

static short check(unsigned short dev, int needInit) {
    if (dev >= BOARDS || !drvOpen[dev] || (needInit && !boardInit[dev])) return ERR_BOARD;
    return 0;
}
static short range(unsigned short off, unsigned short size) {
    return (unsigned)off + size > IMAGE ? ERR_RANGE : 0;
}

short DevOpenDriver(unsigned short dev) { if (dev >= BOARDS) return ERR_BOARD; drvOpen[dev] = 1; return 0; }
short DevCloseDriver(unsigned short dev) { short rc = check(dev, 0); if (!rc) drvOpen[dev] = boardInit[dev] = 0; return rc; }
short DevGetBoardInfo(unsigned short dev, unsigned short size, void *data) {
    short rc = check(dev, 0);
    if (!rc) memset(data, 0, size);
    return rc;
}
short DevInitBoard(unsigned short dev, void *addr) { short rc = check(dev, 0); if (!rc) boardInit[dev] = 1; return rc; }
short DevSetHostState(unsigned short dev, unsigned short mode, unsigned int timeout) {
    short rc = check(dev, 1);
    if (!rc) hostState[dev] = mode;
    return rc;
}
short DevExitBoard(unsigned short dev) { short rc = check(dev, 1); if (!rc) boardInit[dev] = hostState[dev] = 0; return rc; }
short DevExchangeIO(unsigned short dev, unsigned short sendOff, unsigned short sendSize, void *send,
                    unsigned short recOff, unsigned short recSize, void *rec, unsigned int timeout) {
    short rc = check(dev, 1);
    if (!rc) rc = range(sendOff, sendSize);
    if (!rc) rc = range(recOff, recSize);
    if (rc) return rc;
    memcpy(image[dev] + sendOff, send, sendSize);
    memcpy(rec, image[dev] + recOff, recSize);
    return 0;
}
short DevReadSendData(unsigned short dev, unsigned short off, unsigned short size, void *data) {
    short rc = check(dev, 1);
    if (!rc) rc = range(off, size);
    if (!rc) memcpy(data, image[dev] + off, size);
    return rc;
}
