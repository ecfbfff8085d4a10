/* Replacement for DensityCalibration.dll, the curve fits behind 004 AmpGlobal.cs (the amplitude/density
 * calibration chart): a polynomial of degree nOrder through the points (XValue, Yvalue), evaluated at the nCount
 * abscissae pX into pY. nSelected is the chart's selected channel count; its channels pair up (row i with row
 * i + nSelected/2, sharing one position), so XValue and Yvalue hold nSelected/2 points. pX comes normalised as
 * the chart hands it, x * (nSelected / 4) / max(XValue), nSelected / 4 being m / 2. MinNorm is the
 * least-squares fit (LAPACK dgels); Chebyshev is the best uniform (minimax) fit on the points, by the Remez
 * single-point exchange, each reference solved with LAPACK dgesv.
 * x is scaled to [-1, 1] over the points for conditioning. */
#include <stdlib.h>
#include <string.h>
#include <math.h>

extern void dgels_(const char *, const int *, const int *, const int *, double *, const int *, double *,
                   const int *, double *, const int *, int *);
extern void dgesv_(const int *, const int *, double *, const int *, int *, double *, const int *, int *);

static double g_c, g_r, g_hi;
static void scale(const double *x, int m)
{
    double lo = x[0], hi = x[0];
    int i;
    for (i = 1; i < m; i++) { if (x[i] < lo) lo = x[i]; if (x[i] > hi) hi = x[i]; }
    g_c = (lo + hi) / 2; g_r = hi > lo ? (hi - lo) / 2 : 1; g_hi = hi;
}

static double poly(const double *a, int n, double x)
{
    double t = (x - g_c) / g_r, s = 0;
    int j;
    for (j = n; j >= 0; j--) s = s * t + a[j];
    return s;
}

static void lsq(const double *x, const double *y, int m, int n, double *a)
{
    int cols = n + 1, rows = m > cols ? m : cols, one = 1, lwork = 64 * (rows + cols), info, i, j;
    double *A = calloc((size_t)rows * cols, sizeof(double)), *b = calloc(rows, sizeof(double)), *w = malloc(sizeof(double) * lwork);
    for (i = 0; i < m; i++) {
        double t = (x[i] - g_c) / g_r, p = 1;
        for (j = 0; j < cols; j++, p *= t) A[(size_t)j * rows + i] = p;
        b[i] = y[i];
    }
    dgels_("N", &rows, &cols, &one, A, &rows, b, &rows, w, &lwork, &info);
    memcpy(a, b, sizeof(double) * cols);
    free(A); free(b); free(w);
}

static int valid(const double *x, const double *y, int m, int n, const double *px, double *py, int cnt)
{
    return x && y && px && py && m > 0 && n >= 0 && cnt > 0;
}

static void minnorm(const double *x, const double *y, int m, int n, const double *px, double *py, int cnt)
{
    double *a;
    int i;
    if (!valid(x, y, m, n, px, py, cnt)) return;
    if (n > m - 1) n = m - 1;
    a = malloc(sizeof(double) * (n + 1));
    scale(x, m);
    lsq(x, y, m, n, a);
    for (i = 0; i < cnt; i++) py[i] = poly(a, n, px[i] * g_hi / (m / 2));
    free(a);
}

void MinNorm(const double *x, const double *y, int nSelected, int n, const double *px, double *py, int cnt)
{
    minnorm(x, y, nSelected / 2, n, px, py, cnt);
}

void Chebyshev(const double *x, const double *y, int nSelected, int n, const double *px, double *py, int cnt)
{
    int m = nSelected / 2, k = n + 2, one = 1, info, i, j, it, *ref, *idx, *piv;
    double *a, *M, *e;
    if (!valid(x, y, m, n, px, py, cnt)) return;
    if (m < k) { minnorm(x, y, m, n, px, py, cnt); return; }
    idx = malloc(sizeof(int) * m); ref = malloc(sizeof(int) * k); piv = malloc(sizeof(int) * k);
    a = malloc(sizeof(double) * k); M = malloc(sizeof(double) * k * k); e = malloc(sizeof(double) * m);
    for (i = 0; i < m; i++) idx[i] = i;                       /* points in order of x */
    for (i = 1; i < m; i++) for (j = i; j > 0 && x[idx[j]] < x[idx[j - 1]]; j--) { int t = idx[j]; idx[j] = idx[j - 1]; idx[j - 1] = t; }
    scale(x, m);
    for (i = 0; i < k; i++) ref[i] = (int)((double)i * (m - 1) / (k - 1) + 0.5);
    for (it = 0; it < 200; it++) {
        int best = 0, pos;
        for (i = 0; i < k; i++) {                            /* p(x_ref) + (-1)^i h = y_ref */
            double t = (x[idx[ref[i]]] - g_c) / g_r, p = 1;
            for (j = 0; j <= n; j++, p *= t) M[j * k + i] = p;
            M[(n + 1) * k + i] = i % 2 ? -1 : 1;
            a[i] = y[idx[ref[i]]];
        }
        dgesv_(&k, &one, M, &k, piv, a, &k, &info);
        if (info) { lsq(x, y, m, n, a); break; }
        for (i = 0; i < m; i++) { e[i] = y[idx[i]] - poly(a, n, x[idx[i]]); if (fabs(e[i]) > fabs(e[best])) best = i; }
        if (fabs(e[best]) <= fabs(a[n + 1]) * (1 + 1e-9) + 1e-300) break;
        for (pos = 0; pos < k && ref[pos] < best; pos++) ;
        if (pos < k && ref[pos] == best) break;
        if (pos == 0) {
            if (e[best] * e[ref[0]] < 0) memmove(ref + 1, ref, sizeof(int) * (k - 1));
            ref[0] = best;
        } else if (pos == k) {
            if (e[best] * e[ref[k - 1]] < 0) memmove(ref, ref + 1, sizeof(int) * (k - 1));
            ref[k - 1] = best;
        } else ref[e[best] * e[ref[pos - 1]] > 0 ? pos - 1 : pos] = best;
    }
    for (i = 0; i < cnt; i++) py[i] = poly(a, n, px[i] * g_hi / (m / 2));
    free(idx); free(ref); free(piv); free(a); free(M); free(e);
}
