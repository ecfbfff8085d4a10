/* Stand-in for RFFTW2dll.dll, the FFTW 2 library (complex fftw_* and real rfftw_* one-dimensional
 * transforms) that 059 FFT.cs and KKFFT.cs call. Only the called entry points are here; each hands
 * the work to Debian's FFTW 3. FFTW 2 conventions kept: direction -1 forward, +1 backward, no
 * normalisation; rfftw_one writes the halfcomplex order r0, r1 .. r(n/2), i((n+1)/2-1) .. i1. */
#include <stdlib.h>
#include <dlfcn.h>
#include <fftw3.h>

/* magic marks this library's plans: other libraries loaded into the same process call FFTW 3's
 * fftw_destroy_plan, and the process-wide name may resolve to the FFTW 2 entry point below. */
#define PLAN2_MAGIC 0x32574646
typedef struct { int magic, n, dir, real; fftw_plan p; } plan2;

/* fftw_destroy_plan is an FFTW 2 entry point here, so FFTW 3's function of that name is looked up
 * in its own library. */
static void destroy3(fftw_plan p)
{
    static void (*fn)(fftw_plan);
    if (!fn) {
        void *h = dlopen("libfftw3.so.3", RTLD_LAZY);
        if (h) fn = (void (*)(fftw_plan))dlsym(h, "fftw_destroy_plan");
    }
    if (fn) fn(p);
}

static plan2 *make(int n, int dir, int real)
{
    plan2 *q;
    if (n <= 0) return NULL;
    q = calloc(1, sizeof *q);
    q->magic = PLAN2_MAGIC; q->n = n; q->dir = dir; q->real = real;
    if (real) {
        double *a = fftw_alloc_real(n), *b = fftw_alloc_real(n);
        q->p = fftw_plan_r2r_1d(n, a, b, dir < 0 ? FFTW_R2HC : FFTW_HC2R, FFTW_ESTIMATE | FFTW_UNALIGNED);
        fftw_free(a); fftw_free(b);
    } else {
        fftw_complex *a = fftw_alloc_complex(n), *b = fftw_alloc_complex(n);
        q->p = fftw_plan_dft_1d(n, a, b, dir < 0 ? FFTW_FORWARD : FFTW_BACKWARD, FFTW_ESTIMATE | FFTW_UNALIGNED);
        fftw_free(a); fftw_free(b);
    }
    return q;
}

static void drop(plan2 *q)
{
    if (!q) return;
    if (q->p) destroy3(q->p);
    free(q);
}

void *fftw_create_plan(int n, int dir, int flags) { (void)flags; return make(n, dir, 0); }
void *rfftw_create_plan(int n, int dir, int flags) { (void)flags; return make(n, dir, 1); }
void rfftw_destroy_plan(void *p) { drop(p); }

/* in and out: n complex values, re and im interleaved (fftw_complex of FFTW 2). */
void fftw_one(void *p, double *in, double *out)
{
    plan2 *q = p;
    if (q && !q->real) fftw_execute_dft(q->p, (fftw_complex *)in, (fftw_complex *)out);
}

void rfftw_one(void *p, double *in, double *out)
{
    plan2 *q = p;
    if (q && q->real) {
        /* HC2R overwrites its input, which FFTW 2 left alone. */
        double *t = malloc(sizeof(double) * q->n), *src = in;
        int i;
        if (q->dir > 0) { for (i = 0; i < q->n; i++) t[i] = in[i]; src = t; }
        fftw_execute_r2r(q->p, src, out);
        free(t);
    }
}

/* FFTW 2's fftw_destroy_plan (complex plans); an FFTW 3 plan goes to FFTW 3's. */
void fftw_destroy_plan_v2(void *p) __asm__("fftw_destroy_plan");
void fftw_destroy_plan_v2(void *p)
{
    if (p && ((plan2 *)p)->magic != PLAN2_MAGIC) destroy3(p);
    else drop(p);
}
