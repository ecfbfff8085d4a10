/* Replacement for arithmetic.dll, the maker's block-analysis kernel behind 059 Arithmetic.cs, written from its caller
 * 125 FRFAlgorithm (the transfer-function job, ARITHMETIC_DHTRF). An object per class id holds a block size, the
 * reference and response windows and the averaged spectra Gxx, Gyy, Gyx (FFTW 3 transforms). Codes as the caller
 * maps them: windows 0 Hanning, 1 Hamming, 2 Blackman, 4 flat top, 5 rectangle, 6 force (1 from start to end of
 * the block, fractions), 7 triangle (3 Kaiser has no parameter here and is refused); averaging 0 linear,
 * 1 exponential (each block moves the mean 1/fltExp of the way, 2 when fltExp is 0), 2 peak hold, 3 none;
 * nCommonData 0 gives H1 = Gyx/Gxx, otherwise H2 = Gyy/Gxy. Results: the transfer function (Re, Im interleaved) and
 * the coherence |Gyx|^2/(Gxx Gyy) over the analysis band of N/2.56+1 lines, lines below fltSepValue Hz set to 0;
 * the impulse response, the inverse transform of H, N points. BackBlock takes the last block out again. */
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <complex.h>
#include <fftw3.h>

#define PI 3.14159265358979323846
#define MAXOBJ 256
typedef double complex dc;
typedef struct {
    int n, avg, h2, count, prevCount;
    float fs, expDiv;
    double *wRef, *wResp, *gxx, *gyy, *pxx, *pyy;
    dc *gyx, *pyx;
} Obj;
static Obj *g_obj[MAXOBJ];

static Obj *get(int id) { return id > 0 && id < MAXOBJ ? g_obj[id] : NULL; }

void EraseObj(int id)
{
    Obj *o = get(id);
    if (!o) return;
    free(o->wRef); free(o->wResp); free(o->gxx); free(o->gyy); free(o->pxx); free(o->pyy); free(o->gyx); free(o->pyx);
    free(o); g_obj[id] = NULL;
}

int InitArithmetic(int id, int arithmeticId, int n, int avg, int common)
{
    Obj *o;
    int i, m = n / 2 + 1;
    if (arithmeticId != 2 || n < 4 || avg < 0 || avg > 3) return -1;
    if (get(id)) EraseObj(id);
    for (id = 1; id < MAXOBJ && g_obj[id]; id++) ;
    if (id == MAXOBJ) return -1;
    o = g_obj[id] = calloc(1, sizeof(Obj));
    o->n = n; o->avg = avg; o->h2 = common != 0; o->expDiv = 2;
    o->wRef = malloc(sizeof(double) * n); o->wResp = malloc(sizeof(double) * n);
    for (i = 0; i < n; i++) o->wRef[i] = o->wResp[i] = 1;
    o->gxx = calloc(m, sizeof(double)); o->gyy = calloc(m, sizeof(double)); o->gyx = calloc(m, sizeof(dc));
    o->pxx = calloc(m, sizeof(double)); o->pyy = calloc(m, sizeof(double)); o->pyx = calloc(m, sizeof(dc));
    return id;
}

int InitWinType(int id, int bRef, int type, float start, float end, float fs, float fltExp)
{
    Obj *o = get(id);
    double *w, a[5] = { 0 };
    int i, n;
    if (!o || fs <= 0) return 0;
    n = o->n; w = bRef ? o->wRef : o->wResp;
    switch (type) {
    case 0: a[0] = 0.5; a[1] = 0.5; break;
    case 1: a[0] = 0.54; a[1] = 0.46; break;
    case 2: a[0] = 0.42; a[1] = 0.5; a[2] = 0.08; break;
    case 4: a[0] = 0.21557895; a[1] = 0.41663158; a[2] = 0.277263158; a[3] = 0.083578947; a[4] = 0.006947368; break;
    case 5: case 6: case 7: break;
    default: return 0;
    }
    for (i = 0; i < n; i++) {
        double x = (double)i / (n - 1);
        if (type == 5) w[i] = 1;
        else if (type == 6) w[i] = i >= (int)(n * start) && i < (int)(n * end);
        else if (type == 7) w[i] = 1 - fabs(2 * x - 1);
        else w[i] = a[0] - a[1] * cos(2 * PI * x) + a[2] * cos(4 * PI * x) - a[3] * cos(6 * PI * x) + a[4] * cos(8 * PI * x);
    }
    o->fs = fs; o->expDiv = fltExp != 0 ? fltExp : 2;
    return 1;
}

static void spectrum(const Obj *o, const float *x, const double *w, fftw_complex *out)
{
    double *in = fftw_alloc_real(o->n);
    fftw_plan p = fftw_plan_dft_r2c_1d(o->n, in, out, FFTW_ESTIMATE);
    int i;
    for (i = 0; i < o->n; i++) in[i] = x[i] * w[i];
    fftw_execute(p);
    fftw_destroy_plan(p); fftw_free(in);
}

int AnalyzeArithmetic(int id, const float *resp, const float *ref, int n)
{
    Obj *o = get(id);
    fftw_complex *X, *Y;
    int k, m;
    if (!o || !resp || !ref || n != o->n) return 0;
    m = n / 2 + 1;
    X = fftw_alloc_complex(m); Y = fftw_alloc_complex(m);
    spectrum(o, ref, o->wRef, X); spectrum(o, resp, o->wResp, Y);
    memcpy(o->pxx, o->gxx, sizeof(double) * m); memcpy(o->pyy, o->gyy, sizeof(double) * m);
    memcpy(o->pyx, o->gyx, sizeof(dc) * m); o->prevCount = o->count;
    for (k = 0; k < m; k++) {
        double xx = creal(X[k] * conj(X[k])), yy = creal(Y[k] * conj(Y[k]));
        dc yx = Y[k] * conj(X[k]);
        double f = o->avg == 0 ? 1.0 / (o->count + 1) : o->avg == 1 ? (o->count ? 1 / o->expDiv : 1) : 1;
        if (o->avg == 2 && o->count) {
            if (xx > o->gxx[k]) o->gxx[k] = xx;
            if (yy > o->gyy[k]) o->gyy[k] = yy;
            if (cabs(yx) > cabs(o->gyx[k])) o->gyx[k] = yx;
        } else {
            o->gxx[k] += (xx - o->gxx[k]) * f; o->gyy[k] += (yy - o->gyy[k]) * f; o->gyx[k] += (yx - o->gyx[k]) * f;
        }
    }
    o->count++;
    fftw_free(X); fftw_free(Y);
    return 1;
}

int BackBlock(int id)
{
    Obj *o = get(id);
    int m;
    if (!o || o->count == o->prevCount) return 0;
    m = o->n / 2 + 1;
    memcpy(o->gxx, o->pxx, sizeof(double) * m); memcpy(o->gyy, o->pyy, sizeof(double) * m);
    memcpy(o->gyx, o->pyx, sizeof(dc) * m); o->count = o->prevCount;
    return 1;
}

static dc transfer(const Obj *o, int k)
{
    if (o->h2) return cabs(o->gyx[k]) > 0 ? o->gyy[k] / conj(o->gyx[k]) : 0;
    return o->gxx[k] > 0 ? o->gyx[k] / o->gxx[k] : 0;
}

int GetArithmeticData(int id, int dataId, float *data, int *size, float sep)
{
    Obj *o = get(id);
    int k, band, cut = 0, m;
    if (!o || !o->count || !data || !size) return 0;
    m = o->n / 2 + 1;
    band = (int)(o->n / 2.56f) + 1;
    if (band > m) band = m;
    if (sep > 1e-6 && sep <= o->fs / 2.56f)                   /* lines strictly below sep Hz */
        while (cut < band && cut * (double)o->fs / o->n < sep && fabs(cut * (double)o->fs / o->n - sep) >= 1e-10) cut++;
    if (dataId == 9) {
        for (k = 0; k < band; k++) { dc h = k < cut ? 0 : transfer(o, k); data[2 * k] = (float)creal(h); data[2 * k + 1] = (float)cimag(h); }
        *size = 2 * band;
    } else if (dataId == 10) {
        for (k = 0; k < band; k++) {
            double d = o->gxx[k] * o->gyy[k];
            data[k] = k < cut || d <= 0 ? 0 : (float)(creal(o->gyx[k] * conj(o->gyx[k])) / d);
        }
        *size = band;
    } else if (dataId == 11) {
        fftw_complex *H = fftw_alloc_complex(m);
        double *h = fftw_alloc_real(o->n);
        fftw_plan p = fftw_plan_dft_c2r_1d(o->n, H, h, FFTW_ESTIMATE);
        for (k = 0; k < m; k++) H[k] = transfer(o, k);
        fftw_execute(p);
        for (k = 0; k < o->n; k++) data[k] = (float)(h[k] / o->n);
        fftw_destroy_plan(p); fftw_free(H); fftw_free(h);
        *size = o->n;
    } else return 0;
    return 1;
}
