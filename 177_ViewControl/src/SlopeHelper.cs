/*
 * Splits a sampled curve at a cut-off x and takes two parts: the samples up to the cut-off
 * (obverse), and a window of the samples after it mirrored back onto the same x positions
 * (reverse). It then measures three spreads. For each side, an upper line along the peaks and a
 * lower line along the valleys are averaged into a straight middle line; the start and end
 * distances are the longest segments between the upper and lower lines, taken perpendicular to
 * that side's middle line, and the middle distance is the same measure between the two middle
 * lines. CalcSlopeDistance builds the bounding lines from slopes between extrema,
 * CalcSlopeDistanceByRMS from Polynomial fits of the detrended samples, and both find extrema with
 * CalcPeakVally. CalcPels performs the same split and mirror on pixel points; all members are
 * static and share no state.
 */
using System;
using System.Drawing;
using Algorithm;

namespace ViewControl
{
    class SlopeHelper
    {
        /// <summary>
        /// Returns true only after all ten arrays and three distances are filled; on false, the
        /// outputs built so far stay assigned, so callers should test the result first. The cut-off
        /// index is derived from the first x step, so x must be evenly spaced, and the obverse part
        /// and the reverse window each need at least two peaks and two valleys.
        /// </summary>
        public static bool CalcSlopeDistance(float fCutOffTime, float[] pXdata, float[] pYdata,
            out float[] pXObverse, out float[] pYObverse,
            out float[] pObverseUp, out float[] pObverseMiddle, out float[] pObverseDn,
            out float[] pXReverse, out float[] pYReverse,
            out float[] pReverseUp, out float[] pReverseMiddle, out float[] pReverseDn,
            out float fStartDistance, out float fMiddleDistance, out float fEndDistance)
        {
            // C# requires every out parameter to be assigned before any return, and this gives the
            // early exits null arrays and zero distances.
            pXObverse = null; pYObverse = null;
            pXReverse = null; pYReverse = null;
            pObverseUp = null; pObverseMiddle = null; pObverseDn = null;
            pReverseUp = null; pReverseMiddle = null; pReverseDn = null;
            fStartDistance = 0; fMiddleDistance = 0; fEndDistance = 0;
            bool result = false;
            if (pXdata == null || pYdata == null || pXdata.Length != pYdata.Length)
                return result;
            // Cut-offs at or beyond either end sample are rejected, so both sides of the split
            // have data.
            if (fCutOffTime <= pXdata[0] || fCutOffTime >= pXdata[pXdata.Length - 1])
                return result;
            
            // Converts the cut-off to a sample count, using the first step as the spacing; the
            // added 1e-6 stops a quotient such as 3.9999998 from truncating to 3. Example: x0 = 0,
            // step 0.5 and cut-off 2.0 give 4 + 1 = 5 samples, indices 0 to 4, the last at x =
            // 2.0; a cut-off between samples keeps the sample before it.
            int iCutOffCount = (int)((fCutOffTime - pXdata[0]) / (pXdata[1] - pXdata[0]) + 0.000001f) + 1;
            int amount = pXdata.Length;
            // At least two samples must follow the obverse part; otherwise false is returned with
            // every output still null.
            if (iCutOffCount < amount - 1)
            {
                pXObverse = new float[iCutOffCount];
                pYObverse = new float[iCutOffCount];
                int ii;
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    pXObverse[ii] = pXdata[ii];
                    pYObverse[ii] = pYdata[ii];
                }

                int[] peakData = null;
                float[] peakValue = null;
                // Peak indices point into pXObverse and pYObverse; with fewer than two peaks this
                // block is skipped and the method returns false.
                int peakCount = CalcPeakVally(pYObverse, iCutOffCount, out peakData, out peakValue, 0);
                if (peakCount >= 2)
                {
                    // The upper line pivots on the first peak and takes the steepest slope from it
                    // to any later peak, which keeps every peak on or below it. Example: peaks
                    // (1,5), (3,6) and (4,8) give slopes 0.5 and 1.0, so rate1 = 1.0 and the
                    // intercept utilize = 5 - 1.0 * 1 = 4.
                    float rate1 = (peakValue[1] - peakValue[0]) / (pXObverse[peakData[1]] - pXObverse[peakData[0]]);
                    float rate2 = 0;

                    for (ii = 2; ii < peakCount; ii++)
                    {
                        rate2 = (peakValue[ii] - peakValue[0]) / (pXObverse[peakData[ii]] - pXObverse[peakData[0]]);
                        if (rate1 < rate2)
                            rate1 = rate2;
                    }

                    float utilize = peakValue[0] - rate1 * pXObverse[peakData[0]];
                    pObverseUp = new float[iCutOffCount];
                    for (ii = 0; ii < iCutOffCount; ii++)
                    {
                        pObverseUp[ii] = rate1 * pXObverse[ii] + utilize;
                    }

                    peakData = null;
                    peakValue = null;
                    // Valleys get the mirror rule: the shallowest slope from the first valley
                    // keeps every valley on or above the lower line. Fewer than two valleys
                    // returns false with pObverseUp already filled.
                    peakCount = CalcPeakVally(pYObverse, iCutOffCount, out peakData, out peakValue, 1);
                    if (peakCount < 2)
                        return result;
                    float rate5 = (peakValue[1] - peakValue[0]) / (pXObverse[peakData[1]] - pXObverse[peakData[0]]);

                    for (ii = 2; ii < peakCount; ii++)
                    {
                        rate2 = (peakValue[ii] - peakValue[0]) / (pXObverse[peakData[ii]] - pXObverse[peakData[0]]);
                        if (rate5 > rate2)
                            rate5 = rate2;
                    }
                    float utilize1 = peakValue[0] - rate5 * pXObverse[peakData[0]];
                    pObverseDn = new float[iCutOffCount];
                    for (ii = 0; ii < iCutOffCount; ii++)
                    {
                        pObverseDn[ii] = rate5 * pXObverse[ii] + utilize1;
                    }

                    // Averaging two straight lines yields a straight line of slope (rate1 + rate5)
                    // / 2, which the middle-distance step relies on when it reads slopes from two
                    // samples.
                    pObverseMiddle = new float[iCutOffCount];
                    for (ii = 0; ii < iCutOffCount; ii++)
                    {
                        pObverseMiddle[ii] = (pObverseDn[ii] + pObverseUp[ii]) / 2;
                    }

                    float rate3 = 0;
                    float utilize3 = 0;
                    float xDis = 0;
                    float yDis = 0;
                    float xDis1 = 0;
                    float yDis1 = 0;
                    float Distance = 0;
                    fStartDistance = 0;

                    // A near-flat middle line has vertical perpendiculars, so the spread reduces
                    // to the largest |up - dn| over the samples; this branch also avoids dividing
                    // by the near-zero rise when forming rate3.
                    if (Math.Abs(pObverseMiddle[1] - pObverseMiddle[0]) <= 1e-6)
                    {
                        for (ii = 0; ii < iCutOffCount; ii++)
                        {
                            Distance = Math.Abs(pObverseUp[ii] - pObverseDn[ii]);
                            if (fStartDistance < Distance)
                                fStartDistance = Distance;
                        }
                    }
                    else
                    {
                        // rate3 is the negative reciprocal of the middle slope, i.e. the
                        // perpendicular direction in raw data units, so the x and y scales both
                        // affect the distance; a middle line rising 2 per unit of x gives rate3 =
                        // -0.5.
                        rate3 = -(pXObverse[1] - pXObverse[0]) / (pObverseMiddle[1] - pObverseMiddle[0]);
                        int k;
                        for (k = 0; k < iCutOffCount; k++)
                        {
                            // Each middle sample's perpendicular is intersected with the upper
                            // line by solving rate1 * x + utilize = rate3 * x + utilize3, then
                            // with the lower line. A sample whose intersection falls outside the
                            // obverse x range is skipped, and the longest segment between the two
                            // intersections becomes fStartDistance.
                            utilize3 = pObverseMiddle[k] - rate3 * pXObverse[k];                        
                            xDis = (utilize3 - utilize) / (rate1 - rate3);
                            if (xDis < pXObverse[0] || xDis > pXObverse[iCutOffCount - 1])
                                continue;
                            yDis = rate3 * xDis + utilize3;

                            xDis1 = (utilize3 - utilize1) / (rate5 - rate3);
                            if (xDis1 < pXObverse[0] || xDis1 > pXObverse[iCutOffCount - 1])
                                continue;
                            yDis1 = rate3 * xDis1 + utilize3;

                            Distance = (xDis - xDis1) * (xDis - xDis1);
                            Distance += (yDis - yDis1) * (yDis - yDis1);
                            Distance = (float)Math.Sqrt(Distance);

                            if (fStartDistance < Distance)
                                fStartDistance = Distance;
                        }

                    }

                    // The reverse window holds the cut-off sample plus up to iCutOffCount - 1
                    // following samples. Example: amount 10 with iCutOffCount 5 passes the test (5
                    // >= 4), so iCount = 5; amount 7 leaves only 2 following samples, so iCount =
                    // 3.
                    int iCount;
                    if (amount - iCutOffCount >= iCutOffCount - 1)
                        iCount = iCutOffCount;
                    else
                        iCount = amount - iCutOffCount + 1;

                    // The following samples are mirrored about the cut-off: their y values are
                    // stored in reverse order against the x values just before the cut-off, ending
                    // at the cut-off sample itself. Example with iCutOffCount 5 and iCount 3:
                    // pXReverse = x2, x3, x4 and pYReverse = y6, y5, y4.
                    pXReverse = new float[iCount];
                    pYReverse = new float[iCount];
                    pXReverse[iCount - 1] = pXObverse[iCutOffCount - 1];
                    pYReverse[iCount - 1] = pYObverse[iCutOffCount - 1];

                    for (ii = 0; ii < iCount - 1; ii++)
                    {
                        pXReverse[ii] = pXObverse[iCutOffCount - iCount + ii];
                        pYReverse[ii] = pYdata[iCutOffCount + iCount - 2 - ii];
                    }

                    peakData = null;
                    peakValue = null;
                    // The reverse window gets the same peak and valley lines; fewer than two peaks
                    // skips to the final false, and fewer than two valleys returns false at once.
                    peakCount = CalcPeakVally(pYReverse, iCount, out peakData, out peakValue, 0);
                    if (peakCount >= 2)
                    {
                        rate1 = (peakValue[1] - peakValue[0]) / (pXReverse[peakData[1]] - pXReverse[peakData[0]]);
                        rate2 = 0;

                        for (ii = 2; ii < peakCount; ii++)
                        {
                            rate2 = (peakValue[ii] - peakValue[0]) / (pXReverse[peakData[ii]] - pXReverse[peakData[0]]);
                            if (rate1 < rate2)
                                rate1 = rate2;
                        }

                        utilize = peakValue[0] - rate1 * pXReverse[peakData[0]];
                        pReverseUp = new float[iCount];
                        for (ii = 0; ii < iCount; ii++)
                        {
                            pReverseUp[ii] = rate1 * pXReverse[ii] + utilize;
                        }

                        peakData = null;
                        peakValue = null;
                        peakCount = CalcPeakVally(pYReverse, iCount, out peakData, out peakValue, 1);
                        if (peakCount < 2)
                            return result;
                        rate5 = (peakValue[1] - peakValue[0]) / (pXReverse[peakData[1]] - pXReverse[peakData[0]]);

                        for (ii = 2; ii < peakCount; ii++)
                        {
                            rate2 = (peakValue[ii] - peakValue[0]) / (pXReverse[peakData[ii]] - pXReverse[peakData[0]]);
                            if (rate5 > rate2)
                                rate5 = rate2;
                        }
                        utilize1 = peakValue[0] - rate5 * pXReverse[peakData[0]];
                        pReverseDn = new float[iCount];
                        for (ii = 0; ii < iCount; ii++)
                        {
                            pReverseDn[ii] = rate5 * pXReverse[ii] + utilize1;
                        }

                        pReverseMiddle = new float[iCount];
                        for (ii = 0; ii < iCount; ii++)
                        {
                            pReverseMiddle[ii] = (pReverseDn[ii] + pReverseUp[ii]) / 2;
                        }

                        fEndDistance = 0;
                        // fEndDistance is measured exactly as fStartDistance was, over the reverse
                        // lines and x range.
                        if (Math.Abs(pReverseMiddle[1] - pReverseMiddle[0]) <= 1e-6)
                        {
                            for (ii = 0; ii < iCount; ii++)
                            {
                                Distance = Math.Abs(pReverseUp[ii] - pReverseDn[ii]);
                                if (fEndDistance < Distance)
                                    fEndDistance = Distance;
                            }
                        }
                        else
                        {
                            rate3 = -(pXReverse[1] - pXReverse[0]) / (pReverseMiddle[1] - pReverseMiddle[0]);
                            int k;
                            for (k = 0; k < iCount; k++)
                            {
                                utilize3 = pReverseMiddle[k] - rate3 * pXReverse[k];
                                xDis = (utilize3 - utilize) / (rate1 - rate3);
                                if (xDis < pXReverse[0] || xDis > pXReverse[iCount - 1])
                                    continue;
                                yDis = rate3 * xDis + utilize3;

                                xDis1 = (utilize3 - utilize1) / (rate5 - rate3);
                                if (xDis1 < pXReverse[0] || xDis1 > pXReverse[iCount - 1])
                                    continue;
                                yDis1 = rate3 * xDis1 + utilize3;

                                Distance = (xDis - xDis1) * (xDis - xDis1);
                                Distance += (yDis - yDis1) * (yDis - yDis1);
                                Distance = (float)Math.Sqrt(Distance);

                                if (fEndDistance < Distance)
                                    fEndDistance = Distance;
                            }
                        }

                        // pMiddle averages both middle lines at shared x: obverse index
                        // iCutOffCount - iCount + ii has the same x as pXReverse[ii].
                        float[] pMiddle = new float[iCount];
                        for (ii = 0; ii < iCount; ii++)
                        {
                            pMiddle[ii] = (pObverseMiddle[iCutOffCount - iCount + ii] + pReverseMiddle[ii]) / 2;
                        }
                        //计算中位线之间的距离               
                        rate1 = (pObverseMiddle[iCutOffCount - 1] - pObverseMiddle[iCutOffCount - 2]) / (pXObverse[iCutOffCount - 1] - pXObverse[iCutOffCount - 2]);
                        // From here, rate1 and utilize1 describe the obverse middle line, with its
                        // slope taken from its last two samples just above, while rate5 and
                        // utilize describe the reverse middle line; the intercept pairing is
                        // swapped from the bounding-line steps.
                        utilize1 = pObverseMiddle[iCutOffCount - 1] - rate1 * pXObverse[iCutOffCount - 1];
                        rate5 = (pReverseMiddle[iCount - 1] - pReverseMiddle[iCount - 2]) / (pXReverse[iCount - 1] - pXReverse[iCount - 2]);
                        utilize = pReverseMiddle[iCount - 1] - rate5 * pXReverse[iCount - 1];

                        fMiddleDistance = 0;
                        // A near-flat pMiddle takes the largest absolute difference between the
                        // obverse and reverse middle values at equal index.
                        if (Math.Abs(pMiddle[1] - pMiddle[0]) <= 1e-6)
                        {
                            for (ii = 0; ii < iCount; ii++)
                            {
                                Distance = Math.Abs(pObverseMiddle[ii] - pReverseMiddle[ii]);
                                if (fMiddleDistance < Distance)
                                    fMiddleDistance = Distance;
                            }
                        }
                        else
                        {
                            // Otherwise, perpendiculars to pMiddle through each of its samples are
                            // intersected with the obverse and reverse middle lines, skipping
                            // intersections outside the reverse x range, and the longest segment
                            // becomes fMiddleDistance.
                            rate3 = -(pXReverse[1] - pXReverse[0]) / (pMiddle[1] - pMiddle[0]);
                            int k;
                            for (k = 0; k < iCount; k++)
                            {
                                utilize3 = pMiddle[k] - rate3 * pXReverse[k];
                                xDis = (utilize3 - utilize1) / (rate1 - rate3);
                                if (xDis < pXReverse[0] || xDis > pXReverse[iCount - 1])
                                    continue;
                                yDis = rate3 * xDis + utilize3;

                                xDis1 = (utilize3 - utilize) / (rate5 - rate3);
                                if (xDis1 < pXReverse[0] || xDis1 > pXReverse[iCount - 1])
                                    continue;
                                yDis1 = rate3 * xDis1 + utilize3;

                                Distance = (xDis - xDis1) * (xDis - xDis1); ;
                                Distance += (yDis - yDis1) * (yDis - yDis1);
                                Distance = (float)Math.Sqrt(Distance);

                                if (fMiddleDistance < Distance)
                                    fMiddleDistance = Distance;
                            }
                        }
                        // The single exit that returns true; every output is filled by now.
                        return true;                   
                    }                    
                }
            }
            return result;
        }

        /// <summary>
        /// Produces the same outputs and mirrored window as CalcSlopeDistance, but the cut-off must
        /// equal a sample x to within 1e-6 rather than being converted by spacing. Bounding lines
        /// come from Polynomial fits with chord fallbacks, so a side needs only one extremum of
        /// either kind; a side with no peaks and no valleys returns false. Perpendicular
        /// intersections are not limited to the x range.
        /// </summary>
        public static bool CalcSlopeDistanceByRMS(float fCutOffTime, float[] pXdata, float[] pYdata,
            out float[] pXObverse, out float[] pYObverse,
            out float[] pObverseUp, out float[] pObverseMiddle, out float[] pObverseDn,
            out float[] pXReverse, out float[] pYReverse,
            out float[] pReverseUp, out float[] pReverseMiddle, out float[] pReverseDn,
            out float fStartDistance, out float fMiddleDistance, out float fEndDistance)
        {
            pXObverse = null; pYObverse = null;
            pXReverse = null; pYReverse = null;
            pObverseUp = null; pObverseMiddle = null; pObverseDn = null;
            pReverseUp = null; pReverseMiddle = null; pReverseDn = null;
            fStartDistance = 0; fMiddleDistance = 0; fEndDistance = 0;
            bool result = false;
            if (pXdata == null || pYdata == null || pXdata.Length != pYdata.Length)
                return result;
            if (fCutOffTime <= pXdata[0] || fCutOffTime >= pXdata[pXdata.Length - 1])
                return result;

            int amount = pXdata.Length;
            int iCutOffCount = 1;
            int ii;
            for (ii = 0; ii < amount; ii++)
            {

                // 10e-7 equals 1e-6. iCutOffCount stays 1 when no sample matches; that, or a match
                // at the last sample (iCutOffCount == amount), returns false below with all
                // outputs null.
                if (Math.Abs(fCutOffTime - pXdata[ii]) < 10e-7)
                {
                    iCutOffCount = ii + 1;
                    break;
                }
            }
            if (iCutOffCount == amount || iCutOffCount == 1)
            {
                return result;
            }

            pXObverse = new float[iCutOffCount];
            pYObverse = new float[iCutOffCount];

            for (ii = 0; ii < iCutOffCount; ii++)
            {
                pXObverse[ii] = pXdata[ii];
                pYObverse[ii] = pYdata[ii];
            }

            // Residuals against the Polynomial fit of the obverse, pDif = y - fit(x), so extrema
            // are found on the detrended curve instead of on raw y; the fit's m_coefficient[1] is
            // reused as a slope in the one-extremum cases.
            Polynomial poly = new Polynomial(1);
            poly.SetData(pXObverse, pYObverse, iCutOffCount);
            poly = poly.GetPoly();
            float[] pDif = new float[iCutOffCount];
            
            for (ii = 0; ii < iCutOffCount; ii++)
			{
                pDif[ii] = pYObverse[ii] - (float)poly.GetValue(pXObverse[ii]);			
			}

            int[] peakData = null;
            float[] peakValue = null;
            //pDif的顶点和谷底
            int peakCount = CalcPeakVally(pDif, iCutOffCount, out peakData, out peakValue, 0);

            pObverseUp = new float[iCutOffCount];
            float rate1 = 0;
            float utilize = 0;
            float deltaZero = 0;
            float[] fPeakData = null;
            Polynomial poly2 = null;
            // With no residual peak, the upper line is the chord from the first to the last
            // obverse sample.
            if (peakCount <= 0)//foreslope下降很平缓
            {
                rate1 = (pYObverse[iCutOffCount - 1] - pYObverse[0]) / (pXObverse[iCutOffCount - 1] - pXObverse[0]);
                utilize = pYObverse[0] - rate1 * pXObverse[0];
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    pObverseUp[ii] = rate1 * pXObverse[ii] + utilize;
                }
            }
            else if (peakCount == 1) // 一阶
            {
                // With one peak, the fit's slope is kept and the intercept is raised to the
                // largest y - rate1 * x, so the line touches the highest sample with none above
                // it. Example: slope 2 over (0,1), (1,4) and (2,5) gives 1, 2, 1, so utilize = 2
                // and the line is y = 2x + 2.
                rate1 = (float)poly.m_coefficient[1];  
                utilize = pYObverse[0] - rate1 * pXObverse[0];
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    deltaZero = pYObverse[ii] - rate1 * pXObverse[ii];
                    if (deltaZero > utilize)
                        utilize = deltaZero;
                }
                 for (ii = 0; ii < iCutOffCount; ii++)
                 {
                     pObverseUp[ii] = rate1 * pXObverse[ii] + utilize;
                 }
            }
            else
            {
                // With several peaks, peakValue holds residuals, so it is overwritten with raw y
                // at the peak indices; a line is fitted through those peak points, and its
                // intercept is raised until no peak lies above it.
                fPeakData = new float[peakCount];
                for (ii = 0; ii < peakCount; ii++)
                {
                    fPeakData[ii] = pXObverse[peakData[ii]];
                    peakValue[ii] = pYObverse[peakData[ii]];                
                }
                poly2 = new Polynomial(1);
                poly2.SetData(fPeakData, peakValue, peakCount);
                poly2 = poly2.GetPoly();
                rate1 = (float)poly2.m_coefficient[1];
                utilize = peakValue[0] - rate1 * pXObverse[peakData[0]];
                for (ii = 0; ii < peakCount; ii++)
                {
                    deltaZero = peakValue[ii] - rate1 * pXObverse[peakData[ii]];
                    if (deltaZero > utilize)
                        utilize = deltaZero;
                }
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    pObverseUp[ii] = rate1 * pXObverse[ii] + utilize;
                }
            }

            // The peak count is kept because peakCount is reused for the valleys, and both feed
            // the failure test below.
            int upPeakCount = peakCount;
            peakData = null;
            peakValue = null;
            peakCount = CalcPeakVally(pDif, iCutOffCount, out peakData, out peakValue, 1);
            pObverseDn = new float[iCutOffCount];
            float rate2 = 0;
            float utilize1 = 0;
            // The lower line mirrors the upper one: the chord, the fit slope lowered to the
            // smallest y - rate2 * x, or a fit through the valley points lowered until none lies
            // below it.
            if (peakCount <= 0)
            {
                rate2 = (pYObverse[iCutOffCount - 1] - pYObverse[0]) / (pXObverse[iCutOffCount - 1] - pXObverse[0]);
                utilize1 = pYObverse[0] - rate2 * pXObverse[0];
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    pObverseDn[ii] = rate2 * pXObverse[ii] + utilize1;
                }
            }
            else if (peakCount == 1)
            {
                rate2 = (float)poly.m_coefficient[1];
                utilize1 = pYObverse[0] - rate2 * pXObverse[0];
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    deltaZero = pYObverse[ii] - rate2 * pXObverse[ii];
                    if (deltaZero < utilize1)
                        utilize1 = deltaZero;
                }
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    pObverseDn[ii] = rate2 * pXObverse[ii] + utilize1;
                }
            }
            else
            {
                fPeakData = new float[peakCount];
                for (ii = 0; ii < peakCount; ii++)
                {
                    fPeakData[ii] = pXObverse[peakData[ii]];
                    peakValue[ii] = pYObverse[peakData[ii]];
                }
                poly2 = new Polynomial(1);
                poly2.SetData(fPeakData, peakValue, peakCount);
                poly2 = poly2.GetPoly();
                rate2 = (float)poly2.m_coefficient[1];
                utilize1 = peakValue[0] - rate2 * pXObverse[peakData[0]];
                for (ii = 0; ii < peakCount; ii++)
                {
                    deltaZero = peakValue[ii] - rate2 * pXObverse[peakData[ii]];
                    if (deltaZero < utilize1)
                        utilize1 = deltaZero;
                }
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    pObverseDn[ii] = rate2 * pXObverse[ii] + utilize1;
                }
            }

            // Failing here leaves pXObverse, pYObverse, pObverseUp and pObverseDn assigned.
            if (upPeakCount <= 0 && peakCount <= 0)
            {
              return result;
            }
            pObverseMiddle = new float[iCutOffCount];
            for (ii = 0; ii < iCutOffCount; ii++)
            {
                pObverseMiddle[ii] = (pObverseDn[ii] + pObverseUp[ii]) / 2;
            }
            float rate3 = 0;
            float utilize3 = 0; 
            float xDis = 0;
            float yDis = 0;
            float xDis1 = 0;
            float yDis1 = 0;
            float Distance = 0;
            fStartDistance = 0;

            // Same flat-middle shortcut as CalcSlopeDistance, giving the largest vertical gap.
            if (Math.Abs(pObverseMiddle[1] - pObverseMiddle[0]) <= 1e-6)//垂直和水平上升情况下 
            {
                for (ii = 0; ii < iCutOffCount; ii++)
                {
                    Distance = Math.Abs(pObverseUp[ii] - pObverseDn[ii]);
                    if (fStartDistance < Distance)
                        fStartDistance = Distance;
                }
            }
            else
            {
                // Unlike CalcSlopeDistance, every middle sample counts, even when its
                // intersections fall outside the obverse x range.
                rate3 = -(pXObverse[1] - pXObverse[0]) / (pObverseMiddle[1] - pObverseMiddle[0]);
                int k;
                for (k = 0; k < iCutOffCount; k++)
                {
                    utilize3 = pObverseMiddle[k] - rate3 * pXObverse[k];
                    xDis = (utilize3 - utilize) / (rate1 - rate3);
                    yDis = rate3 * xDis + utilize3;

                    xDis1 = (utilize3 - utilize1) / (rate2 - rate3);
                    yDis1 = rate3 * xDis1 + utilize3;

                    Distance = (xDis - xDis1) * (xDis - xDis1);
                    Distance += (yDis - yDis1) * (yDis - yDis1);
                    Distance = (float)Math.Sqrt(Distance);

                    if (fStartDistance < Distance)
                        fStartDistance = Distance;
                }
            }              

            // Same window length and mirroring as CalcSlopeDistance; see the example there.
            int iCount;
            if (amount - iCutOffCount >= iCutOffCount - 1)
                iCount = iCutOffCount;
            else
                iCount = amount - iCutOffCount + 1;

            pXReverse = new float[iCount];
            pYReverse = new float[iCount];
            pXReverse[iCount - 1] = pXObverse[iCutOffCount - 1];
            pYReverse[iCount - 1] = pYObverse[iCutOffCount - 1];

            for (ii = 0; ii < iCount - 1; ii++)
            {
                pXReverse[ii] = pXObverse[iCutOffCount - iCount + ii];
                pYReverse[ii] = pYdata[iCutOffCount + iCount - 2 - ii];
            }

            // poly is replaced by the reverse window's fit, so the one-extremum branches below
            // take their slope from it.
            poly = new Polynomial(1);
            poly.SetData(pXReverse, pYReverse, iCount);
            poly = poly.GetPoly();
            float[] pDif2 = new float[iCount];

            for (ii = 0; ii < iCount; ii++)
            {
                pDif2[ii] = pYReverse[ii] - (float)poly.GetValue(pXReverse[ii]);
            }

            peakData = null;
            peakValue = null;
            peakCount = CalcPeakVally(pDif2, iCount, out peakData, out peakValue, 0);
            pReverseUp = new float[iCount];
            rate1 = 0;
            utilize = 0;
            deltaZero = 0;
            if (peakCount <= 0)//foreslope下降很平缓
            {
                rate1 = (pYReverse[iCount - 1] - pYReverse[0]) / (pXReverse[iCount - 1] - pXReverse[0]);
                utilize = pYReverse[0] - rate1 * pXReverse[0];
                for (ii = 0; ii < iCount; ii++)
                {
                    pReverseUp[ii] = rate1 * pXReverse[ii] + utilize;
                }
            }
            else if (peakCount == 1)
            {
                rate1 = (float)poly.m_coefficient[1];
                utilize = pYReverse[0] - rate1 * pXReverse[0];
                for (ii = 0; ii < iCount; ii++)
                {
                    deltaZero = pYReverse[ii] - rate1 * pXReverse[ii];
                    if (deltaZero > utilize)
                        utilize = deltaZero;
                }
                for (ii = 0; ii < iCount; ii++)
                {
                    pReverseUp[ii] = rate1 * pXReverse[ii] + utilize;
                }
            }
            else
            {
                fPeakData = new float[peakCount];
                for (ii = 0; ii < peakCount; ii++)
                {
                    fPeakData[ii] = pXReverse[peakData[ii]];
                    peakValue[ii] = pYReverse[peakData[ii]];
                }
                poly2 = new Polynomial(1);
                poly2.SetData(fPeakData, peakValue, peakCount);
                poly2 = poly2.GetPoly();
                rate1 = (float)poly2.m_coefficient[1];
                utilize = peakValue[0] - rate1 * pXReverse[peakData[0]];
                for (ii = 0; ii < peakCount; ii++)
                {
                    deltaZero = peakValue[ii] - rate1 * pXReverse[peakData[ii]];
                    if (deltaZero > utilize)
                        utilize = deltaZero;
                }
                for (ii = 0; ii < iCount; ii++)
                {
                    pReverseUp[ii] = rate1 * pXReverse[ii] + utilize;
                }
            }

            // The reverse peak count is saved for the same two-sided failure test.
            upPeakCount = peakCount;
            peakData = null;
            peakValue = null;
            peakCount = CalcPeakVally(pDif2, iCount, out peakData, out peakValue, 1);
            pReverseDn = new float[iCount];
            rate2 = 0;
            utilize1 = 0;
            if (peakCount <= 0)//foreslope下降很平缓
            {
                rate2 = (pYReverse[iCount - 1] - pYReverse[0]) / (pXReverse[iCount - 1] - pXReverse[0]);
                utilize1 = pYReverse[0] - rate2 * pXReverse[0];
                for (ii = 0; ii < iCount; ii++)
                {
                    pReverseDn[ii] = rate2 * pXReverse[ii] + utilize1;
                }
            }
            else if (peakCount == 1)
            {
                rate2 = (float)poly.m_coefficient[1];
                utilize1 = pYReverse[0] - rate2 * pXReverse[0];
                for (ii = 0; ii < iCount; ii++)
                {
                    deltaZero = pYReverse[ii] - rate2 * pXReverse[ii];
                    if (deltaZero < utilize1)
                        utilize1 = deltaZero;
                }
                for (ii = 0; ii < iCount; ii++)
                {
                    pReverseDn[ii] = rate2 * pXReverse[ii] + utilize1;
                }
            }
            else
            {
                fPeakData = new float[peakCount];
                for (ii = 0; ii < peakCount; ii++)
                {
                    fPeakData[ii] = pXReverse[peakData[ii]];
                    peakValue[ii] = pYReverse[peakData[ii]];
                }
                poly2 = new Polynomial(1);
                poly2.SetData(fPeakData, peakValue, peakCount);
                poly2 = poly2.GetPoly();
                rate2 = (float)poly2.m_coefficient[1];
                utilize1 = peakValue[0] - rate2 * pXReverse[peakData[0]];
                for (ii = 0; ii < peakCount; ii++)
                {
                    deltaZero = peakValue[ii] - rate2 * pXReverse[peakData[ii]];
                    if (deltaZero < utilize1)
                        utilize1 = deltaZero;
                }
                for (ii = 0; ii < iCount; ii++)
                {
                    pReverseDn[ii] = rate2 * pXReverse[ii] + utilize1;
                }
            }
            // Failing here keeps every obverse output assigned, along with pXReverse, pYReverse,
            // pReverseUp and pReverseDn.
            if (upPeakCount <= 0 && peakCount <= 0)
            {
                return result;
            }
            
            pReverseMiddle = new float[iCount];
            for (ii = 0; ii < iCount; ii++)
            {
                pReverseMiddle[ii] = (pReverseDn[ii] + pReverseUp[ii]) / 2;
            }

            fEndDistance = 0;

            //垂直和平上升状况下
            if (Math.Abs(pReverseMiddle[1] - pReverseMiddle[0]) <= 1e-6)
            {
                for (ii = 0; ii < iCount; ii++)
                {
                    Distance = Math.Abs(pReverseUp[ii] - pReverseDn[ii]);
                    if (fEndDistance < Distance)
                        fEndDistance = Distance;
                }
            }
            else
            {
                // The end distance uses the same unbounded perpendicular search over the reverse
                // lines.
                rate3 = -(pXReverse[1] - pXReverse[0]) / (pReverseMiddle[1] - pReverseMiddle[0]);
                int k;
                for (k = 0; k < iCount; k++)
                {
                    utilize3 = pReverseMiddle[k] - rate3 * pXReverse[k];
                    xDis = (utilize3 - utilize) / (rate1 - rate3);
                    yDis = rate3 * xDis + utilize3;

                    xDis1 = (utilize3 - utilize1) / (rate2 - rate3);
                    yDis1 = rate3 * xDis1 + utilize3;

                    Distance = (xDis - xDis1) * (xDis - xDis1);
                    Distance += (yDis - yDis1) * (yDis - yDis1);
                    Distance = (float)Math.Sqrt(Distance);

                    if (fEndDistance < Distance)
                        fEndDistance = Distance;
                }
            }
        
            // Same x alignment of the two middle lines as in CalcSlopeDistance.
            float[] pMiddle = new float[iCount];
            for (ii = 0; ii < iCount; ii++)
            {
                pMiddle[ii] = (pObverseMiddle[iCutOffCount - iCount + ii] + pReverseMiddle[ii]) / 2;
            }
            //计算中位线之间的距离               
            rate1 = (pObverseMiddle[iCutOffCount - 1] - pObverseMiddle[iCutOffCount - 2]) / (pXObverse[iCutOffCount - 1] - pXObverse[iCutOffCount - 2]);
            // Middle-line slopes come from their last two samples; here rate1 and utilize belong
            // to the obverse middle line, and rate2 and utilize1 to the reverse middle line.
            utilize = pObverseMiddle[iCutOffCount - 1] - rate1 * pXObverse[iCutOffCount - 1]; 
            rate2 = (pReverseMiddle[iCount - 1] - pReverseMiddle[iCount - 2]) / (pXReverse[iCount - 1] - pXReverse[iCount - 2]);
            utilize1 = pReverseMiddle[iCount - 1] - rate2 * pXReverse[iCount - 1];

            fMiddleDistance = 0;
            if(Math.Abs(pMiddle[1] - pMiddle[0]) <= 1e-6)
            {
                for (ii = 0; ii < iCount; ii++)
                {
                    Distance = Math.Abs(pObverseMiddle[ii] - pReverseMiddle[ii]);
                    if (fMiddleDistance < Distance)
                        fMiddleDistance = Distance;
                }
            }            
            else
            {
                // Perpendiculars to pMiddle are intersected with both middle lines without an
                // x-range check, and the longest segment becomes fMiddleDistance.
                rate3 = -(pXReverse[1] - pXReverse[0]) / (pMiddle[1] - pMiddle[0]);
                int k;
                for (k = 0; k < iCount; k++)
                {
                    utilize3 = pMiddle[k] - rate3 * pXReverse[k];
                    xDis = (utilize3 - utilize) / (rate1 - rate3);
                    yDis = rate3 * xDis + utilize3;

                    xDis1 = (utilize3 - utilize1) / (rate2 - rate3);
                    yDis1 = rate3 * xDis1 + utilize3;

                    Distance = (xDis - xDis1) * (xDis - xDis1); ;
                    Distance += (yDis - yDis1) * (yDis - yDis1);
                    Distance = (float)Math.Sqrt(Distance);

                    if (fMiddleDistance < Distance)
                        fMiddleDistance = Distance;
                }                
            }
            return true;               
        }

        

        /// <summary>
        /// Finds interior extrema of the first dataCount values and returns their count, with
        /// indices in xData and values in yData in ascending index order. findType 0 (and any
        /// unknown value) gives strict peaks, 1 strict valleys, and 2 alternating peaks and
        /// valleys; with no match both outputs stay null, so callers check the count before
        /// indexing them.
        /// </summary>
        private static int CalcPeakVally(float[] data, int dataCount, out int[] xData, out float[] yData, int findType)
        {
            yData = null;
            xData = null;
            int result = 0;
            // Fewer than three values leave no interior point to test.
            if (data == null || dataCount <= 2)
                return result;
            bool bFirstUp = data[1] > data[0] + 1e-16;
            int[] tmpXData = null;
            float[] tmpYData = null;
            // Strict peaks, or strict valleys, can never be adjacent, so dataCount / 2 + 1 slots
            // suffice; alternating extrema can be adjacent and need room for every sample.
            // Example: 5 values allow peaks only at indices 1 and 3, within 3 slots.
            if (findType == 2)
            {
                tmpXData = new int[dataCount];
                tmpYData = new float[dataCount];
            }
            else
            {
                tmpXData = new int[dataCount / 2 + 1];
                tmpYData = new float[dataCount / 2 + 1];
            }
            for (int ii = 1; ii < dataCount - 1; ii++)
            {
                // Until the first extremum is recorded, samples equal to their predecessor are
                // skipped, and bFirstUp is reset to the direction into the current sample.
                if (result == 0)
                {
                    if (Math.Abs(data[ii] - data[ii - 1]) < 1e-16)//若某条记录与上一条记录相同则不处理至选取到拐点为止
                        continue;
                    bFirstUp = data[ii] > data[ii - 1];
                }
                switch (findType)
                {
                    case 0://找波峰
                        // The comparison is strict on both sides, so a flat top is never a peak;
                        // valleys below follow the same rule.
                        if (data[ii - 1] < data[ii] && data[ii] > data[ii + 1])
                        {
                            tmpYData[result] = data[ii];
                            tmpXData[result] = ii;
                            result++;
                        }
                        break;
                    case 1://找波谷
                        if (data[ii - 1] > data[ii] && data[ii] < data[ii + 1])
                        {
                            tmpYData[result] = data[ii];
                            tmpXData[result] = ii;
                            result++;
                        }
                        break;
                    case 2://找波峰波谷
                        // bFirstUp tracks the direction since the last recorded extremum, so a
                        // sample is recorded only where the trend turns: a rise after a fall marks
                        // a valley, and a fall after a rise marks a peak. After the first
                        // extremum, a plateau is recorded at its last sample, where the trend
                        // turns.
                        if (data[ii + 1] > data[ii] && !bFirstUp)//下一拐点为向上则该点是谷
                        {
                            tmpYData[result] = data[ii];//保存该信号的数值
                            tmpXData[result] = ii;
                            result++;
                            bFirstUp = data[ii + 1] > data[ii];
                        }
                        else if (data[ii + 1] < data[ii] && bFirstUp)//下一拐点为向下则该点是峰
                        {
                            tmpYData[result] = data[ii];//保存该信号的数值
                            tmpXData[result] = ii;
                            result++;
                            bFirstUp = data[ii + 1] > data[ii];
                        }
                        break;
                    default:
                        if (data[ii - 1] < data[ii] && data[ii] > data[ii + 1])
                        {
                            tmpYData[result] = data[ii];
                            tmpXData[result] = ii;
                            result++;
                        }
                        break;
                }
            }
            // Results are copied into arrays sized to the count found, dropping the unused scratch
            // slots.
            if (result > 0)
            {
                xData = new int[result];
                yData = new float[result];
                for (int ii = 0; ii < result; ii++)
                {
                    xData[ii] = tmpXData[ii];
                    yData[ii] = tmpYData[ii];
                }
            }
            return result;
        }

        /// <summary>
        /// Splits pixel points at the point whose X equals pels. pOut1 is every point up to and
        /// including it, and pOut2 holds the points after it mirrored back onto pOut1's X values,
        /// ending at the split point, as CalcSlopeDistance does for float samples. Returns false
        /// with null outputs when the input is null or empty or no X matches.
        /// </summary>
        public static bool CalcPels(Point[] pInData, int pels, out Point[] pOut1, out Point[] pOut2)
        {
            pOut1 = null;
            pOut2 = null;
            if (pInData == null || pInData.Length <= 0)
                return false;
            int count = pInData.Length;
            int i = 0;
            bool result = false;
            // The loop does not stop at a match, so with repeated X values the last matching point
            // becomes the split.
            for (int n = 0; n < count; n++)
            {
                if (pInData[n].X == pels)
                {
                    i = n;
                    result = true;
                }
            }
            if (result)
            {
                pOut1 = new Point[i + 1];
                for (int iFront = 0; iFront < i + 1; iFront++)
                {
                    pOut1[iFront] = pInData[iFront];
                }
                // iRear is min(i + 1, count - i): the split point plus up to i following points.
                // Example: count 7 and i = 4 give 2 >= 4 false, so iRear = 3.
                int iRear = count - i - 1 >= i ? i + 1 : count - i;
                pOut2 = new Point[iRear];
                pOut2[iRear - 1] = pOut1[i];
                // Point is a struct, and an array element is a variable, so setting X and Y in
                // place updates pOut2 itself. With count 7 and i = 4, pOut2 gets X from pOut1[2]
                // and pOut1[3] with Y from pInData[6] and pInData[5], then the split point.
                for (int iarea = 0; iarea < iRear - 1; iarea++)
                {
                    pOut2[iarea].X = pOut1[i + 1 - iRear + iarea].X;
                    pOut2[iarea].Y = pInData[i + iRear - 1 - iarea].Y;
                }                    
            }
            return result;
        }
    }
}
