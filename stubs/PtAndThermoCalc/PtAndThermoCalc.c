/* Stand-in for PtAndThermoCalc.dll, the maker's temperature library behind 059 TemperatureCalc.cs:
 * platinum RTD resistance (ohm) to temperature, and thermocouple temperature (deg C) to voltage (mV)
 * and back. RTD: the IEC 60751 Callendar-Van Dusen equation. Thermocouples: the ITS-90 reference
 * functions (NIST Monograph 175) for the lettered types, numbered as in 095 THERMO_TYPE (K 0, E 1,
 * T 2, J 3, B 4, S 5, R 6, N 7); voltage to temperature inverts the reference function. The tungsten
 * types (D, C and the program's own WRE) have no reference function here and give NaN. */
#include <math.h>

/* ---- RTD ---- */
#define CVD_A 3.9083e-3
#define CVD_B -5.775e-7
#define CVD_C -4.183e-12

static double rtd_r(double r0, double t)
{
    return r0 * (1 + CVD_A * t + CVD_B * t * t + (t < 0 ? CVD_C * (t - 100) * t * t * t : 0));
}

float PtVoltageToTemperature(float r0, float r)
{
    double t;
    int i;
    if (r0 <= 0) return NAN;
    t = (-CVD_A + sqrt(CVD_A * CVD_A - 4 * CVD_B * (1 - r / r0))) / (2 * CVD_B);
    for (i = 0; i < 20 && t < 0; i++) {                   /* below 0 deg C: Newton on the full equation */
        double d = (rtd_r(r0, t + 1e-4) - rtd_r(r0, t - 1e-4)) / 2e-4;
        t -= (rtd_r(r0, t) - r) / d;
    }
    return (float)t;
}

/* ---- thermocouples: ranges of E(t) = sum c_i t^i (K adds a0 exp(a1 (t - a2)^2) above 0 deg C) ---- */
typedef struct { double lo, hi; int n; double c[15]; } Range;
typedef struct { int nr; Range r[3]; } Type;

static const Type types[8] = {
    /* K */ {2, {{-270, 0, 11, {0, 3.9450128025e-2, 2.3622373598e-5, -3.2858906784e-7, -4.9904828777e-9, -6.7509059173e-11,
                                  -5.7410327428e-13, -3.1088872894e-15, -1.0451609365e-17, -1.9889266878e-20, -1.6322697486e-23}},
                 {0, 1372, 10, {-1.7600413686e-2, 3.8921204975e-2, 1.8558770032e-5, -9.9457592874e-8, 3.1840945719e-10,
                                -5.6072844889e-13, 5.6075059059e-16, -3.2020720003e-19, 9.7151147152e-23, -1.2104721275e-26}}}},
    /* E */ {2, {{-270, 0, 14, {0, 5.8665508708e-2, 4.5410977124e-5, -7.7998048686e-7, -2.5800160843e-8, -5.9452583057e-10,
                                  -9.3214058667e-12, -1.0287605534e-13, -8.0370123621e-16, -4.3979497391e-18, -1.6414776355e-20,
                                  -3.9673619516e-23, -5.5827328721e-26, -3.4657842013e-29}},
                 {0, 1000, 11, {0, 5.8665508710e-2, 4.5032275582e-5, 2.8908407212e-8, -3.3056896652e-10, 6.5024403270e-13,
                                -1.9197495504e-16, -1.2536600497e-18, 2.1489217569e-21, -1.4388041782e-24, 3.5960899481e-28}}}},
    /* T */ {2, {{-270, 0, 15, {0, 3.8748106364e-2, 4.4194434347e-5, 1.1844323105e-7, 2.0032973554e-8, 9.0138019559e-10,
                                  2.2651156593e-11, 3.6071154205e-13, 3.8493939883e-15, 2.8213521925e-17, 1.4251594779e-19,
                                  4.8768662286e-22, 1.0795539270e-24, 1.3945027062e-27, 7.9795153927e-31}},
                 {0, 400, 9, {0, 3.8748106364e-2, 3.3292227880e-5, 2.0618243404e-7, -2.1882256846e-9, 1.0996880928e-11,
                              -3.0815758772e-14, 4.5479135290e-17, -2.7512901673e-20}}}},
    /* J */ {2, {{-210, 760, 9, {0, 5.0381187815e-2, 3.0475836930e-5, -8.5681065720e-8, 1.3228195295e-10, -1.7052958337e-13,
                                 2.0948090697e-16, -1.2538395336e-19, 1.5631725697e-23}},
                 {760, 1200, 6, {2.9645625681e2, -1.4976127786, 3.1787103924e-3, -3.1847686701e-6, 1.5720819004e-9,
                                 -3.0691369056e-13}}}},
    /* B */ {2, {{0, 630.615, 7, {0, -2.4650818346e-4, 5.9040421171e-6, -1.3257931636e-9, 1.5668291901e-12, -1.6944529240e-15,
                                   6.2290347094e-19}},
                 {630.615, 1820, 9, {-3.8938168621, 2.8571747470e-2, -8.4885104785e-5, 1.5785280164e-7, -1.6835344864e-10,
                                     1.1109794013e-13, -4.4515431033e-17, 9.8975640821e-21, -9.3791330289e-25}}}},
    /* S */ {3, {{-50, 1064.18, 9, {0, 5.40313308631e-3, 1.25934289740e-5, -2.32477968689e-8, 3.22028823036e-11,
                                    -3.31465196389e-14, 2.55744251786e-17, -1.25068871393e-20, 2.71443176145e-24}},
                 {1064.18, 1664.5, 5, {1.32900444085, 3.34509311344e-3, 6.54805192818e-6, -1.64856259209e-9, 1.29989605174e-14}},
                 {1664.5, 1768.1, 5, {1.46628232636e2, -2.58430516752e-1, 1.63693574641e-4, -3.30439046987e-8, -9.43223690612e-15}}}},
    /* R */ {3, {{-50, 1064.18, 10, {0, 5.28961729765e-3, 1.39166589782e-5, -2.38855693017e-8, 3.56916001063e-11,
                                     -4.62347666298e-14, 5.00777441034e-17, -3.73105886191e-20, 1.57716482367e-23, -2.81038625251e-27}},
                 {1064.18, 1664.5, 6, {2.95157925316, -2.52061251332e-3, 1.59564501865e-5, -7.64085947576e-9, 2.05305291024e-12,
                                       -2.93359668173e-16}},
                 {1664.5, 1768.1, 5, {1.52232118209e2, -2.68819888545e-1, 1.71280280471e-4, -3.45895706453e-8, -9.34633971046e-15}}}},
    /* N */ {2, {{-270, 0, 9, {0, 2.6159105962e-2, 1.0957484228e-5, -9.3841111554e-8, -4.6412039759e-11, -2.6303357716e-12,
                               -2.2653438003e-14, -7.6089300791e-17, -9.3419667835e-20}},
                 {0, 1300, 11, {0, 2.5929394601e-2, 1.5710141880e-5, 4.3825627237e-8, -2.5261169794e-10, 6.4311819339e-13,
                                -1.0063471519e-15, 9.9745338992e-19, -6.0863245607e-22, 2.0849229339e-25, -3.0682196151e-29}}}},
};

static double emf(int type, double t)
{
    const Type *ty = &types[type];
    const Range *r = &ty->r[0];
    double e = 0;
    int i;
    for (i = 0; i < ty->nr; i++) if (t >= ty->r[i].lo) r = &ty->r[i];
    for (i = r->n - 1; i >= 0; i--) e = e * t + r->c[i];
    if (type == 0 && t > 0) e += 0.118597600000 * exp(-1.183432e-4 * (t - 126.9686) * (t - 126.9686));
    return e;
}

float ThermoTemperatureToVoltage(int type, float t)
{
    if (type < 0 || type > 7) return NAN;
    return (float)emf(type, t);
}

/* E(t) rises over each range used here (B from its 0 deg C start is taken from 50 deg C, where it is
 * monotonic); bisection finds t. */
float ThermoVoltageToTemperature(int type, float mv)
{
    double lo, hi;
    int i;
    if (type < 0 || type > 7) return NAN;
    lo = types[type].r[0].lo; hi = types[type].r[types[type].nr - 1].hi;
    if (type == 4) lo = 50;
    if (mv <= emf(type, lo)) return (float)lo;
    if (mv >= emf(type, hi)) return (float)hi;
    for (i = 0; i < 60; i++) {
        double m = (lo + hi) / 2;
        if (emf(type, m) < mv) lo = m; else hi = m;
    }
    return (float)((lo + hi) / 2);
}
