/* Stand-in for YBData.dll, the maker's routine behind 059 YBDataCal.cs that 017 YBDataAlgorithm calls once per
 * sample: from the parameters W1, W2, L, K, E and six input samples (SourceData[0..10]) it gives nine results
 * E1, E2, E3, X, XL, F, F0, A, B (ResData[0..8]). Its formula is the maker's own and nothing in the code tells it,
 * so no value is computed here: every result is NaN ("no value"), never a made-up number. */
#include <math.h>

void CalYBData(const float *source, float *res)
{
    int i;
    for (i = 0; i < 9; i++) res[i] = NAN;
}
