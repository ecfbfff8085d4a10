/* Stand-in for DHMath_c.dll, the maker's signal-processing library that 059 DHMath (DHCalibration,
 * ZoomFFTAlgorithm, DomainDifferential, VASmooth) and 121 ModalSystem (DradaVia) call through
 * DllImport. Each entry is written from its C# declaration and callers; FFTs go to Debian's FFTW 3,
 * least squares to its LAPACK. Spectra (dcomplex) are FFTW's raw one-sided r2c lines 0..n/2;
 * amplitudes are scaled to the time-domain amplitude, phases are in degrees. Windows are the
 * textbook symmetric definitions. Entries return 1 for true and 0 for false. */
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <complex.h>
#include <fftw3.h>

#define PI 3.14159265358979323846
#define DEG (180.0 / PI)

/* ---- FFT ---- */
typedef struct { int n; int oneSided; fftw_plan plan; double *in; fftw_complex *out; } FFTParam;

void *fft_malloc(int n) { return n > 0 ? calloc(n / 2 + 2, sizeof(fftw_complex)) : NULL; }
void fft_free(void *p) { free(p); }

void *fft_new(int n)
{
    FFTParam *f;
    if (n <= 0) return NULL;
    f = calloc(1, sizeof *f);
    f->n = n; f->oneSided = 1;
    f->in = fftw_alloc_real(n); f->out = fftw_alloc_complex(n / 2 + 1);
    f->plan = fftw_plan_dft_r2c_1d(n, f->in, f->out, FFTW_ESTIMATE);
    return f;
}

void fft_delete(void *p)
{
    FFTParam *f = p;
    if (!f) return;
    fftw_destroy_plan(f->plan); fftw_free(f->in); fftw_free(f->out); free(f);
}

int fft_FFT(void *p, const double *in, void *out)
{
    FFTParam *f = p;
    if (!f || !in || !out) return 0;
    memcpy(f->in, in, sizeof(double) * f->n);
    fftw_execute(f->plan);
    memcpy(out, f->out, sizeof(fftw_complex) * (f->n / 2 + 1));
    return 1;
}

int FFT(int n, const double *in, void *out)
{
    void *f = fft_new(n);
    int ok = fft_FFT(f, in, out);
    fft_delete(f);
    return ok;
}

/* amplitude of line k of an n-point transform */
static double amp(int n, const fftw_complex *s, int k)
{
    double a = cabs(s[k]) / n;
    return (k == 0 || 2 * k == n) ? a : 2 * a;
}

int fft_GetAmpli(int n, const void *spec, double *a)
{
    int k;
    if (n <= 0 || !spec || !a) return 0;
    for (k = 0; k <= n / 2; k++) a[k] = amp(n, spec, k);
    return 1;
}

int fft_GetPhase(int n, const void *spec, double *ph)
{
    const fftw_complex *s = spec;
    int k;
    if (n <= 0 || !spec || !ph) return 0;
    for (k = 0; k <= n / 2; k++) ph[k] = carg(s[k]) * DEG;
    return 1;
}

/* ---- windows (WIN_TYPE: rectangle, hanning, hamming, flattop, triangle, blackman, force, exp, kaiser) ---- */
static double bessel0(double x)
{
    double s = 1, t = 1;
    int k;
    for (k = 1; k < 50; k++) { t *= (x / (2 * k)) * (x / (2 * k)); s += t; }
    return s;
}

int win_GetWindowCoef(int n, int type, double *w)
{
    int i;
    if (n <= 0 || !w) return 0;
    for (i = 0; i < n; i++) {
        double x = n > 1 ? (double)i / (n - 1) : 0.5, c = 2 * PI * x;
        switch (type) {
        case 0: w[i] = 1; break;
        case 1: w[i] = 0.5 - 0.5 * cos(c); break;
        case 2: w[i] = 0.54 - 0.46 * cos(c); break;
        case 3: w[i] = 0.21557895 - 0.41663158 * cos(c) + 0.277263158 * cos(2 * c) - 0.083578947 * cos(3 * c) + 0.006947368 * cos(4 * c); break;
        case 4: w[i] = 1 - fabs(2 * x - 1); break;
        case 5: w[i] = 0.42 - 0.5 * cos(c) + 0.08 * cos(2 * c); break;
        case 6: w[i] = i < (n + 9) / 10 ? 1 : 0; break;               /* force: first tenth */
        case 7: w[i] = exp(-3 * log(10.0) * i / n); break;               /* exponential: 3 decades over the block */
        case 8: w[i] = bessel0(8.6 * sqrt(1 - (2 * x - 1) * (2 * x - 1))) / bessel0(8.6); break;
        default: return 0;
        }
    }
    return 1;
}

int win_AddWindow(int n, const double *src, const double *w, double *res)
{
    int i;
    if (n <= 0 || !src || !w || !res) return 0;
    for (i = 0; i < n; i++) res[i] = src[i] * w[i];
    return 1;
}

int Window(int n, int type, const double *src, double *res)
{
    double *w = malloc(sizeof(double) * (n > 0 ? n : 1));
    int ok = win_GetWindowCoef(n, type, w) && win_AddWindow(n, src, w, res);
    free(w);
    return ok;
}

int RemoveDC(int n, const double *src, double *res)
{
    double m = 0;
    int i;
    if (n <= 0 || !src || !res) return 0;
    for (i = 0; i < n; i++) m += src[i];
    m /= n;
    for (i = 0; i < n; i++) res[i] = src[i] - m;
    return 1;
}

/* ---- differential: windowed band-limited FIR differentiator ---- */
int Differential(int n, const double *src, double *res, int timeMs, double fs, double fc)
{
    int m, k, i;
    double wc, g = 0, *h;
    if (n <= 0 || !src || !res || fs <= 0) return 0;
    m = (int)(fs * timeMs / 2000.0);                     /* half length from the FIR time */
    if (m < 1) m = 1;
    if (m > n / 2 && n >= 2) m = n / 2 > 0 ? n / 2 : 1;
    wc = (fc > 0 && fc < fs / 2) ? 2 * PI * fc / fs : PI;
    h = calloc(2 * m + 1, sizeof(double));
    for (k = 1; k <= m; k++) {
        double v = (wc * k * cos(wc * k) - sin(wc * k)) / (PI * k * k);
        v *= 0.54 + 0.46 * cos(PI * k / (m + 1));
        h[m + k] = v; h[m - k] = -v;
        g -= 2 * k * v;                                  /* response to a unit ramp */
    }
    for (i = 0; i < n; i++) {
        double s = 0;
        for (k = -m; k <= m; k++) {
            int j = i - k;
            j = j < 0 ? 0 : (j >= n ? n - 1 : j);
            s += h[m + k] * src[j];
        }
        res[i] = s / g * fs;
    }
    /* the ends have too few points for the filter: one-sided differences there */
    for (i = 0; i < n && n >= 2; i++) {
        int a = i > 0 ? i - 1 : 0, b = i + 1 < n ? i + 1 : n - 1;
        if (i >= m && i < n - m) continue;
        res[i] = (src[b] - src[a]) * fs / (b - a);
    }
    free(h);
    return 1;
}

/* ---- smoothing ---- */
int Slidingfilter(int len, const float *d, float *res)
{
    double s = 0;
    int i;
    if (len <= 0 || !d || !res) return 0;
    for (i = 0; i < len; i++) s += d[i];
    *res = (float)(s / len);
    return 1;
}

/* Savitzky-Golay quadratic smoothing coefficients for the window centre; odd lengths 3..29. */
int SGfilter(int len, float *c)
{
    int m = (len - 1) / 2, i;
    double den;
    if (len < 3 || len > 29 || len % 2 == 0 || !c) return 0;
    den = (2.0 * m - 1) * (2.0 * m + 1) * (2.0 * m + 3);
    for (i = -m; i <= m; i++) c[i + m] = (float)((3.0 * (3.0 * m * m + 3 * m - 1) - 15.0 * i * i) / den);
    return len;
}

/* ---- fits (DHCalibration) ---- */
static int line_fit(int n, const float *x, const float *y, int logx, double *k, double *b)
{
    double sx = 0, sy = 0, sxx = 0, sxy = 0, d;
    int i;
    if (n < 2 || !x || !y) return 0;
    for (i = 0; i < n; i++) {
        double xi = logx ? log10(fabs(x[i])) : x[i];
        sx += xi; sy += y[i]; sxx += xi * xi; sxy += xi * y[i];
    }
    d = n * sxx - sx * sx;
    if (fabs(d) < 1e-30) return 0;
    *k = (n * sxy - sx * sy) / d;
    *b = (sy - *k * sx) / n;
    return 1;
}

int LSfit(int n, const float *x, const float *y, float *slope, float *icpt)
{
    double k, b;
    if (!line_fit(n, x, y, 0, &k, &b)) return 0;
    *slope = (float)k; *icpt = (float)b;
    return 1;
}

/* Algebraic circle fit: x^2 + y^2 + D x + E y + F = 0 in the least-squares sense (LAPACK dgels). */
extern void dgels_(const char *t, const int *m, const int *n, const int *nrhs, double *a, const int *lda,
                   double *b, const int *ldb, double *work, const int *lwork, int *info);

int Circlefit(int n, const float *x, const float *y, float *xc, float *yc, float *r)
{
    int i, three = 3, one = 1, lwork = 64 + 3 * n, info = 0;
    double *a, *b, *work, D, E, F, rr;
    if (n < 3 || !x || !y) return 0;
    a = malloc(sizeof(double) * 3 * n); b = malloc(sizeof(double) * n); work = malloc(sizeof(double) * lwork);
    for (i = 0; i < n; i++) {
        a[i] = x[i]; a[n + i] = y[i]; a[2 * n + i] = 1;
        b[i] = -((double)x[i] * x[i] + (double)y[i] * y[i]);
    }
    dgels_("N", &n, &three, &one, a, &n, b, &n, work, &lwork, &info);
    D = b[0]; E = b[1]; F = b[2];
    free(a); free(work); free(b);
    rr = D * D / 4 + E * E / 4 - F;
    if (info != 0 || rr <= 0) return 0;
    *xc = (float)(-D / 2); *yc = (float)(-E / 2); *r = (float)sqrt(rr);
    return 1;
}

/* Tafel lines V = a + b log10|I| for the anodic (up) and cathodic (down) branches; they cross at the
 * corrosion current I0 and potential V0. SlopeA and SlopeC are the Tafel slopes ba and bc (> 0). */
int Tafelfit(int nUp, const float *iUp, const float *vUp, int nDown, const float *iDown, const float *vDown,
             float *kUp, float *bUp, float *kDown, float *bDown, float *ba, float *bc, float *i0, float *v0)
{
    double k1, b1, k2, b2, lg;
    if (!line_fit(nUp, iUp, vUp, 1, &k1, &b1) || !line_fit(nDown, iDown, vDown, 1, &k2, &b2)) return 0;
    if (fabs(k1 - k2) < 1e-30) return 0;
    lg = (b2 - b1) / (k1 - k2);
    *kUp = (float)k1; *bUp = (float)b1; *kDown = (float)k2; *bDown = (float)b2;
    *ba = (float)fabs(k1); *bc = (float)fabs(k2);
    *i0 = (float)pow(10, lg); *v0 = (float)(b1 + k1 * lg);
    return 1;
}

int GetLineCurve(float k, float b, int n, float *x, float *y)
{
    int i;
    if (n <= 0 || !x || !y) return 0;
    for (i = 0; i < n; i++) { x[i] = (float)i; y[i] = k * i + b; }
    return 1;
}

int GetCircleCurve(float xc, float yc, float r, int n, float *x, float *y)
{
    int i;
    if (n <= 1 || !x || !y) return 0;
    for (i = 0; i < n; i++) {
        double t = 2 * PI * i / (n - 1);
        x[i] = (float)(xc + r * cos(t)); y[i] = (float)(yc + r * sin(t));
    }
    return 1;
}

/* Butler-Volmer curve I = I0 (10^((V-V0)/ba) - 10^(-(V-V0)/bc)) over V0 +- two decades of the wider slope. */
int GetTafelCurve(float kUp, float kDown, float i0, float v0, int n, float *v, float *cur)
{
    double ba = fabs(kUp), bc = fabs(kDown), span = 2 * (ba > bc ? ba : bc);
    int i;
    if (n <= 1 || !v || !cur || ba <= 0 || bc <= 0) return 0;
    for (i = 0; i < n; i++) {
        double e = -span + 2 * span * i / (n - 1);
        v[i] = (float)(v0 + e);
        cur[i] = (float)(i0 * (pow(10, e / ba) - pow(10, -e / bc)));
    }
    return 1;
}

void LinesCrossPoint(float k1, float b1, float k2, float b2, float *x, float *y)
{
    if (fabs((double)k1 - k2) < 1e-30) { *x = *y = NAN; return; }
    *x = (b2 - b1) / (k1 - k2);
    *y = k1 * *x + b1;
}

/* ---- zoom FFT: the lines of the band [start, end] at the zoomed resolution fs / (N * zoom) ---- */
int Zoom_GetNeedCount(int nFFT, int zoom, float fs, float f0, float f1, int *len)
{
    double df;
    int n, total;
    if (nFFT <= 0 || zoom <= 0 || fs <= 0 || f1 < f0 || f0 < 0 || !len) return 0;
    df = (double)fs / ((double)nFFT * zoom);
    total = nFFT * zoom / 2 + 1;
    n = (int)floor((f1 - f0) / df + 1e-6) + 1;
    if ((int)floor(f0 / df + 0.5) + n > total) n = total - (int)floor(f0 / df + 0.5);
    *len = n > 0 ? n : 0;
    return *len > 0;
}

/* src holds N * zoom samples; the window is amplitude-corrected so a sine shows its amplitude.
 * Out: amplitudes in ampOut, the complex lines (re, im) in cpxOut. */
int ZoomFFT(int nFFT, int zoom, const float *src, float fs, float f0, float f1, int win, int len,
            float *ampOut, float *cpxOut)
{
    int need = 0, m = nFFT * zoom, i, k0;
    double *x, *w, g = 0;
    fftw_complex *s;
    fftw_plan p;
    if (!Zoom_GetNeedCount(nFFT, zoom, fs, f0, f1, &need) || !src || !ampOut || !cpxOut || len <= 0) return 0;
    if (len > need) len = need;
    x = fftw_alloc_real(m); s = fftw_alloc_complex(m / 2 + 1); w = malloc(sizeof(double) * m);
    if (!win_GetWindowCoef(m, win, w)) for (i = 0; i < m; i++) w[i] = 1;
    for (i = 0; i < m; i++) { x[i] = src[i] * w[i]; g += w[i]; }
    p = fftw_plan_dft_r2c_1d(m, x, s, FFTW_ESTIMATE);
    fftw_execute(p);
    k0 = (int)floor(f0 / ((double)fs / m) + 0.5);
    for (i = 0; i < len; i++) {
        int k = k0 + i;
        double sc = (k == 0 || 2 * k == m) ? 1 / g : 2 / g;
        ampOut[i] = (float)(cabs(s[k]) * sc);
        cpxOut[2 * i] = (float)(creal(s[k]) * sc); cpxOut[2 * i + 1] = (float)(cimag(s[k]) * sc);
    }
    fftw_destroy_plan(p); fftw_free(x); fftw_free(s); free(w);
    return 1;
}

/* ---- vibration eigen values (EIGEN_STRUCT) and shaft orbit ---- */
typedef struct { int type; double p[2]; char ok; double v; } EIGEN;
typedef struct { char single; double p[4]; char ok; double amp; } DIAG;

/* one-sided spectrum of n samples: the given one or a new one (caller frees *own) */
static const fftw_complex *spectrum(int n, const double *src, const void *given, fftw_complex **own)
{
    *own = NULL;
    if (given) return given;
    *own = fftw_alloc_complex(n / 2 + 1);
    FFT(n, src, *own);
    return *own;
}

/* the line nearest to position pos (search +-1 for the peak unless exact) */
static int line_at(int n, const fftw_complex *s, double pos, int exact)
{
    int k = (int)floor(pos + 0.5), best = k, j;
    if (k < 0 || k > n / 2) return -1;
    if (!exact)
        for (j = k - 1; j <= k + 1; j++)
            if (j >= 0 && j <= n / 2 && cabs(s[j]) > cabs(s[best])) best = j;
    return best;
}

/* linesPerOrder: spectrum lines per rotation order (0: no speed); df: Hz per line */
static int eigen(int n, const double *x, const void *spec, int cnt, EIGEN *e, double linesPerOrder, double df, int exact)
{
    fftw_complex *own;
    const fftw_complex *s;
    double mean = 0, ms = 0, mx, mn;
    int i, c;
    if (n <= 0 || !x || !e || cnt <= 0) return 0;
    s = spectrum(n, x, spec, &own);
    mx = mn = x[0];
    for (i = 0; i < n; i++) { mean += x[i]; ms += x[i] * x[i]; if (x[i] > mx) mx = x[i]; if (x[i] < mn) mn = x[i]; }
    mean /= n; ms /= n;
    for (c = 0; c < cnt; c++) {
        EIGEN *q = &e[c];
        double ord = -1, pos = -1;
        int t = q->type, k;
        q->ok = 1;
        switch (t) {
        case 0: q->v = mean; continue;
        case 1: q->v = sqrt(ms); continue;
        case 2: q->v = mx; continue;
        case 3: q->v = fabs(mx) > fabs(mn) ? fabs(mx) : fabs(mn); continue;
        case 4: q->v = sqrt(2 * ms); continue;
        case 5: case 7: q->v = mx - mn; continue;
        case 6: q->v = 2 * sqrt(2 * ms); continue;
        case 21: case 22: ord = 1; break;
        case 23: case 24: ord = 2; break;
        case 25: case 26: ord = 0.5; break;
        case 27: case 28: ord = q->p[0]; break;
        case 29: case 30: pos = df > 0 ? q->p[0] / df : -1; break;
        case 31: {
            double lo, hi, sum = 0;
            double scale = linesPerOrder > 0 ? linesPerOrder : (df > 0 ? 1 / df : 0);
            lo = (q->p[0] - q->p[1] / 2) * scale; hi = (q->p[0] + q->p[1] / 2) * scale;
            if (scale <= 0) { q->ok = 0; continue; }
            for (k = (int)ceil(lo - 1e-9); k <= (int)floor(hi + 1e-9); k++)
                if (k >= 0 && k <= n / 2) { double a = amp(n, s, k); sum += k == 0 ? a * a : a * a / 2; }
            q->v = sum;
            continue;
        }
        default: q->ok = 0; continue;
        }
        if (ord >= 0) pos = linesPerOrder > 0 ? ord * linesPerOrder : -1;
        k = pos >= 0 ? line_at(n, s, pos, exact) : -1;
        if (k < 0) { q->ok = 0; continue; }
        q->v = (t % 2 == 1) ? amp(n, s, k) : carg(s[k]) * DEG;
    }
    if (own) fftw_free(own);
    return 1;
}

int VibEigenCycle(int n, const double *x, const void *spec, int cnt, EIGEN *e, int orderPerCycle, int cycles, double speed)
{
    if (orderPerCycle <= 0 || cycles <= 0) return 0;
    return eigen(n, x, spec, cnt, e, cycles, speed > 0 ? speed / 60.0 / cycles : 0, 1);
}

int VibEigenUncycle(int n, const double *x, const void *spec, int cnt, EIGEN *e, double fs, double speed)
{
    double df = n > 0 ? fs / n : 0;
    if (fs <= 0) return 0;
    return eigen(n, x, spec, cnt, e, speed > 0 ? speed / 60.0 / df : 0, df, 0);
}

int VibEigenUncycleNoSpeed(int n, const double *x, const void *spec, int cnt, EIGEN *e, double fs)
{
    return VibEigenUncycle(n, x, spec, cnt, e, fs, 0);
}

/* one component of a wave: the harmonic the eigen type names, or the wave less its mean */
static int orbit_part(int n, const double *x, int type, double prm, double fs, double speed, double *out)
{
    double f = -1, ord = -1;
    int i;
    if (type == 21 || type == 22) ord = 1;
    else if (type == 23 || type == 24) ord = 2;
    else if (type == 25 || type == 26) ord = 0.5;
    else if (type == 27 || type == 28) ord = prm;
    else if (type == 29 || type == 30) f = prm;
    if (ord >= 0) { if (speed <= 0) return 0; f = ord * speed / 60.0; }
    if (f < 0) return RemoveDC(n, x, out);
    {
        fftw_complex *own;
        const fftw_complex *s = spectrum(n, x, NULL, &own);
        int k = line_at(n, s, f * n / fs, 0);
        if (k < 0) { fftw_free(own); return 0; }
        for (i = 0; i < n; i++) out[i] = amp(n, s, k) * cos(2 * PI * k * i / n + carg(s[k]));
        fftw_free(own);
    }
    return 1;
}

/* The orbit comes in the probes' axes; angle (the probes' mounting angle, 45 by default) turns it by
 * angle - 45 degrees. */
int VibShaftCenterOrbitWave(int n, const double *x, const double *y, int type, double xp, double yp,
                            double fs, double speed, double *xo, double *yo, double angle)
{
    double a = (angle - 45) / DEG, c = cos(a), s = sin(a);
    int i;
    if (n <= 0 || !x || !y || !xo || !yo || fs <= 0) return 0;
    if (!orbit_part(n, x, type, xp, fs, speed, xo) || !orbit_part(n, y, type, yp, fs, speed, yo)) return 0;
    for (i = 0; i < n; i++) { double u = xo[i], v = yo[i]; xo[i] = u * c - v * s; yo[i] = u * s + v * c; }
    return 1;
}

/* ---- diagnosis: amplitude at characteristic orders (dNum x dOctaveCoef), or the peak over a band ---- */
static int diag(int lines, const double *a, int cnt, DIAG *d, double linesPerOrder)
{
    int c, k;
    if (lines <= 0 || !a || !d || cnt <= 0 || linesPerOrder <= 0) return 0;
    for (c = 0; c < cnt; c++) {
        DIAG *q = &d[c];
        double lo, hi;
        if (q->single) lo = hi = q->p[0] * q->p[1] * linesPerOrder;
        else { lo = q->p[0] * q->p[1] * linesPerOrder; hi = q->p[2] * q->p[3] * linesPerOrder; }
        if (lo > hi) { double t = lo; lo = hi; hi = t; }
        q->ok = 0; q->amp = 0;
        for (k = (int)floor(lo + 0.5); k <= (int)floor(hi + 0.5); k++)
            if (k >= 0 && k < lines && (!q->ok || a[k] > q->amp)) { q->amp = a[k]; q->ok = 1; }
    }
    return 1;
}

int DiagCharaAmpliCycle(int orderPerCycle, int cycles, const double *a, int cnt, DIAG *d)
{
    return diag(orderPerCycle * cycles / 2 + 1, a, cnt, d, cycles);
}

int DiagCharaAmpliUncycle(int n, const double *a, int cnt, DIAG *d, double fs, double speed)
{
    if (fs <= 0 || speed <= 0) return 0;
    return diag(n / 2 + 1, a, cnt, d, speed / 60.0 / (fs / n));
}

/* ---- transfer path analysis (complex floats, re and im interleaved) ---- */
extern void cgels_(const char *t, const int *m, const int *n, const int *nrhs, float complex *a, const int *lda,
                   float complex *b, const int *ldb, float complex *work, const int *lwork, int *info);

/* Load forces F from reference responses X and FRFs H, line by line: X = H F in the least-squares
 * sense. X[r][line], H[r][l][line], F[l][line]. */
int tpa_GetLoadForce(int nRef, int nLoad, int nLines, const float *X, const float *H, float *F)
{
    const float complex *x = (const float complex *)X, *h = (const float complex *)H;
    float complex *f = (float complex *)F, *a, *b, *work;
    int line, r, l, one = 1, ldb = nRef > nLoad ? nRef : nLoad, lwork = 64 * (nRef + nLoad), info = 0, ok = 1;
    if (nRef <= 0 || nLoad <= 0 || nLines <= 0 || nRef < nLoad || !X || !H || !F) return 0;
    a = malloc(sizeof *a * nRef * nLoad); b = malloc(sizeof *b * ldb); work = malloc(sizeof *work * lwork);
    for (line = 0; line < nLines; line++) {
        for (r = 0; r < nRef; r++) {
            b[r] = x[r * nLines + line];
            for (l = 0; l < nLoad; l++) a[l * nRef + r] = h[(r * nLoad + l) * nLines + line];
        }
        cgels_("N", &nRef, &nLoad, &one, a, &nRef, b, &ldb, work, &lwork, &info);
        if (info != 0) ok = 0;
        for (l = 0; l < nLoad; l++) f[l * nLines + line] = info == 0 ? b[l] : 0;
    }
    free(a); free(b); free(work);
    return ok;
}

/* Response of each path point: R[p][line] = sum over loads of H[p][l][line] F[l][line]. */
int tpa_GetPathResponse(int nPath, int nLoad, int nLines, const float *F, const float *H, float *R)
{
    const float complex *f = (const float complex *)F, *h = (const float complex *)H;
    float complex *res = (float complex *)R;
    int p, l, line;
    if (nPath <= 0 || nLoad <= 0 || nLines <= 0 || !F || !H || !R) return 0;
    for (p = 0; p < nPath; p++)
        for (line = 0; line < nLines; line++) {
            float complex s = 0;
            for (l = 0; l < nLoad; l++) s += h[(p * nLoad + l) * nLines + line] * f[l * nLines + line];
            res[p * nLines + line] = s;
        }
    return 1;
}

int tpa_GetAmpliPhase(int n, const float *c, float *a, float *ph)
{
    int i;
    if (n <= 0 || !c || !a || !ph) return 0;
    for (i = 0; i < n; i++) { a[i] = hypotf(c[2 * i], c[2 * i + 1]); ph[i] = (float)(atan2(c[2 * i + 1], c[2 * i]) * DEG); }
    return 1;
}

int tpa_GetAmpliPhaseDB(int n, const float *c, float *a, float *ph)
{
    int i;
    if (!tpa_GetAmpliPhase(n, c, a, ph)) return 0;
    for (i = 0; i < n; i++) a[i] = (float)(20 * log10(a[i] > 1e-12f ? a[i] : 1e-12f));
    return 1;
}

/* ---- P-modal (phase resonance) indicators from time histories ---- */
/* complex value of x at the force's dominant line k (DFT of that line only) */
static double complex dft_line(int n, const float *x, int k)
{
    double complex s = 0;
    int i;
    for (i = 0; i < n; i++) s += x[i] * cexp(-2 * I * PI * (double)k * i / n);
    return s;
}

static int main_line(int n, const float *f)
{
    double *x = malloc(sizeof(double) * n), bm = 0;
    fftw_complex *s = fftw_alloc_complex(n / 2 + 1);
    int k, best = -1;
    for (k = 0; k < n; k++) x[k] = f[k];
    FFT(n, x, s);
    for (k = 1; k <= n / 2; k++) if (cabs(s[k]) > bm) { bm = cabs(s[k]); best = k; }
    free(x); fftw_free(s);
    return best;
}

/* Phase of the response against the force at the force's frequency, degrees; -9999 on error. */
float PmodalGetPhaseDiff(int n, const float *force, const float *resp)
{
    int k;
    if (n < 4 || !force || !resp || (k = main_line(n, force)) < 0) return -9999;
    return (float)(carg(dft_line(n, resp, k) / dft_line(n, force, k)) * DEG);
}

/* Mode indicator 1 - sum |Re x_i| |x_i| / sum |x_i|^2 over the responses, phase referred to the force:
 * 1 at pure phase resonance (all responses in quadrature), 0 when all are in phase; -1 on error. */
float PmodalGetSweepIndicator(int n, const float *force, int nResp, const float *resp)
{
    double complex f;
    double num = 0, den = 0;
    int k, r;
    if (n < 4 || nResp <= 0 || !force || !resp || (k = main_line(n, force)) < 0) return -1;
    f = dft_line(n, force, k);
    for (r = 0; r < nResp; r++) {
        double complex x = dft_line(n, resp + (size_t)r * n, k) * conj(f) / cabs(f);
        num += fabs(creal(x)) * cabs(x); den += cabs(x) * cabs(x);
    }
    return den > 0 ? (float)(1 - num / den) : -1;
}

/* ---- P-modal state (121 DrataZo): Init keeps the modal model; the tuning sweep scores each frequency step with
 * the indicator above and keeps its response shape (per response: |X/F|, phase in degrees, Re, Im at the force
 * line); GetFreqPlan hands back the best-scoring steps. Init comes first, as DradaVia says; it keeps the modal model
 * (real shapes nModal x nResp, mode after mode, frequencies in Hz, damping ratios) that GetExciterPlan plans the exciters
 * on. The complex-power identification (SetSweepParam4Identi, CalcComplexPower, GetComplexPower), the force ratios
 * recalculated from measured responses (RecalForceRatio) and the fault diagnosis DiagResult are the maker's methods
 * and outgrow their callers: those entries report failure (FALSE), which ends the identification sweep and which
 * DrataZo logs. */
typedef struct { int nExc, nResp, nModal, nMain, nSweep, nData, done; float *freq, *ind, *shape, *mShape, *mFreq, *mDamp; } PModal;

void *pmodal_new(void) { return calloc(1, sizeof(PModal)); }

static void pmodal_clear(PModal *p) { free(p->freq); free(p->ind); free(p->shape); p->freq = p->ind = p->shape = NULL; p->done = 0; }

static void pmodal_clear_model(PModal *p) { free(p->mShape); free(p->mFreq); free(p->mDamp); p->mShape = p->mFreq = p->mDamp = NULL; }

void pmodal_delete(void *h) { if (h) { pmodal_clear(h); pmodal_clear_model(h); free(h); } }

static float *copy_floats(const float *x, int n)
{
    float *c = malloc(sizeof(float) * n);
    memcpy(c, x, sizeof(float) * n);
    return c;
}

int pmodal_Init(void *h, int nExc, int nResp, int nModal, int mainPos, const float *shape, const float *freq, const float *damp)
{
    PModal *p = h;
    if (!p || nExc <= 0 || nResp < nExc || nModal <= 0 || mainPos < 0 || mainPos >= nModal || !shape || !freq || !damp) return 0;
    pmodal_clear(p);
    pmodal_clear_model(p);
    p->nExc = nExc; p->nResp = nResp; p->nModal = nModal; p->nMain = mainPos;
    p->mShape = copy_floats(shape, nModal * nResp); p->mFreq = copy_floats(freq, nModal); p->mDamp = copy_floats(damp, nModal);
    return 1;
}

/* One exciter plan on the model: forces at the response positions pos, their ratios the main mode's shape there scaled
 * to the largest; its purity is the mode indicator of the model's responses at the main mode's frequency, each mode
 * answering 1 / (fr^2 - f^2 + 2j zeta fr f) to the forces it sees (0 when the main mode has a node at every exciter). */
static float plan_purity(const PModal *p, const int *pos, float *ratio)
{
    const float *mainShape = p->mShape + (size_t)p->nMain * p->nResp;
    double f = p->mFreq[p->nMain], max = 0, num = 0, den = 0;
    double complex x, q;
    int e, m, r;
    for (e = 0; e < p->nExc; e++) if (fabs(mainShape[pos[e]]) > max) max = fabs(mainShape[pos[e]]);
    for (e = 0; e < p->nExc; e++) ratio[e] = max > 0 ? (float)(mainShape[pos[e]] / max) : 0;
    if (max <= 0) return 0;
    for (r = 0; r < p->nResp; r++) {
        for (x = 0, m = 0; m < p->nModal; m++) {
            double fr = p->mFreq[m];
            for (q = 0, e = 0; e < p->nExc; e++) q += p->mShape[(size_t)m * p->nResp + pos[e]] * ratio[e];
            x += p->mShape[(size_t)m * p->nResp + r] * q / (fr * fr - f * f + 2 * I * p->mDamp[m] * fr * f);
        }
        num += fabs(creal(x)) * cabs(x); den += cabs(x) * cabs(x);
    }
    return den > 0 ? (float)(1 - num / den) : 0;
}

int pmodal_SetSweepParam4Tune(void *h, int nSweep, int nData)
{
    PModal *p = h;
    if (!p || p->nResp <= 0 || nSweep <= 0 || nData < 4) return 0;
    pmodal_clear(p);
    p->nSweep = nSweep; p->nData = nData;
    p->freq = malloc(sizeof(float) * nSweep); p->ind = malloc(sizeof(float) * nSweep);
    p->shape = malloc(sizeof(float) * 4 * p->nResp * nSweep);
    return 1;
}

float pmodal_GetSweepIndicator(void *h, float freq, const float *force, const float *resp)
{
    PModal *p = h;
    float ind, *s;
    int k, r;
    double complex f;
    if (!p || p->nResp <= 0 || !p->freq || p->done >= p->nSweep || !force || !resp) return -1;
    ind = PmodalGetSweepIndicator(p->nData, force, p->nResp, resp);
    if (ind < 0) return -1;
    k = main_line(p->nData, force);
    f = dft_line(p->nData, force, k);
    s = p->shape + (size_t)4 * p->nResp * p->done;
    for (r = 0; r < p->nResp; r++) {
        double complex x = dft_line(p->nData, resp + (size_t)r * p->nData, k) / f;
        s[4 * r] = (float)cabs(x); s[4 * r + 1] = (float)(carg(x) * DEG); s[4 * r + 2] = (float)creal(x); s[4 * r + 3] = (float)cimag(x);
    }
    p->freq[p->done] = freq; p->ind[p->done++] = ind;
    return ind;
}

int pmodal_GetFreqPlan(void *h, int nPlan, float *freq, float *purity, float *shape)
{
    PModal *p = h;
    int i, j, b, *used;
    if (!p || nPlan <= 0 || nPlan > p->done || !freq || !purity || !shape) return 0;
    used = calloc(p->done, sizeof(int));
    for (i = 0; i < nPlan; i++) {
        for (b = -1, j = 0; j < p->done; j++) if (!used[j] && (b < 0 || p->ind[j] > p->ind[b])) b = j;
        used[b] = 1; freq[i] = p->freq[b]; purity[i] = p->ind[b];
        memcpy(shape + (size_t)4 * p->nResp * i, p->shape + (size_t)4 * p->nResp * b, sizeof(float) * 4 * p->nResp);
    }
    free(used);
    return 1;
}

int pmodal_SetSweepParam4Identi(void *h, int nSweep, int nData, int mainForcePos) { return 0; }

int pmodal_CalcComplexPower(void *h, float freq, const float *ratio, const float *force, const float *resp, float *re, float *im)
{
    return 0;
}

int pmodal_GetComplexPower(void *h, float *freq, float *damp) { return 0; }

/* Of all choices of nExc exciter positions among the nResp responses, the nPlan purest (the earlier choice first when
 * equal): per plan its nExc positions (0-based) and force ratios, and its purity. FALSE without a model, or when there
 * are fewer choices than nPlan. */
int pmodal_GetExciterPlan(void *h, int nPlan, int *arrangement, float *ratio, float *purity)
{
    PModal *p = h;
    int *pos, i, j, n = 0;
    float *r, u;
    if (!p || !p->mShape || nPlan <= 0 || !arrangement || !ratio || !purity) return 0;
    pos = malloc(sizeof(int) * p->nExc); r = calloc(p->nExc, sizeof(float));
    for (i = 0; i < p->nExc; i++) pos[i] = i;
    for (;;) {
        u = plan_purity(p, pos, r);
        for (i = 0; i < n && purity[i] >= u; i++) ;
        if (i < nPlan) {
            if (n < nPlan) n++;
            for (j = n - 1; j > i; j--) {
                purity[j] = purity[j - 1];
                memcpy(arrangement + (size_t)j * p->nExc, arrangement + (size_t)(j - 1) * p->nExc, sizeof(int) * p->nExc);
                memcpy(ratio + (size_t)j * p->nExc, ratio + (size_t)(j - 1) * p->nExc, sizeof(float) * p->nExc);
            }
            purity[i] = u;
            memcpy(arrangement + (size_t)i * p->nExc, pos, sizeof(int) * p->nExc);
            memcpy(ratio + (size_t)i * p->nExc, r, sizeof(float) * p->nExc);
        }
        /* the next choice in lexicographic order */
        for (i = p->nExc - 1; i >= 0 && pos[i] == p->nResp - p->nExc + i; i--) ;
        if (i < 0) break;
        for (pos[i]++, j = i + 1; j < p->nExc; j++) pos[j] = pos[j - 1] + 1;
    }
    free(pos); free(r);
    return n == nPlan;
}

int pmodal_RecalForceRatio(void *h, const float *mainForce, const int *arrangement, const float *resp, float *ratio) { return 0; }

int DiagResult(const int *charaFreqNum, const double *charaAmpli, const double *low, const double *high, const int *level, double *prob) { return 0; }
