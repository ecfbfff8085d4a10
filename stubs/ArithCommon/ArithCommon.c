/* Stand-in for ArithCommon.dll, the maker's engineering-calculation library that the project models
 * call: damping by the half-power bandwidth (078 DumpModel, 090 FreqDumpModel), wave speed or pile
 * length from the echo time (183 StakeModel), the shock (impact) coefficient (174) and the shock
 * pulse figures (187/188). Written from those callers. Not here: the cable entries InitCableInfo and
 * CalAutoCableAndFreq of 059 Cable.cs, which nothing calls (059 NewCable does that work). */
#include <math.h>

#define PI 3.14159265358979323846

/* Damping ratio of the resonance in y(x): x frequencies, y amplitudes (dB when bDB). The half-power
 * points lie 3.01 dB (1/sqrt 2) below the peak; ratio = (f2 - f1) / (2 f0). */
int CalcDump(int bDB, const float *x, const float *y, int n, float *ratio, float *freq)
{
    int p = 0, i;
    double lvl, f1 = NAN, f2 = NAN;
    *ratio = 0; *freq = 0;
    if (n < 3 || !x || !y) return 0;
    for (i = 1; i < n; i++) if (y[i] > y[p]) p = i;
    lvl = bDB ? y[p] - 10 * log10(2.0) : y[p] / sqrt(2.0);
    for (i = p; i > 0; i--)
        if (y[i - 1] <= lvl) { f1 = x[i - 1] + (lvl - y[i - 1]) * (x[i] - x[i - 1]) / (y[i] - y[i - 1]); break; }
    for (i = p; i < n - 1; i++)
        if (y[i + 1] <= lvl) { f2 = x[i] + (y[i] - lvl) * (x[i + 1] - x[i]) / (y[i] - y[i + 1]); break; }
    *freq = x[p];
    if (isnan(f1) || isnan(f2) || x[p] == 0) return 0;
    *ratio = (float)(fabs(f2 - f1) / (2 * fabs(x[p])));
    return 1;
}

/* Low-strain pile test: the echo comes back after t seconds over twice the pile length, so
 * L = c t / 2 and c = 2 L / t. bStakeLength: value is the pile length and the wave speed is given;
 * otherwise value is the wave speed and the pile length is given. */
float ShowWavespeedOrStakelength(float t, float value, int bStakeLength)
{
    if (t <= 0) return 0;
    return bStakeLength ? 2 * value / t : value * t / 2;
}

/* Impact coefficient of a deflection (or strain) record: 1 + mu = Ymax / Ymean, Ymean the middle of
 * the largest peak and the trough that follows it. */
float ShockCoefCalc(int n, const float *y)
{
    int p = 0, i;
    float lo;
    if (n < 3 || !y) return 0;
    for (i = 1; i < n; i++) if (y[i] > y[p]) p = i;
    for (i = p + 1; i < n - 1 && y[i + 1] <= y[i]; i++) ;
    lo = i < n ? y[i] : y[p];
    if (y[p] + lo == 0) return 0;
    return 2 * y[p] / (y[p] + lo) - 1;
}

/* Shock pulses (StockWaveType): 0 half sine, 1 terminal-peak sawtooth, 2 trapezoid, 3 initial-peak
 * sawtooth. The drawn window spans 2.4 pulse widths D (ms), with the nominal pulse from 0.4 D to 1.4 D. */
int CalPulseDataCount(float fs, float durMs)
{
    return fs > 0 && durMs > 0 ? (int)(fs * durMs * 2.4f / 1000) : 0;
}

static double pulse(int type, double u)   /* u: time within the pulse, 0..1 */
{
    if (u < 0 || u > 1) return 0;
    switch (type) {
    case 0: return sin(PI * u);
    case 1: return u < 0.9 ? u / 0.9 : (1 - u) / 0.1;
    case 2: return u < 0.1 ? u / 0.1 : (u > 0.9 ? (1 - u) / 0.1 : 1);
    case 3: return u < 0.1 ? u / 0.1 : (1 - u) / 0.9;
    default: return 0;
    }
}

/* Tolerance bands: the nominal pulse of peak A plus up% of A (upper, first n values) and minus
 * down% of A (lower, next n values). */
void CalDeviationData(float fs, float A, float durMs, int up, int down, int type, float *out)
{
    int n = CalPulseDataCount(fs, durMs), i;
    if (n <= 0 || !out) return;
    for (i = 0; i < n; i++) {
        double u = (2.4 * i / n) - 0.4, v = A * pulse(type, u);
        out[i] = (float)(v + A * up / 100.0);
        out[n + i] = (float)(v - A * down / 100.0);
    }
}

/* Peak acceleration, pulse duration (s, where |a| stays at or above 10 % of the peak around it) and
 * velocity change (the integral of a over that span). */
void CalcPulseShockData(int type, const float *a, int n, float fs, float *peak, float *dur, float *dv)
{
    int p = 0, i0, i1, i;
    double lvl, s = 0;
    (void)type;
    *peak = *dur = *dv = 0;
    if (n <= 0 || !a || fs <= 0) return;
    for (i = 1; i < n; i++) if (fabsf(a[i]) > fabsf(a[p])) p = i;
    lvl = 0.1 * fabsf(a[p]);
    for (i0 = p; i0 > 0 && fabsf(a[i0 - 1]) >= lvl; i0--) ;
    for (i1 = p; i1 < n - 1 && fabsf(a[i1 + 1]) >= lvl; i1++) ;
    for (i = i0; i < i1; i++) s += (a[i] + a[i + 1]) / 2.0 / fs;
    *peak = a[p]; *dur = (float)((i1 - i0) / fs); *dv = (float)s;
}
