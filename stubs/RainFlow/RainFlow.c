/* Stand-in for RainFlow.dll, the maker's cycle-counting library behind 059 RainFlow.cs (called by the
 * fatigue and rain-flow analyses 013, 017, 023). Rain-flow counting by the four-point rule: of four
 * successive reversals, when the inner range is no larger than both outer ones it is a closed cycle
 * (range = |difference|, mean = midpoint) and the two inner points go. What stays is the residue,
 * handed back to the caller to be put before the next block. The last block closes the residue as a
 * repeated history: counted again from its largest reversal round to that reversal. InitRainFlowInfo(false) selects the
 * simplified count instead: every range between successive reversals is one entry. */
#include <stdlib.h>
#include <math.h>

static int g_rainflow = 1;

void InitRainFlowInfo(int bRainFlow) { g_rainflow = bRainFlow != 0; }

typedef struct { float *st; int m; float *range, *ave; int cnt; } Counter;

static void put(Counter *c, float a, float b)
{
    c->range[c->cnt] = fabsf(a - b);
    c->ave[c->cnt] = (a + b) / 2;
    c->cnt++;
}

static void push(Counter *c, float x)
{
    float *s = c->st;
    if (c->m >= 1 && x == s[c->m - 1]) return;
    if (c->m >= 2 && (s[c->m - 1] - s[c->m - 2]) * (x - s[c->m - 1]) > 0) c->m--;   /* x extends the last point */
    else if (!g_rainflow && c->m >= 2) {        /* the range before the last reversal is final */
        put(c, s[c->m - 2], s[c->m - 1]);
        s[0] = s[c->m - 1]; c->m = 1;
    }
    s[c->m++] = x;
    while (g_rainflow && c->m >= 4) {
        float a = s[c->m - 4], b = s[c->m - 3], d = s[c->m - 2], e = s[c->m - 1], in = fabsf(b - d);
        if (in > fabsf(a - b) || in > fabsf(d - e)) break;
        put(c, b, d);
        s[c->m - 3] = e; c->m -= 2;
    }
}

/* Counts src after the residue already in the counter; closes the residue when last. */
static void run(Counter *c, int n, const float *src, int last)
{
    int i, r;
    for (i = 0; i < n; i++) push(c, src[i]);
    if (!last) return;
    if (!g_rainflow) {
        if (c->m >= 2) put(c, c->st[0], c->st[1]);
        c->m = 0;
        return;
    }
    {
        float *res = malloc(sizeof(float) * (c->m + 1));
        int j = 0;
        r = c->m;
        for (i = 0; i < r; i++) { res[i] = c->st[i]; if (fabsf(res[i]) > fabsf(res[j])) j = i; }
        c->m = 0;
        for (i = 0; i <= r; i++) push(c, res[(j + i) % r]);
        if (c->m == 3) put(c, c->st[0], c->st[1]);
        c->m = 0;
        free(res);
    }
}

int CalcDHRainFlow(int n, const float *src, int bLast, float *range, float *ave, int *count, float *left)
{
    Counter c = {0};
    int i;
    if (count) *count = 0;
    if (n <= 0 || !src || !range || !ave) return 0;
    c.st = malloc(sizeof(float) * (2 * n + 2)); c.range = range; c.ave = ave;
    run(&c, n, src, bLast);
    if (count) *count = c.cnt;
    if (left) for (i = 0; i < c.m; i++) left[i] = c.st[i];
    free(c.st);
    return c.m;
}

int CalcRainFlowOrSimplify(int n, const float *src, float *range, float *ave)
{
    int cnt = 0;
    CalcDHRainFlow(n, src, 1, range, ave, &cnt, NULL);
    return cnt;
}
