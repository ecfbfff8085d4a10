/* Replacement for MIMOTRF2010.dll, the maker's multi-reference transfer-function engine behind 059
 * MIMOTRFArithmetic.cs, written from its caller 125 MultiInputSignalHelper. SetMIMOParams takes the block size,
 * the channels (references flagged, listed first), each channel's window as Algorithm.WIN_TYPE (0 rectangle,
 * 1 Hanning, 2 Hamming, 3 flat top, 4 triangle, 5 Blackman, 6 exponential to 1e-3, 7 force; start and end as
 * fractions of the block; 9 Kaiser with beta = start) and the averaging as Algorithm.AVERAGE_TYPE (0 none,
 * 1 linear, 2 exponential halfway, 3 peak hold on the auto spectra, cross spectra linear). Each block of time data
 * (references then responses, nFFT samples each) adds to the averaged spectral matrices Gxx, Gyx, Gyy (FFTW 3);
 * per line H1 = Gyx Gxx^-1 (LAPACK zgesv). Results are response-major, then reference, nFFT values each: H1 over
 * all lines (conjugate-symmetric), the ordinary coherence |Gyx|^2/(Gxx Gyy), and the impulse response (inverse
 * transform of H1). ReturnMIMOData takes the last block out again; ResetMIMOAverageTimes starts the averages
 * anew. SetMIMOFileName's project path and name are taken, but nothing is written there. */
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <complex.h>
#include <fftw3.h>

#define PI 3.14159265358979323846
typedef double complex dc;
extern void zgesv_(const int *, const int *, dc *, const int *, int *, dc *, const int *, int *);

static int g_n, g_ch, g_nin, g_nout, g_avg, g_count, g_prev;
static int *g_chan;                 /* references first, then responses: channel index in the time data */
static double *g_win;               /* per channel, n values */
static dc *g_G, *g_P;               /* (nin+nout) x (nin+nout) cross spectra per line, and the one before */

void MIMOInit(void)
{
    free(g_chan); free(g_win); free(g_G); free(g_P);
    g_chan = NULL; g_win = NULL; g_G = g_P = NULL;
    g_n = g_ch = g_nin = g_nout = g_count = g_prev = 0;
}

static double bessel0(double x)
{
    double s = 1, t = 1;
    int k;
    for (k = 1; k < 50; k++) { t *= (x / 2 / k) * (x / 2 / k); s += t; }
    return s;
}

static int window(double *w, int n, int type, double start, double end)
{
    int i, a = (int)(n * start), b = (int)(n * end);
    for (i = 0; i < n; i++) {
        double x = (double)i / (n - 1), c = cos(2 * PI * x);
        switch (type) {
        case 0: w[i] = 1; break;
        case 1: w[i] = 0.5 - 0.5 * c; break;
        case 2: w[i] = 0.54 - 0.46 * c; break;
        case 3: w[i] = 0.21557895 - 0.41663158 * c + 0.277263158 * cos(4 * PI * x) - 0.083578947 * cos(6 * PI * x) + 0.006947368 * cos(8 * PI * x); break;
        case 4: w[i] = 1 - fabs(2 * x - 1); break;
        case 5: w[i] = 0.42 - 0.5 * c + 0.08 * cos(4 * PI * x); break;
        case 6: w[i] = i >= a && i < b ? pow(10, -3.0 * (i - a) / (b - a)) : 0; break;
        case 7: w[i] = i >= a && i < b; break;
        case 9: w[i] = bessel0(start * sqrt(1 - (2 * x - 1) * (2 * x - 1))) / bessel0(start); break;
        default: return 0;
        }
    }
    return 1;
}

void SetMIMOParams(int n, int nch, const int *isRef, const int *winType, const float *start, const float *end,
                   float fs, int avg, int *nIn, int *nOut)
{
    int i, j = 0, m = n / 2 + 1;
    MIMOInit();
    *nIn = *nOut = 0;
    if (n < 4 || nch < 2 || !isRef) return;
    g_chan = malloc(sizeof(int) * nch); g_win = malloc(sizeof(double) * n * nch);
    for (i = 0; i < nch; i++) if (isRef[i]) g_chan[j++] = i;
    g_nin = j;
    for (i = 0; i < nch; i++) if (!isRef[i]) g_chan[j++] = i;
    for (i = 0; i < nch; i++)
        if (!window(g_win + (size_t)i * n, n, winType[i], start[i], end[i])) { MIMOInit(); return; }
    g_n = n; g_ch = nch; g_nout = nch - g_nin; g_avg = avg;
    g_G = calloc((size_t)m * nch * nch, sizeof(dc)); g_P = calloc((size_t)m * nch * nch, sizeof(dc));
    *nIn = g_nin; *nOut = g_nout;
}

void SetMIMOFileName(const unsigned short *path, const unsigned short *name) { }

void GetMIMOTRFDATA2(const float *time, float *coh, float *irf, float *h1)
{
    int n = g_n, c = g_ch, m = n / 2 + 1, ni = g_nin, no = g_nout, i, j, k, info;
    dc *S, *A, *B, *H;
    int *piv;
    double *in, *out;
    fftw_complex *F;
    fftw_plan p, q;
    if (!g_G || ni < 1 || no < 1 || !time) return;
    S = malloc(sizeof(dc) * m * c); in = fftw_alloc_real(n); F = fftw_alloc_complex(m);
    p = fftw_plan_dft_r2c_1d(n, in, F, FFTW_ESTIMATE);
    for (i = 0; i < c; i++) {                                   /* spectra in reference-then-response order */
        const float *x = time + (size_t)g_chan[i] * n;
        for (k = 0; k < n; k++) in[k] = x[k] * g_win[(size_t)g_chan[i] * n + k];
        fftw_execute(p);
        for (k = 0; k < m; k++) S[(size_t)k * c + i] = F[k];
    }
    memcpy(g_P, g_G, sizeof(dc) * m * c * c); g_prev = g_count;
    for (k = 0; k < m; k++)
        for (i = 0; i < c; i++)
            for (j = 0; j < c; j++) {
                dc v = S[(size_t)k * c + i] * conj(S[(size_t)k * c + j]), *g = g_G + ((size_t)k * c + i) * c + j;
                double f = g_avg == 2 ? (g_count ? 0.5 : 1) : g_avg == 0 ? 1 : 1.0 / (g_count + 1);
                if (g_avg == 3 && i == j && g_count) { if (creal(v) > creal(*g)) *g = v; }
                else *g += (v - *g) * f;
            }
    g_count++;
    A = malloc(sizeof(dc) * ni * ni); B = malloc(sizeof(dc) * ni * no); H = calloc((size_t)m * no * ni, sizeof(dc));
    piv = malloc(sizeof(int) * ni);
    for (k = 0; k < m; k++) {                                   /* H Gxx = Gyx, solved as Gxx^T H^T = Gyx^T */
        dc *G = g_G + (size_t)k * c * c;
        for (i = 0; i < ni; i++) for (j = 0; j < ni; j++) A[j * ni + i] = G[j * c + i];
        for (i = 0; i < no; i++) for (j = 0; j < ni; j++) B[i * ni + j] = G[(ni + i) * c + j];
        zgesv_(&ni, &no, A, &ni, piv, B, &ni, &info);
        if (info == 0) for (i = 0; i < no; i++) for (j = 0; j < ni; j++) H[((size_t)i * ni + j) * m + k] = B[i * ni + j];
    }
    out = fftw_alloc_real(n);
    q = fftw_plan_dft_c2r_1d(n, F, out, FFTW_ESTIMATE);
    for (i = 0; i < no; i++)
        for (j = 0; j < ni; j++) {
            size_t o = ((size_t)i * ni + j) * n;
            for (k = 0; k < n; k++) {
                int l = k < m ? k : n - k;
                dc h = k < m ? H[((size_t)i * ni + j) * m + l] : conj(H[((size_t)i * ni + j) * m + l]);
                dc *G = g_G + (size_t)l * c * c;
                double d = creal(G[j * c + j]) * creal(G[(ni + i) * c + ni + i]);
                h1[2 * (o + k)] = (float)creal(h); h1[2 * (o + k) + 1] = (float)cimag(h);
                coh[o + k] = d > 0 ? (float)(cabs(G[(ni + i) * c + j]) * cabs(G[(ni + i) * c + j]) / d) : 0;
            }
            for (k = 0; k < m; k++) F[k] = H[((size_t)i * ni + j) * m + k];
            fftw_execute(q);
            for (k = 0; k < n; k++) irf[o + k] = (float)(out[k] / n);
        }
    fftw_destroy_plan(p); fftw_destroy_plan(q); fftw_free(in); fftw_free(out); fftw_free(F);
    free(S); free(A); free(B); free(H); free(piv);
}

int ReturnMIMOData(void)
{
    int m = g_n / 2 + 1;
    if (!g_G || g_count == g_prev) return 0;
    memcpy(g_G, g_P, sizeof(dc) * m * g_ch * g_ch); g_count = g_prev;
    return 1;
}

void ResetMIMOAverageTimes(void)
{
    if (g_G) memset(g_G, 0, sizeof(dc) * (g_n / 2 + 1) * g_ch * g_ch);
    g_count = g_prev = 0;
}
