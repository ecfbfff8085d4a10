/* Stand-in for PolymaxDll.dll, the maker's Fortran modal library (module VS_MIMO) behind 059 Polylscf.cs
 * and 065 DHPolyMaxCalc.cs. Only the entries the code calls, written from those callers:
 * - FGEEV, FGESVD, FCGEEV: hand on to Debian's LAPACK (dgeev, dgesvd, zgeev) with the storage the
 *   wrappers read (FGEEV/FGESVD column-major as LAPACK; FCGEEV row-major in and out, as MIMOHV fills it).
 * - FCMIF: the singular values of the Nresp x Nexc FRF matrix at each line (LAPACK zgesvd).
 * - FMODESHAPE2, FMODESHAPEBANPUD: the residues of the given poles fitted to each channel's FRF by least
 *   squares (LAPACK dgels), H(w) = sum R/(jw-p) + conj(R)/(jw-conj p); xx in Hz, poles in rad/s. The shapes
 *   handed back are the modal constants A = 2j Im(p) R (H = A / (w_r^2 - w^2 + 2j zeta w_r w) for a real mode), the
 *   form ModalFDFunc's ShapeNormed scales; the modal mass and stiffness are left to the wrapper, which takes them
 *   from ShapeNormed.
 * - FPOLYMAX: the PolyMAX (polyreference least-squares complex frequency) identification is not done here;
 *   it reports failure through flag (nonzero), which every caller checks before reading the results.
 * flag = 0 means success throughout, as the callers read it. */
#include <stdlib.h>
#include <string.h>
#include <complex.h>

typedef double complex dc;
extern void dgeev_(const char *, const char *, const int *, double *, const int *, double *, double *,
                   double *, const int *, double *, const int *, double *, const int *, int *);
extern void dgesvd_(const char *, const char *, const int *, const int *, double *, const int *, double *,
                    double *, const int *, double *, const int *, double *, const int *, int *);
extern void zgeev_(const char *, const char *, const int *, dc *, const int *, dc *, dc *, const int *,
                   dc *, const int *, dc *, const int *, double *, int *);
extern void zgesvd_(const char *, const char *, const int *, const int *, dc *, const int *, double *,
                    dc *, const int *, dc *, const int *, dc *, const int *, double *, int *);
extern void dgels_(const char *, const int *, const int *, const int *, double *, const int *, double *,
                   const int *, double *, const int *, int *);

void VS_MIMO_mp_FPOLYMAX(const int *a1, dc *frf, const double *xx, const int *opt, const double *error,
                         int *flag, double *freq, double *damp, dc *part, dc *pole, int *stable)
{
    *flag = 1;
}

/* p = {n, n}; A column-major; eigenvectors in LAPACK's real storage (a conjugate pair in two columns). */
void VS_MIMO_mp_FGEEV(const int *p, const double *A, double *wr, double *wi, double *vl, double *vr)
{
    int n = p[0], lwork = 8 * n + 8, info;
    double *a = malloc(sizeof(double) * n * n), *work = malloc(sizeof(double) * lwork);
    memcpy(a, A, sizeof(double) * n * n);
    dgeev_("V", "V", &n, a, &n, wr, wi, vl, &n, vr, &n, work, &lwork, &info);
    free(a); free(work);
}

/* p = {m, n}; A = U S V^T with A, U (m x m), S (m x n, singular values on its diagonal), V (n x n)
 * all column-major. */
void VS_MIMO_mp_FGESVD(const int *p, const double *A, double *U, double *S, double *V)
{
    int m = p[0], n = p[1], k = m < n ? m : n, lwork = 5 * (m + n) + 64, info, i, j;
    double *a = malloc(sizeof(double) * m * n), *s = malloc(sizeof(double) * k);
    double *vt = malloc(sizeof(double) * n * n), *work = malloc(sizeof(double) * lwork);
    memcpy(a, A, sizeof(double) * m * n);
    dgesvd_("A", "A", &m, &n, a, &m, s, U, &m, vt, &n, work, &lwork, &info);
    memset(S, 0, sizeof(double) * m * n);
    for (i = 0; i < k; i++) S[i * m + i] = s[i];
    for (i = 0; i < n; i++)
        for (j = 0; j < n; j++) V[j * n + i] = vt[i * n + j];
    free(a); free(s); free(vt); free(work);
}

/* p = {n, n}; A row-major as real and imaginary parts; V[i*n+k] is component i of eigenvector k. */
void VS_MIMO_mp_FCGEEV(const int *p, const double *Are, const double *Aim, double *wr, double *wi,
                       double *Vre, double *Vim)
{
    int n = p[0], lwork = 4 * n + 8, info, i, j;
    dc *a = malloc(sizeof(dc) * n * n), *w = malloc(sizeof(dc) * n), *v = malloc(sizeof(dc) * n * n);
    dc *work = malloc(sizeof(dc) * lwork);
    double *rwork = malloc(sizeof(double) * 2 * n);
    for (i = 0; i < n; i++)
        for (j = 0; j < n; j++) a[j * n + i] = Are[i * n + j] + I * Aim[i * n + j];
    zgeev_("N", "V", &n, a, &n, w, NULL, &n, v, &n, work, &lwork, rwork, &info);
    for (i = 0; i < n; i++) {
        wr[i] = creal(w[i]); wi[i] = cimag(w[i]);
        for (j = 0; j < n; j++) { Vre[i * n + j] = creal(v[j * n + i]); Vim[i * n + j] = cimag(v[j * n + i]); }
    }
    free(a); free(w); free(v); free(work); free(rwork);
}

/* p = {Nfreq, Nexc, Nresp}; frf[f + Nfreq*(e + Nexc*r)]; rst[k*Nfreq + f] is the k-th singular value. */
void VS_MIMO_mp_FCMIF(const int *p, const dc *frf, int *flag, double *rst)
{
    int nf = p[0], ne = p[1], nr = p[2], k = ne < nr ? ne : nr, lwork = 2 * (ne + nr) + 64, info = 0, f, e, r;
    dc *a = malloc(sizeof(dc) * ne * nr), *work = malloc(sizeof(dc) * lwork);
    double *s = malloc(sizeof(double) * k), *rwork = malloc(sizeof(double) * 5 * k + 8);
    memset(rst, 0, sizeof(double) * nf * nr);
    for (f = 0; f < nf && info == 0; f++) {
        for (r = 0; r < nr; r++)
            for (e = 0; e < ne; e++) a[e * nr + r] = frf[f + nf * (e + ne * r)];
        zgesvd_("N", "N", &nr, &ne, a, &nr, s, NULL, &nr, NULL, &ne, work, &lwork, rwork, &info);
        for (r = 0; r < k; r++) rst[r * nf + f] = s[r];
    }
    *flag = info != 0;
    free(a); free(work); free(s); free(rwork);
}

/* a2 = {channels, lines, modes}; frf[f*nch + c]; vec[m*nch + c]; fit like frf. */
static void shapes(const int *a2, const dc *frf, const double *xx, const dc *pole, int *flag, dc *vec, dc *fit)
{
    int nch = a2[0], nf = a2[1], nm = a2[2], rows = 2 * nf, cols = 2 * nm, one = 1, info = 0, c, f, m;
    int lwork = rows * cols + 64;
    double *A = malloc(sizeof(double) * rows * cols), *b = malloc(sizeof(double) * rows);
    double *work = malloc(sizeof(double) * lwork);
    if (nf < nm || nch < 1 || nm < 1) { *flag = 1; free(A); free(b); free(work); return; }
    for (c = 0; c < nch && info == 0; c++) {
        for (f = 0; f < nf; f++) {
            dc s = I * 2 * 3.14159265358979323846 * xx[f];
            for (m = 0; m < nm; m++) {
                dc u = 1 / (s - pole[m]) + 1 / (s - conj(pole[m]));       /* for Re R */
                dc v = I / (s - pole[m]) - I / (s - conj(pole[m]));       /* for Im R */
                A[(2 * m) * rows + f] = creal(u); A[(2 * m) * rows + nf + f] = cimag(u);
                A[(2 * m + 1) * rows + f] = creal(v); A[(2 * m + 1) * rows + nf + f] = cimag(v);
            }
            b[f] = creal(frf[f * nch + c]); b[nf + f] = cimag(frf[f * nch + c]);
        }
        dgels_("N", &rows, &cols, &one, A, &rows, b, &rows, work, &lwork, &info);
        for (f = 0; f < nf; f++) {
            dc s = I * 2 * 3.14159265358979323846 * xx[f], h = 0;
            for (m = 0; m < nm; m++) h += (b[2 * m] + I * b[2 * m + 1]) / (s - pole[m]) + (b[2 * m] - I * b[2 * m + 1]) / (s - conj(pole[m]));
            fit[f * nch + c] = h;
        }
        for (m = 0; m < nm; m++) vec[m * nch + c] = 2 * I * cimag(pole[m]) * (b[2 * m] + I * b[2 * m + 1]);
    }
    *flag = info != 0;
    free(A); free(b); free(work);
}

void VS_MIMO_mp_FMODESHAPE2(const int *a2, const dc *frf, const double *xx, const dc *pole, int *flag,
                            dc *vec, double *modalM, double *modalK, dc *fit)
{
    shapes(a2, frf, xx, pole, flag, vec, fit);
}

void VS_MIMO_mp_FMODESHAPEBANPUD(const int *a2, const dc *frf, const double *xx, const dc *pole, int *flag,
                                 dc *vec, double *modalM, double *modalK, dc *fit)
{
    shapes(a2, frf, xx, pole, flag, vec, fit);
}
