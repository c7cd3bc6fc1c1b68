/* Stand-in for the native network library u2netsdk: named task loops running HTTP (http:// only) and websocket (ws:// only) tasks on threads, results queued for polling. */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <time.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>
#include <netinet/in.h>
#include <netinet/tcp.h>

#define EXPORT __attribute__((visibility("default")))
#define MAXHDR 16

typedef struct Task { char guid[40]; int method; char *url, *body; size_t blen; int binary; struct Task *next; } Task;
typedef struct Recv {
    char guid[40], type[32]; int success; long long code; char *error; char *data; size_t len; long long time;
    struct Recv *next;
} Recv;
typedef struct Loop {
    char name[128]; int ws;                    /* 0 = http loop, 1 = websocket loop */
    int active, paused, quit, running, destroyed, open, pauseClose;
    Task *tasks; int ntasks; Recv *recv, *recvTail; int nrecv;
    char *headers[4][MAXHDR]; int nheaders[4];
    int connectTimeout, readTimeout;           /* seconds */
    char *wsUrl; int wsRespTimeout; int rise, drop, max, overstock;
    pthread_t thread; pthread_cond_t cond;
    struct Loop *next;
} Loop;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static Loop *g_loops;
static unsigned long g_seq;

static long long now_ms(void) { struct timespec t; clock_gettime(CLOCK_REALTIME, &t); return (long long)t.tv_sec * 1000 + t.tv_nsec / 1000000; }
static char *dupn(const char *s, size_t n) { char *r = malloc(n + 1); if (n) memcpy(r, s, n); r[n] = 0; return r; }
static char *sdup(const char *s) { return dupn(s ? s : "", s ? strlen(s) : 0); }
static int copy_str(const char *s, char *out, int len) {
    int n = (int)strlen(s);
    if (!out || len <= 0) return n;
    if (n > len - 1) n = len - 1;
    memcpy(out, s, n); out[n] = 0; return n;
}
static int copy_bytes(const char *s, size_t n, void *out, int len) {
    if (!out || len <= 0) return 0;
    if (n > (size_t)len) n = len;
    memcpy(out, s, n); return (int)n;
}
static void new_guid(char *out) { snprintf(out, 40, "u2-%08lx-%08lx", (unsigned long)getpid() & 0xffffffffUL, ++g_seq); }

static Loop *find(const char *name) {
    for (Loop *l = g_loops; l; l = l->next) if (name && !strcmp(l->name, name)) return l;
    return NULL;
}
static void free_task(Task *t) { free(t->url); free(t->body); free(t); }
static void free_recv(Recv *r) { free(r->error); free(r->data); free(r); }
static void clear_tasks(Loop *l) { while (l->tasks) { Task *t = l->tasks; l->tasks = t->next; free_task(t); } l->ntasks = 0; }
static void clear_recv(Loop *l) { while (l->recv) { Recv *r = l->recv; l->recv = r->next; free_recv(r); } l->recvTail = NULL; l->nrecv = 0; }
static void free_loop(Loop *l) {
    clear_tasks(l); clear_recv(l); free(l->wsUrl);
    for (int m = 0; m < 4; m++) for (int i = 0; i < l->nheaders[m]; i++) free(l->headers[m][i]);
    pthread_cond_destroy(&l->cond); free(l);
}

/* caller holds g_lock */
static Recv *push_recv(Loop *l, const char *guid, const char *type) {
    Recv *r = calloc(1, sizeof(Recv));
    if (guid) snprintf(r->guid, sizeof r->guid, "%s", guid); else new_guid(r->guid);
    snprintf(r->type, sizeof r->type, "%s", type);
    r->time = now_ms();
    if (l->recvTail) l->recvTail->next = r; else l->recv = r;
    l->recvTail = r; l->nrecv++;
    return r;
}
static void push_event(Loop *l, const char *type, const char *reason) {
    Recv *r = push_recv(l, NULL, type);
    if (reason) { r->data = sdup(reason); r->len = strlen(reason); }
}

/* ---------- sockets ---------- */
static int parse_url(const char *url, const char *scheme, char *host, size_t hl, int *port, const char **path) {
    size_t sl = strlen(scheme);
    if (!url || strncmp(url, scheme, sl)) return -1;
    const char *h = url + sl, *e = h;
    while (*e && *e != '/' && *e != ':' && *e != '?' && *e != '#') e++;
    if (e == h || (size_t)(e - h) >= hl) return -1;
    memcpy(host, h, e - h); host[e - h] = 0;
    *port = 80;
    if (*e == ':') { *port = atoi(e + 1); while (*e && *e != '/' && *e != '?') e++; }
    *path = *e ? e : "/";
    return *port > 0 && *port < 65536 ? 0 : -1;
}

static int tcp_connect(const char *host, int port, int timeoutSec, char *err, size_t el) {
    struct addrinfo hints = {0}, *res = NULL, *a;
    char ps[16]; snprintf(ps, sizeof ps, "%d", port);
    hints.ai_family = AF_UNSPEC; hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, ps, &hints, &res)) { snprintf(err, el, "Couldn't resolve host '%s'", host); return -1; }
    int fd = -1;
    for (a = res; a; a = a->ai_next) {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd < 0) continue;
        fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) | O_NONBLOCK);
        int rc = connect(fd, a->ai_addr, a->ai_addrlen);
        if (rc && errno == EINPROGRESS) {
            struct pollfd p = { fd, POLLOUT, 0 };
            int so = 0; socklen_t sl = sizeof so;
            rc = poll(&p, 1, timeoutSec * 1000) == 1 && !getsockopt(fd, SOL_SOCKET, SO_ERROR, &so, &sl) && !so ? 0 : -1;
        }
        if (!rc) break;
        close(fd); fd = -1;
    }
    freeaddrinfo(res);
    if (fd < 0) { snprintf(err, el, "Couldn't connect to server %s:%d", host, port); return -1; }
    fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) & ~O_NONBLOCK);
    int one = 1; setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    return fd;
}

static int send_all(int fd, const char *p, size_t n) {
    while (n) { ssize_t w = send(fd, p, n, MSG_NOSIGNAL); if (w <= 0) { if (w < 0 && errno == EINTR) continue; return -1; } p += w; n -= w; }
    return 0;
}
/* waits up to timeoutMs for data; returns bytes read, 0 on close, -1 on error, -2 on timeout */
static ssize_t recv_wait(int fd, char *buf, size_t n, int timeoutMs) {
    struct pollfd p = { fd, POLLIN, 0 };
    int r = poll(&p, 1, timeoutMs);
    if (r == 0) return -2;
    if (r < 0) return errno == EINTR ? -2 : -1;
    ssize_t got = recv(fd, buf, n, 0);
    return got < 0 ? -1 : got;
}

typedef struct { char *p; size_t n, cap; } Buf;
static void buf_add(Buf *b, const char *s, size_t n) {
    if (b->n + n + 1 > b->cap) { b->cap = (b->n + n + 1) * 2; b->p = realloc(b->p, b->cap); }
    memcpy(b->p + b->n, s, n); b->n += n; b->p[b->n] = 0;
}
static void buf_str(Buf *b, const char *s) { buf_add(b, s, strlen(s)); }
/* request targets may hold raw JSON: escape bytes that are not allowed in one */
static void buf_target(Buf *b, const char *s) {
    for (; *s; s++) {
        unsigned char c = (unsigned char)*s;
        if (c <= 0x20 || c >= 0x7f || strchr("\"<>\\^`{|}#", c)) { char e[4]; snprintf(e, sizeof e, "%%%02X", c); buf_add(b, e, 3); }
        else buf_add(b, (const char *)&c, 1);
    }
}
static const char *find_header(const char *head, const char *name) {
    size_t nl = strlen(name);
    for (const char *p = strstr(head, "\r\n"); p; p = strstr(p, "\r\n")) {
        p += 2;
        if (!strncasecmp(p, name, nl) && p[nl] == ':') { p += nl + 1; while (*p == ' ') p++; return p; }
    }
    return NULL;
}

/* ---------- HTTP ---------- */
/* a reply is whole once its Content-Length is in, or its last chunk; otherwise read to the close */
static int resp_complete(Buf *b) {
    char *end = b->p ? strstr(b->p, "\r\n\r\n") : NULL;
    if (!end) return 0;
    *end = 0;
    const char *te = find_header(b->p, "Transfer-Encoding"), *cl = find_header(b->p, "Content-Length");
    int chunked = te && !strncasecmp(te, "chunked", 7); long len = cl ? atol(cl) : -1;
    *end = '\r';
    size_t have = b->n - (end + 4 - b->p);
    if (chunked) return have >= 5 && !memcmp(b->p + b->n - 5, "0\r\n\r\n", 5);
    return len >= 0 && have >= (size_t)len;
}
static void http_run(Loop *l, Task *t, Recv *r) {
    static const char *names[4] = { "GET", "POST", "PUT", "DELETE" };
    char host[256], err[512] = ""; int port; const char *path;
    int method = t->method >= 0 && t->method < 4 ? t->method : 0;
    if (parse_url(t->url, "http://", host, sizeof host, &port, &path)) { r->error = sdup("Unsupported protocol or bad URL"); return; }
    pthread_mutex_lock(&g_lock);
    int cto = l->connectTimeout, rto = l->readTimeout;
    Buf req = {0};
    buf_str(&req, names[method]); buf_str(&req, " "); buf_target(&req, path);
    char line[600]; snprintf(line, sizeof line, " HTTP/1.1\r\nHost: %s:%d\r\nConnection: close\r\nAccept: */*\r\n", host, port);
    buf_str(&req, line);
    for (int i = 0; i < l->nheaders[method]; i++) { buf_str(&req, l->headers[method][i]); buf_str(&req, "\r\n"); }
    pthread_mutex_unlock(&g_lock);
    if (method == 1 || method == 2) {
        snprintf(line, sizeof line, "Content-Type: application/x-www-form-urlencoded\r\nContent-Length: %zu\r\n", t->blen);
        buf_str(&req, line);
    }
    buf_str(&req, "\r\n");
    if (method == 1 || method == 2) buf_add(&req, t->body, t->blen);
    int fd = tcp_connect(host, port, cto, err, sizeof err);
    if (fd < 0) { free(req.p); r->error = sdup(err); return; }
    Buf resp = {0}; char chunk[16384]; ssize_t got = 0;
    if (send_all(fd, req.p, req.n)) got = -1;
    while (got >= 0 && !resp_complete(&resp) && (got = recv_wait(fd, chunk, sizeof chunk, rto * 1000)) > 0) buf_add(&resp, chunk, got);
    close(fd); free(req.p);
    if (got == -2) { free(resp.p); r->error = sdup("Operation timed out"); return; }
    char *end = resp.p ? strstr(resp.p, "\r\n\r\n") : NULL;
    if (!end || strncmp(resp.p, "HTTP/1.", 7)) { free(resp.p); r->error = sdup(got < 0 ? "Failure when receiving data from the peer" : "Weird server reply"); return; }
    *end = 0;
    char *body = end + 4; size_t blen = resp.n - (body - resp.p);
    r->code = atol(resp.p + 9);
    const char *te = find_header(resp.p, "Transfer-Encoding"), *cl = find_header(resp.p, "Content-Length");
    if (te && !strncasecmp(te, "chunked", 7)) {
        Buf out = {0}; char *p = body, *e = body + blen;
        while (p < e) {
            size_t n = strtoul(p, NULL, 16);
            char *nl = strstr(p, "\r\n");
            if (!n || !nl || nl + 2 + n > e) break;
            buf_add(&out, nl + 2, n); p = nl + 2 + n + 2;
        }
        r->data = out.p ? out.p : sdup(""); r->len = out.n;
    } else {
        if (cl && (size_t)atol(cl) < blen) blen = atol(cl);
        r->data = dupn(body, blen); r->len = blen;
    }
    r->success = 1;
    free(resp.p);
}

static void *http_thread(void *arg) {
    Loop *l = arg;
    pthread_mutex_lock(&g_lock);
    for (;;) {
        while (!l->quit && (!l->tasks || l->paused)) pthread_cond_wait(&l->cond, &g_lock);
        if (l->quit) break;
        Task *t = l->tasks; l->tasks = t->next; l->ntasks--;
        pthread_mutex_unlock(&g_lock);
        Recv *r = calloc(1, sizeof(Recv));
        http_run(l, t, r);
        pthread_mutex_lock(&g_lock);
        snprintf(r->guid, sizeof r->guid, "%s", t->guid); strcpy(r->type, "OT_HttpRecvRST"); r->time = now_ms();
        if (!r->success && !r->error) r->error = sdup("error");
        free_task(t);
        if (l->destroyed) { free_recv(r); continue; }
        if (l->recvTail) l->recvTail->next = r; else l->recv = r;
        l->recvTail = r; l->nrecv++;
    }
    l->running = 0;
    if (l->destroyed) free_loop(l);
    pthread_mutex_unlock(&g_lock);
    return NULL;
}

/* ---------- websocket (RFC 6455 client) ---------- */
static void ws_frame(Buf *b, int op, const char *p, size_t n) {
    unsigned char h[14]; size_t hl = 2;
    h[0] = 0x80 | op;
    if (n < 126) h[1] = 0x80 | n;
    else if (n < 65536) { h[1] = 0x80 | 126; h[2] = n >> 8; h[3] = n; hl = 4; }
    else { h[1] = 0x80 | 127; for (int i = 0; i < 8; i++) h[2 + i] = (uint64_t)n >> (56 - 8 * i); hl = 10; }
    for (int i = 0; i < 4; i++) h[hl + i] = rand() & 0xff;
    unsigned char *mask = h + hl; hl += 4;
    buf_add(b, (char *)h, hl);
    for (size_t i = 0; i < n; i++) { char c = p[i] ^ mask[i & 3]; buf_add(b, &c, 1); }
}
static void overstock(Loop *l) {     /* caller holds g_lock */
    if (l->max > 0 && l->ntasks >= l->max) push_event(l, "OT_WsOverstockMaxRST", NULL);
    if (l->rise > 0 && !l->overstock && l->ntasks >= l->rise) { l->overstock = 1; push_event(l, "OT_WsOverstockRiseRST", NULL); }
    else if (l->overstock && l->ntasks <= l->drop) { l->overstock = 0; push_event(l, "OT_WsOverstockDropRST", NULL); }
}

static int ws_handshake(int fd, const char *host, int port, const char *path, int timeoutSec) {
    static const char b64[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    unsigned char k[18] = {0}; char key[25] = {0}, req[2048];
    for (int i = 0; i < 16; i++) k[i] = rand() & 0xff;
    for (int i = 0, j = 0; i < 18; i += 3, j += 4) {
        unsigned v = k[i] << 16 | k[i + 1] << 8 | k[i + 2];
        key[j] = b64[v >> 18 & 63]; key[j + 1] = b64[v >> 12 & 63]; key[j + 2] = b64[v >> 6 & 63]; key[j + 3] = b64[v & 63];
    }
    key[22] = key[23] = '=';
    snprintf(req, sizeof req, "GET %s HTTP/1.1\r\nHost: %s:%d\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
             "Sec-WebSocket-Key: %s\r\nSec-WebSocket-Version: 13\r\n\r\n", path, host, port, key);
    if (send_all(fd, req, strlen(req))) return -1;
    Buf b = {0}; char c; ssize_t n;
    while ((n = recv_wait(fd, &c, 1, timeoutSec * 1000)) == 1) {   /* byte-wise so no frame bytes are eaten */
        buf_add(&b, &c, 1);
        if (b.n >= 4 && !memcmp(b.p + b.n - 4, "\r\n\r\n", 4)) break;
        if (b.n > 8192) break;
    }
    int ok = n == 1 && b.n > 12 && !strncmp(b.p, "HTTP/1.1 101", 12);
    free(b.p);
    return ok ? 0 : -1;
}

static void *ws_thread(void *arg) {
    Loop *l = arg;
    char host[256], err[512], url[2048]; int port; const char *path;
    pthread_mutex_lock(&g_lock);
    snprintf(url, sizeof url, "%s", l->wsUrl ? l->wsUrl : "");
    int cto = l->connectTimeout;
    pthread_mutex_unlock(&g_lock);
    int fd = -1;
    if (!parse_url(url, "ws://", host, sizeof host, &port, &path) && (fd = tcp_connect(host, port, cto, err, sizeof err)) >= 0 &&
        ws_handshake(fd, host, port, path, cto)) { close(fd); fd = -1; }
    pthread_mutex_lock(&g_lock);
    if (fd < 0) {
        if (!l->destroyed) push_event(l, l->quit ? "OT_WsConnectCancelRST" : "OT_WsConnectErrorRST", NULL);
        goto done;
    }
    if (l->quit) { close(fd); fd = -1; push_event(l, "OT_WsConnectCancelRST", NULL); goto done; }
    l->open = 1; push_event(l, "OT_WsOpenRST", NULL);
    Buf in = {0}, msg = {0}; int msgOp = 0; long long last = now_ms();
    const char *closeType = NULL; char reason[256] = "";
    for (;;) {
        if (l->quit || l->pauseClose) {
            Buf f = {0}; ws_frame(&f, 8, "\x03\xe8", 2); send_all(fd, f.p, f.n); free(f.p);
            closeType = l->pauseClose ? "OT_WsClosePauseRST" : "OT_WsCloseSelfRST"; break;
        }
        while (l->tasks) {
            Task *t = l->tasks; l->tasks = t->next; l->ntasks--;
            Buf f = {0}; ws_frame(&f, t->binary ? 2 : 1, t->body, t->blen); free_task(t);
            pthread_mutex_unlock(&g_lock);
            int bad = send_all(fd, f.p, f.n); free(f.p);
            pthread_mutex_lock(&g_lock);
            if (bad) { closeType = "OT_WsCloseElseRST"; strcpy(reason, "send failed"); break; }
            overstock(l);
        }
        if (closeType) break;
        int rto = l->wsRespTimeout;
        pthread_mutex_unlock(&g_lock);
        char chunk[16384];
        ssize_t n = recv_wait(fd, chunk, sizeof chunk, 10);
        pthread_mutex_lock(&g_lock);
        if (n == -2) {
            if (rto > 0 && now_ms() - last > rto * 1000LL) { closeType = "OT_WsCloseTimeoutRST"; break; }
            continue;
        }
        if (n <= 0) { closeType = "OT_WsCloseElseRST"; strcpy(reason, n ? "connection error" : "connection closed by peer"); break; }
        last = now_ms();
        buf_add(&in, chunk, n);
        for (;;) {                                  /* parse whole frames from the input buffer */
            unsigned char *p = (unsigned char *)in.p; size_t hl = 2, len;
            if (in.n < 2) break;
            len = p[1] & 0x7f;
            if (len == 126) { if (in.n < 4) break; len = p[2] << 8 | p[3]; hl = 4; }
            else if (len == 127) { if (in.n < 10) break; len = 0; for (int i = 0; i < 8; i++) len = len << 8 | p[2 + i]; hl = 10; }
            if (p[1] & 0x80) hl += 4;
            if (in.n < hl + len) break;
            if (p[1] & 0x80) for (size_t i = 0; i < len; i++) p[hl + i] ^= p[hl - 4 + (i & 3)];
            int op = p[0] & 0x0f, fin = p[0] & 0x80;
            char *pl = (char *)p + hl;
            if (op == 8) {                          /* answer the server's close, then report it */
                Buf f = {0}; ws_frame(&f, 8, pl, len >= 2 ? 2 : 0); send_all(fd, f.p, f.n); free(f.p);
                closeType = "OT_WsCloseElseRST";
                snprintf(reason, sizeof reason, "closed by server %d %.*s", len >= 2 ? ((unsigned char)pl[0] << 8 | (unsigned char)pl[1]) : 1005,
                         len > 2 ? (int)(len - 2) : 0, pl + 2);
            } else if (op == 9) {
                Buf f = {0}; ws_frame(&f, 10, pl, len); send_all(fd, f.p, f.n); free(f.p);
            } else if (op == 0 || op == 1 || op == 2) {
                if (op) { msg.n = 0; msgOp = op; }
                buf_add(&msg, pl, len);
                if (fin) {
                    Recv *r = push_recv(l, NULL, msgOp == 2 ? "OT_WsRecvBinaryRST" : "OT_WsRecvTextRST");
                    r->data = dupn(msg.p, msg.n); r->len = msg.n; r->success = 1; msg.n = 0;
                }
            }
            memmove(in.p, in.p + hl + len, in.n - hl - len); in.n -= hl + len;
            if (closeType) break;
        }
        if (closeType) break;
    }
    free(in.p); free(msg.p);
    close(fd);
    l->open = 0;
    if (!l->destroyed) push_event(l, closeType, closeType && !strcmp(closeType, "OT_WsCloseElseRST") ? reason : NULL);
done:
    l->running = 0; l->active = 0; l->pauseClose = 0;
    if (l->destroyed) free_loop(l);
    pthread_mutex_unlock(&g_lock);
    return NULL;
}

/* ---------- exported API ---------- */
EXPORT int u2_init(const char *gameName) { (void)gameName; srand((unsigned)now_ms()); return 0; }
EXPORT int u2_destroyTaskLoop(const char *name);
EXPORT int u2_destroy(void) {
    for (;;) {
        pthread_mutex_lock(&g_lock);
        char name[128] = ""; if (g_loops) snprintf(name, sizeof name, "%s", g_loops->name);
        pthread_mutex_unlock(&g_lock);
        if (!name[0]) return 0;
        u2_destroyTaskLoop(name);
    }
}
EXPORT int u2_pause(void) {
    pthread_mutex_lock(&g_lock);
    for (Loop *l = g_loops; l; l = l->next) { l->paused = 1; if (l->ws && l->open) l->pauseClose = 1; }
    pthread_mutex_unlock(&g_lock); return 0;
}
EXPORT int u2_resume(void) {
    pthread_mutex_lock(&g_lock);
    for (Loop *l = g_loops; l; l = l->next) { l->paused = 0; pthread_cond_signal(&l->cond); }
    pthread_mutex_unlock(&g_lock); return 0;
}
EXPORT int u2_createTaskLoop(const char *type, const char *name) {
    if (!name || !type) return -1;
    pthread_mutex_lock(&g_lock);
    int rc = -1;
    if (!find(name) && (!strcmp(type, "OT_ActiveHttpTaskLoop") || !strcmp(type, "OT_BridgeWsTaskLoop"))) {
        Loop *l = calloc(1, sizeof(Loop));
        snprintf(l->name, sizeof l->name, "%s", name);
        l->ws = !strcmp(type, "OT_BridgeWsTaskLoop");
        l->connectTimeout = 5; l->readTimeout = 15;
        pthread_cond_init(&l->cond, NULL);
        l->next = g_loops; g_loops = l; rc = 0;
    }
    pthread_mutex_unlock(&g_lock); return rc;
}
EXPORT int u2_runTaskLoop(const char *name) {
    pthread_mutex_lock(&g_lock);
    Loop *l = find(name); int rc = -1;
    if (l && !l->running) {
        l->quit = 0; l->active = 1; l->running = 1;
        if (pthread_create(&l->thread, NULL, l->ws ? ws_thread : http_thread, l)) { l->running = 0; l->active = 0; }
        else { pthread_detach(l->thread); rc = 0; }
    } else if (l) rc = 0;
    pthread_mutex_unlock(&g_lock); return rc;
}
EXPORT int u2_quitTaskLoop(const char *name) {
    pthread_mutex_lock(&g_lock);
    Loop *l = find(name);
    if (l) { l->quit = 1; l->active = 0; pthread_cond_signal(&l->cond); }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_destroyTaskLoop(const char *name) {
    pthread_mutex_lock(&g_lock);
    Loop **pp = &g_loops;
    while (*pp && strcmp((*pp)->name, name ? name : "")) pp = &(*pp)->next;
    Loop *l = *pp;
    if (l) {
        *pp = l->next;
        l->quit = 1; l->active = 0; l->destroyed = 1; pthread_cond_signal(&l->cond);
        if (!l->running) free_loop(l);
    }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_pauseTaskLoop(const char *name) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (l) l->paused = 1; pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_resumeTaskLoop(const char *name) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (l) { l->paused = 0; pthread_cond_signal(&l->cond); }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_getTaskLoopQueueSize(const char *name, int *size) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (size) *size = l ? l->ntasks : 0; pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_clearTaskLoopQueue(const char *name) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (l) clear_tasks(l); pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_clearRecvTasks(const char *name) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (l) clear_recv(l); pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_isTaskLoopActive(const char *name) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); int a = l && l->active; pthread_mutex_unlock(&g_lock); return a;
}

static int post_task(const char *name, int method, const char *url, const char *content, size_t clen, int binary, int front, char *out, int len) {
    pthread_mutex_lock(&g_lock);
    Loop *l = find(name);
    if (!l) { pthread_mutex_unlock(&g_lock); copy_str("", out, len); return -1; }
    Task *t = calloc(1, sizeof(Task));
    new_guid(t->guid); t->method = method; t->url = sdup(url); t->body = dupn(content ? content : "", clen); t->blen = clen; t->binary = binary;
    if (front || !l->tasks) { t->next = l->tasks; l->tasks = t; }
    else { Task *e = l->tasks; while (e->next) e = e->next; e->next = t; }
    l->ntasks++;
    if (l->ws) overstock(l);
    pthread_cond_signal(&l->cond);
    copy_str(t->guid, out, len);
    pthread_mutex_unlock(&g_lock); return 0;
}
EXPORT int u2_postHttpTask(const char *name, int type, const char *url, const char *content, char *out, int len) {
    return post_task(name, type, url, content, content ? strlen(content) : 0, 0, 0, out, len);
}
EXPORT int u2_postImmediateHttpTask(const char *name, int type, const char *url, const char *content, char *out, int len) {
    return post_task(name, type, url, content, content ? strlen(content) : 0, 0, 1, out, len);
}
EXPORT int u2_postWebSocketTask(const char *name, const char *content, int isBinary) {
    return post_task(name, 0, NULL, content, content ? strlen(content) : 0, isBinary, 0, NULL, 0);
}

/* the front received task; guid must name it (any received task with that guid is accepted) */
static Recv *front_of(Loop *l, const char *guid) {
    if (!l) return NULL;
    for (Recv *r = l->recv; r; r = r->next) if (!guid || !strcmp(r->guid, guid)) return r;
    return NULL;
}
#define WITH_RECV(name, guid, expr, dflt) \
    pthread_mutex_lock(&g_lock); Recv *r = front_of(find(name), guid); __typeof__(dflt) v = r ? (expr) : (dflt); pthread_mutex_unlock(&g_lock); return v;

EXPORT int u2_frontHttpRecvTask(const char *name, char *out, int len) { WITH_RECV(name, NULL, copy_bytes(r->guid, strlen(r->guid), out, len), 0) }
EXPORT int u2_frontWebSocketRecvTask(const char *name, char *out, int len) { WITH_RECV(name, NULL, copy_bytes(r->guid, strlen(r->guid), out, len), 0) }
EXPORT int u2_frontHttpRecvTask_success(const char *name, const char *guid) { WITH_RECV(name, guid, r->success, 0) }
EXPORT long long u2_frontHttpRecvTask_resultCode(const char *name, const char *guid) { WITH_RECV(name, guid, r->code, 0LL) }
EXPORT int u2_frontHttpRecvTask_error(const char *name, const char *guid, char *out, int len) { WITH_RECV(name, guid, copy_str(r->error ? r->error : "", out, len), 0) }
EXPORT int u2_frontHttpRecvTask_content(const char *name, const char *guid, char *out, int len) { WITH_RECV(name, guid, copy_bytes(r->data, r->len, out, len), 0) }
EXPORT int u2_frontWebSocketRecvTask_type(const char *name, const char *guid, char *out, int len) { WITH_RECV(name, guid, copy_bytes(r->type, strlen(r->type), out, len), 0) }
EXPORT int u2_frontWebSocketRecvTask_content(const char *name, const char *guid, char *out, int len) { WITH_RECV(name, guid, copy_bytes(r->data, r->len, out, len), 0) }
EXPORT long long u2_frontWebSocketRecvTask_recvTime(const char *name, const char *guid) { WITH_RECV(name, guid, r->time, 0LL) }

EXPORT int u2_popRecvTask(const char *name) {
    pthread_mutex_lock(&g_lock);
    Loop *l = find(name); int rc = -1;
    if (l && l->recv) { Recv *r = l->recv; l->recv = r->next; if (!l->recv) l->recvTail = NULL; l->nrecv--; free_recv(r); rc = 0; }
    pthread_mutex_unlock(&g_lock); return rc;
}
EXPORT int u2_getRecvTaskCount(const char *name) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); int n = l ? l->nrecv : 0; pthread_mutex_unlock(&g_lock); return n;
}

EXPORT int u2_setWebSocketTimeout(const char *name, int connectTimeout, int respTimeout) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name);
    if (l) { if (connectTimeout > 0) l->connectTimeout = connectTimeout; l->wsRespTimeout = respTimeout; }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_setWebSocketThreshold(const char *name, int rise, int drop, int max) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (l) { l->rise = rise; l->drop = drop; l->max = max; }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_setWebSocketUrl(const char *name, const char *url) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); if (l) { free(l->wsUrl); l->wsUrl = sdup(url); }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_addHttpHeader(const char *name, int type, const char *header) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name); int rc = -1;
    if (l && type >= 0 && type < 4 && header && l->nheaders[type] < MAXHDR) { l->headers[type][l->nheaders[type]++] = sdup(header); rc = 0; }
    pthread_mutex_unlock(&g_lock); return rc;
}
EXPORT int u2_clearHttpHeader(const char *name, int type) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name);
    if (l && type >= 0 && type < 4) { for (int i = 0; i < l->nheaders[type]; i++) free(l->headers[type][i]); l->nheaders[type] = 0; }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}
EXPORT int u2_setHttpTimeout(const char *name, int connectTimeout, int readTimeout) {
    pthread_mutex_lock(&g_lock); Loop *l = find(name);
    if (l) { if (connectTimeout > 0) l->connectTimeout = connectTimeout; if (readTimeout > 0) l->readTimeout = readTimeout; }
    pthread_mutex_unlock(&g_lock); return l ? 0 : -1;
}

/* diagnosis and statistics: kept off the network, printed to stderr */
EXPORT int u2_networkCheck(const char *delayUrl, const char *reportUrl, const char *token) {
    (void)token; fprintf(stderr, "[u2netsdk] network check requested (%s, %s): not run\n", delayUrl ? delayUrl : "", reportUrl ? reportUrl : ""); return 0;
}
EXPORT int u2_versionName(char *out, int len) { return copy_str("1.0.0", out, len); }
EXPORT int u2_versionCode(char *out, int len) { return copy_str("100", out, len); }
EXPORT int u2_createStatPrototype(const char *type, char *out, int len) { (void)type; char g[40]; pthread_mutex_lock(&g_lock); new_guid(g); pthread_mutex_unlock(&g_lock); return copy_str(g, out, len); }
EXPORT int u2_createStat(const char *type, char *out, int len) { return u2_createStatPrototype(type, out, len); }
EXPORT int u2_addStatPrototypeItem(const char *guid, const char *key) { (void)guid; (void)key; return 0; }
EXPORT int u2_addStatItem(const char *guid, const char *key, const char *value) { fprintf(stderr, "[u2netsdk] stat %s %s=%s\n", guid, key, value); return 0; }
EXPORT int u2_reportStat(const char *guid) { fprintf(stderr, "[u2netsdk] stat %s reported\n", guid); return 0; }
EXPORT int u2_reportDirectly(const char *table, const char *data) { fprintf(stderr, "[u2netsdk] report %s: %s\n", table, data); return 0; }
