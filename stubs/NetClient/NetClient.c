/* Stand-in for NetClient.dll, the client SDK of the InnoView network camera behind 067 NetClient.cs
 * (DHInnoView). A device: this stand-in finds no camera. The client starts and cleans up, but no channel or
 * message session opens (null handle), a channel's state is "not connected" (1: neither 0, connected, nor -1,
 * connecting, as Connect reads it), and every query or setting reports failure (FALSE or 0) without touching
 * the caller's buffers. Entries are the 16 the wrapper declares; BOOLs are 4-byte ints. */
#include <stddef.h>

typedef int BOOL;

BOOL VSNET_ClientStartup(unsigned msg, void *hwnd, void *cb, void *context, void *key) { return 1; }
BOOL VSNET_ClientCleanup(void) { return 1; }
BOOL VSNET_ClientWaitTime(int waitNum, int tryNum) { return 1; }
void *VSNET_ClientStart(const char *url, void *info, short port, int streamType) { return NULL; }
BOOL VSNET_ClientStop(void *h) { return 0; }
int VSNET_ClientGetState(void *h) { return 1; }
BOOL VSNET_ClientGetVideoSize(void *h, int *width, int *height) { return 0; }
int VSNET_ClientGetFrameRate(void *h) { return 0; }
BOOL VSNET_ClientCapturePictureEx(void *h, void *buf, int stride, int size) { return 0; }
void *VSNET_ClientMessageOpen(const char *server, const char *url, const char *user, const char *pwd, short port) { return NULL; }
BOOL VSNET_ClientMessageClose(void *h) { return 0; }
int VSNET_ClientMessageOpt(void *h, int opt, int chn, void *p1, void *p2, void *p3) { return 0; }
BOOL VSNET_ClientSaveServerPara(const char *server, const char *url, const char *user, const char *pwd, short port) { return 0; }
BOOL VSNET_ClientResetServer(const char *server, const char *url, const char *user, const char *pwd, short port) { return 0; }
BOOL VSNET_ClientGetSystime(const char *server, const char *url, const char *user, const char *pwd, void *para, short port) { return 0; }
BOOL VSNET_ClientSetSystime(const char *server, const char *url, const char *user, const char *pwd, void *para, short port) { return 0; }
