/* Stand-in for OrderNetControl.dll, the maker's order-analysis data server behind 020 ClientSocket.cs. A network
 * service: it listens on this machine's loopback only (127.0.0.1, the port the caller gives) and serves one client
 * at a time. IsConnect is TRUE while a client is connected and asks once for the equipment information after each
 * new connection; SendText writes the bytes to the client (a failed write drops it). BOOLs are 4-byte ints. */
#include <pthread.h>
#include <string.h>
#include <unistd.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <sys/socket.h>

typedef int BOOL;
static int g_listen = -1, g_client = -1, g_fresh;
static pthread_t g_thread;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;

static void *acceptLoop(void *arg)
{
    int s;
    while ((s = accept(g_listen, NULL, NULL)) >= 0) {
        pthread_mutex_lock(&g_lock);
        if (g_client >= 0) close(g_client);
        g_client = s; g_fresh = 1;
        pthread_mutex_unlock(&g_lock);
    }
    return NULL;
}

BOOL StartService(int port)
{
    struct sockaddr_in a;
    int one = 1;
    if (g_listen >= 0 || port <= 0 || port > 65535) return 0;
    if ((g_listen = socket(AF_INET, SOCK_STREAM, 0)) < 0) return 0;
    setsockopt(g_listen, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    memset(&a, 0, sizeof a);
    a.sin_family = AF_INET; a.sin_port = htons(port); a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(g_listen, (struct sockaddr *)&a, sizeof a) < 0 || listen(g_listen, 1) < 0 ||
        pthread_create(&g_thread, NULL, acceptLoop, NULL) != 0) {
        close(g_listen); g_listen = -1;
        return 0;
    }
    return 1;
}

BOOL StopService(void)
{
    if (g_listen < 0) return 0;
    shutdown(g_listen, SHUT_RDWR); close(g_listen);
    pthread_join(g_thread, NULL);
    g_listen = -1;
    pthread_mutex_lock(&g_lock);
    if (g_client >= 0) close(g_client);
    g_client = -1;
    pthread_mutex_unlock(&g_lock);
    return 1;
}

BOOL IsConnect(BOOL *needEquipInfo)
{
    BOOL up;
    pthread_mutex_lock(&g_lock);
    up = g_client >= 0;
    *needEquipInfo = up && g_fresh;
    g_fresh = 0;
    pthread_mutex_unlock(&g_lock);
    return up;
}

BOOL SendText(const unsigned char *data, int length)
{
    BOOL ok = 0;
    pthread_mutex_lock(&g_lock);
    if (g_client >= 0 && data && length > 0) {
        ok = send(g_client, data, length, MSG_NOSIGNAL) == length;
        if (!ok) { close(g_client); g_client = -1; }
    }
    pthread_mutex_unlock(&g_lock);
    return ok;
}
