/* Stand-in for shearWaveSpeed.dll, the maker's down-hole shear-wave routine behind 059 ShearWaveSpeed.cs (called
 * by the shear-wave views 172 and 173): the filtered display waves of channels 2-4 and the hit times (wave start
 * and the spans to the upper and lower receivers) of one or two strikes. The filter and the picking rules are the
 * maker's own and outgrow their callers, so every entry reports failure (FALSE) and writes nothing: the views
 * then keep their stored cursor positions, as they do for an invalid hit. BOOLs are 4-byte ints. */
typedef int BOOL;

BOOL showData(const float *d2, const float *d3, const float *d4, float *dd2, float *dd3, float *dd4, int ndat)
{
    return 0;
}

BOOL getSingleHitTime(const float *data2, const float *data3, const float *data4, int datLen, float fs, float trigvalue,
                      float H, float D, float calValue, int *startPos, int *ds1, int *ds2)
{
    return 0;
}

BOOL getDualHitTime(const float *data12, const float *data13, const float *data14, int datLen1,
                    const float *data22, const float *data23, const float *data24, int datLen2,
                    float fs, float trigvalue, float H, float D, float calValue,
                    int *startPos1, int *startPos2, int *ds1, int *ds2)
{
    return 0;
}
