/* Replacement for ModalFDFunc.dll, the maker's frequency-domain modal fits behind 059 Algorithms.cs and
 * ShapeToNormed.cs (called by 114 ModalAnalysis and 120 ModalIDMeasure), written from those callers.
 * - Peak (peak picking) and Nyquist (circle fit) are single-degree-of-freedom fits per chosen line, done here:
 *   the FRFs are nFit channels of nCount lines from 0 Hz at df (re[c*nCount+i]); each mode's line index is absolute.
 *   Peak: natural frequency at the line, damping ratio from the half-power points of the summed magnitude,
 *   modal constant A = 2j zeta w^2 H(w). Nyquist: a least-squares circle (LAPACK dgels) through the half-power band
 *   of each channel; the natural frequency where the points sweep past the diameter, the loss factor from the points
 *   either side, A = j eta w^2 * diameter. Damping is a ratio. Shapes are the modal constants, mode-major
 *   (z[m*nFit+c]); the fitted FRFs are sum A / (w_m^2 - w^2 + 2j zeta_m w_m w) over the nFact lines from the start
 *   frequency (fit[c*nFact+i]), phase in degrees.
 * - The polynomial (rational fraction) and Prony fits are the maker's multi-mode methods and outgrow their callers:
 *   their SetParams report failure (bisok = 0), which the callers check first, and their other entries do nothing.
 * - ShapeNormed scales modal constants into shapes: 0 input point (component nRePos = 1), 1 largest component = 1,
 *   2 unit vector, 3 unit modal mass (A_c / sqrt(A_ref)); modal mass |phi_ref^2 / A_ref|, stiffness mass * w^2. */
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <complex.h>

#define PI 3.14159265358979323846
typedef double complex dc;
extern void dgels_(const char *, const int *, const int *, const int *, double *, const int *, double *,
                   const int *, double *, const int *, int *);

typedef struct { int nFit, nCount, nModes, nFact, ok; double df, start, *freq, *damp; dc *A; } Fit;
static Fit g_peak, g_nyq;

static void setParams(Fit *f, int *bisok, int nFit, int nCount, int nModes, double df, int nFact, double start)
{
    free(f->freq); free(f->damp); free(f->A);
    memset(f, 0, sizeof *f);
    *bisok = nFit > 0 && nCount > 2 && nModes > 0 && df > 0 && nFact > 0 && start >= 0;
    if (!*bisok) return;
    f->nFit = nFit; f->nCount = nCount; f->nModes = nModes; f->df = df; f->nFact = nFact; f->start = start;
    f->freq = calloc(nModes, sizeof(double)); f->damp = calloc(nModes, sizeof(double)); f->A = calloc((size_t)nModes * nFit, sizeof(dc));
}

/* half-power points of the summed magnitude around line k; 0 when either is missing */
static int halfPower(const Fit *f, const double *re, const double *im, int k, double *f1, double *f2, int *k1, int *k2)
{
    double *s = calloc(f->nCount, sizeof(double)), h;
    int c, i, ok = 0;
    for (c = 0; c < f->nFit; c++)
        for (i = 0; i < f->nCount; i++) s[i] += hypot(re[c * f->nCount + i], im[c * f->nCount + i]);
    h = s[k] / sqrt(2);
    for (i = k; i > 0 && s[i - 1] > h; i--) ;
    if (i > 0) {
        *k1 = i - 1; *f1 = f->df * (i - 1 + (h - s[i - 1]) / (s[i] - s[i - 1]));
        for (i = k; i < f->nCount - 1 && s[i + 1] > h; i++) ;
        if (i < f->nCount - 1) { *k2 = i + 1; *f2 = f->df * (i + (s[i] - h) / (s[i] - s[i + 1])); ok = 1; }
    }
    free(s);
    return ok;
}

static dc H(const Fit *f, const double *re, const double *im, int c, int i) { return re[c * f->nCount + i] + I * im[c * f->nCount + i]; }

void SetPeakFDParams(int *bisok, int nFit, int nCount, int nModes, double df, int nFact, double start)
{
    setParams(&g_peak, bisok, nFit, nCount, nModes, df, nFact, start);
}

void CalPeakFDFreqDamp(int *bisok, const double *re, const double *im, const int *idx)
{
    Fit *f = &g_peak;
    int m, c, k1, k2;
    double f1, f2;
    *bisok = f->freq != NULL;
    for (m = 0; *bisok && m < f->nModes; m++) {
        int k = idx[m];
        double w;
        if (k <= 0 || k >= f->nCount - 1 || !halfPower(f, re, im, k, &f1, &f2, &k1, &k2)) { *bisok = 0; break; }
        f->freq[m] = k * f->df; f->damp[m] = (f2 - f1) / (2 * f->freq[m]);
        w = 2 * PI * f->freq[m];
        for (c = 0; c < f->nFit; c++) f->A[m * f->nFit + c] = 2 * I * f->damp[m] * w * w * H(f, re, im, c, k);
    }
    f->ok = *bisok;
}

void SetNyquistFDParams(int *bisok, int nFit, int nCount, int nModes, double df, int nFact, double start)
{
    setParams(&g_nyq, bisok, nFit, nCount, nModes, df, nFact, start);
}

/* least-squares circle x^2 + y^2 + a x + b y + e = 0 through lines k1..k2 of channel c; returns the centre */
static dc circle(const Fit *f, const double *re, const double *im, int c, int k1, int k2)
{
    int n = k2 - k1 + 1, three = 3, one = 1, lwork = 64 * (n + 3), info, i;
    double *A = malloc(sizeof(double) * 3 * n), *b = malloc(sizeof(double) * n), *w = malloc(sizeof(double) * lwork);
    dc z;
    for (i = 0; i < n; i++) {
        dc h = H(f, re, im, c, k1 + i);
        A[i] = creal(h); A[n + i] = cimag(h); A[2 * n + i] = 1; b[i] = -(creal(h) * creal(h) + cimag(h) * cimag(h));
    }
    dgels_("N", &n, &three, &one, A, &n, b, &n, w, &lwork, &info);
    z = info ? 0 : -b[0] / 2 - I * b[1] / 2;
    free(A); free(b); free(w);
    return z;
}

void CalNyquistFDFreqDamp(int *bisok, const double *re, const double *im, const int *idx)
{
    Fit *f = &g_nyq;
    int m, c, i, k1, k2;
    double f1, f2;
    *bisok = f->freq != NULL;
    for (m = 0; *bisok && m < f->nModes; m++) {
        int k = idx[m], cm = 0, na = 0;
        double wr2 = 0, eta = 0, best = -1, w;
        dc z, dir;
        double *th;
        if (k <= 0 || k >= f->nCount - 1 || !halfPower(f, re, im, k, &f1, &f2, &k1, &k2)) { *bisok = 0; break; }
        if (k1 > k - 2) k1 = k - 2 < 0 ? 0 : k - 2;
        if (k2 < k + 2) k2 = k + 2 > f->nCount - 1 ? f->nCount - 1 : k + 2;
        for (c = 0; c < f->nFit; c++) if (cabs(H(f, re, im, c, k)) > best) { best = cabs(H(f, re, im, c, k)); cm = c; }
        z = circle(f, re, im, cm, k1, k2);
        if (z == 0) { *bisok = 0; break; }
        dir = z / cabs(z);                       /* the diameter from the origin through the centre */
        th = malloc(sizeof(double) * (k2 - k1 + 1));
        for (i = k1; i <= k2; i++) th[i - k1] = carg((H(f, re, im, cm, i) - z) / dir);   /* 0 at the resonance point */
        for (i = k1; i < k2; i++)                /* the angle falls through 0 between i and i+1 */
            if (th[i - k1] >= 0 && th[i + 1 - k1] < 0) {
                double t = th[i - k1] / (th[i - k1] - th[i + 1 - k1]), wa = 2 * PI * f->df * i, wb = 2 * PI * f->df * (i + 1);
                wr2 = wa * wa + t * (wb * wb - wa * wa);
                break;
            }
        if (wr2 <= 0) { free(th); *bisok = 0; break; }
        for (i = k1; i <= k2; i++) {             /* pairs of points below and above resonance */
            double wi = 2 * PI * f->df * i;
            int j;
            if (wi * wi >= wr2) continue;
            for (j = k1; j <= k2; j++) {
                double wj = 2 * PI * f->df * j, d;
                if (wj * wj <= wr2) continue;
                d = tan(fabs(th[i - k1]) / 2) + tan(fabs(th[j - k1]) / 2);
                if (d > 0) { eta += (wj * wj - wi * wi) / (wr2 * d); na++; }
            }
        }
        free(th);
        if (!na) { *bisok = 0; break; }
        eta /= na; w = sqrt(wr2);
        f->freq[m] = w / (2 * PI); f->damp[m] = eta / 2;
        for (c = 0; c < f->nFit; c++) f->A[m * f->nFit + c] = I * eta * wr2 * 2 * circle(f, re, im, c, k1, k2);
    }
    f->ok = *bisok;
}

static void freqDamp(const Fit *f, double *freq, double *damp)
{
    if (!f->ok) return;
    memcpy(freq, f->freq, sizeof(double) * f->nModes); memcpy(damp, f->damp, sizeof(double) * f->nModes);
}

static void shape(const Fit *f, double *zr, double *zi)
{
    int i;
    for (i = 0; f->ok && i < f->nModes * f->nFit; i++) { zr[i] = creal(f->A[i]); zi[i] = cimag(f->A[i]); }
}

/* part 0 Re, 1 Im, 2 amplitude, 3 phase in degrees */
static void fitFRF(const Fit *f, double *out, int part)
{
    int c, i, m;
    for (c = 0; f->ok && c < f->nFit; c++)
        for (i = 0; i < f->nFact; i++) {
            double w = 2 * PI * (f->start + i * f->df);
            dc h = 0;
            for (m = 0; m < f->nModes; m++) {
                double wm = 2 * PI * f->freq[m];
                h += f->A[m * f->nFit + c] / (wm * wm - w * w + 2 * I * f->damp[m] * wm * w);
            }
            out[c * f->nFact + i] = part == 0 ? creal(h) : part == 1 ? cimag(h) : part == 2 ? cabs(h) : carg(h) * 180 / PI;
        }
}

void GetPeakFDFreqDamp(double *freq, double *damp) { freqDamp(&g_peak, freq, damp); }
void GetPeakFDShape(double *zr, double *zi) { shape(&g_peak, zr, zi); }
void GetPeakFDFitFRFre(double *o) { fitFRF(&g_peak, o, 0); }
void GetPeakFDFitFRFim(double *o) { fitFRF(&g_peak, o, 1); }
void GetPeakFDFitFRFamp(double *o) { fitFRF(&g_peak, o, 2); }
void GetPeakFDFitFRFphase(double *o) { fitFRF(&g_peak, o, 3); }
void GetNyquistFDFreqDamp(double *freq, double *damp) { freqDamp(&g_nyq, freq, damp); }
void GetNyquistFDShape(double *zr, double *zi) { shape(&g_nyq, zr, zi); }
void GetNyquistFDFitFRFre(double *o) { fitFRF(&g_nyq, o, 0); }
void GetNyquistFDFitFRFim(double *o) { fitFRF(&g_nyq, o, 1); }
void GetNyquistFDFitFRFamp(double *o) { fitFRF(&g_nyq, o, 2); }
void GetNyquistFDFitFRFphase(double *o) { fitFRF(&g_nyq, o, 3); }

/* polynomial and Prony fits: stand-ins that refuse their parameters */
void SetPolyFDParams(int *bisok, int addMode, int nFit, int nCount, int nFreq, double df, int bOffset, double offset, int refNo) { *bisok = 0; }
void CalPolyFDFreqDamp(const double *re, const double *im, const double *x, double *choose) { }
void GetPolyFDFreqDamp(int *bisok, double *freq, double *damp, double *choose) { *bisok = 0; }
void GetPolyFDShape(double *rr, double *ri, double *zr, double *zi) { }
void GetPolyFDFitFRFre(double *o) { }
void GetPolyFDFitFRFim(double *o) { }
void GetPolyFDFitFRFamp(double *o) { }
void GetPolyFDFitFRFphase(double *o) { }
void SetPronyFDParams(int *bisok, int nFit, int nCount, int nFreq, double df, int bOffset, double offset, int refNo) { *bisok = 0; }
void CalPronyFDFreqDamp(const double *re, const double *im, const double *x, double *choose) { }
void GetPronyFDFreqDamp(int *bisok, double *freq, double *damp, double *choose) { *bisok = 0; }
void GetPronyFDShape(double *rr, double *ri, double *zr, double *zi) { }
void GetPronyFDFitFRFre(double *o) { }
void GetPronyFDFitFRFim(double *o) { }
void GetPronyFDFitFRFamp(double *o) { }
void GetPronyFDFitFRFphase(double *o) { }

void ShapeNormed(int norm, int nFit, int nModes, int refPos, const double *zr, const double *zi, const double *freq,
                 double *nr, double *ni, double *mass, double *rigid)
{
    int m, c;
    if (refPos < 0 || refPos >= nFit) refPos = 0;
    for (m = 0; m < nModes; m++) {
        const double *ar = zr + m * nFit, *ai = zi + m * nFit;
        dc aref = ar[refPos] + I * ai[refPos], s = 1, phiRef;
        double w = 2 * PI * freq[m], big = 0, sum = 0;
        for (c = 0; c < nFit; c++) {
            double a = hypot(ar[c], ai[c]);
            sum += a * a;
            if (a > big) { big = a; if (norm == 1) s = ar[c] + I * ai[c]; }
        }
        if (norm == 0) s = aref;
        else if (norm == 2) s = sqrt(sum);
        else if (norm == 3) s = csqrt(aref);
        if (s == 0) s = 1;
        for (c = 0; c < nFit; c++) { dc p = (ar[c] + I * ai[c]) / s; nr[m * nFit + c] = creal(p); ni[m * nFit + c] = cimag(p); }
        phiRef = aref / s;
        mass[m] = cabs(aref) > 0 ? cabs(phiRef * phiRef / aref) : 0;
        rigid[m] = mass[m] * w * w;
    }
}
