/*
 * Extracts characteristic points from a sampled curve in which each sample index maps to a
 * position of index × 0.1, so index 50 is reported as 5.0. Each public method scans the array and
 * writes into a struct passed by ref. Fields whose feature is not found keep whatever the caller
 * put there. The methods share the slope threshold MinValue, strict peak detection, a descending
 * sort and two helpers that find the sample whose ratio to a peak is nearest a given fraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonReport.TorreVia
{
    public class CalEigenvalue
    {
        /// <summary>
        /// Slope threshold tan(10°), about 0.176. A step between neighbouring samples counts as
        /// rising above it, falling below its negative, and flat when its magnitude is smaller.
        /// </summary>
        static private double MinValue = Math.Tan(10/180.0*Math.PI);

        private const float PointOneUpValue = -40;
        private const float PointOneLowValue = -70;
        private const float PointTwoUpValue = 670;
        private const float PointTwoLowValue = 630;

        /// <summary>
        /// Returns false for a null array, fewer than three samples or no strict local maximum;
        /// otherwise it returns true. Example: peaks 100 at 50, 80 at 30 and 60 at 70 give Pmax 100
        /// at 5.0, and Oacole 60 at 7.0.
        /// </summary>
        public static bool CalInjrateStressValues(float[] scrDatas, ref StruInjrateStressParam param)
        {
            List<PosAndValue> listPeak = new List<PosAndValue>();
            if (scrDatas == null || scrDatas.Length == 0)
                return false;

            for (int i = 1; i < scrDatas.Length - 1; i++)
            {
                if (CheckIsPeakValue(scrDatas[i - 1], scrDatas[i], scrDatas[i + 1]))
                {
                    PosAndValue mmva = new PosAndValue();
                    mmva.nPos = i;
                    mmva.dValue = scrDatas[i];
                    listPeak.Add(mmva);
                }
            }

            if (listPeak.Count == 0)
                return false;

            // Sorting highest first makes listPeak[0] the main peak; equal values may come out in
            // any order.
            listPeak.Sort(SortDatas);
            //开始计算
            {
                bool bPoCole = false;
                param.Pmax = listPeak[0].dValue;
                param.PmaxCAM = listPeak[0].nPos * 0.1f;
                int temppos = 1;
                for (int i = 1; i < listPeak.Count; i++)
                {
                    if (listPeak[i].nPos < listPeak[0].nPos)
                    {
                        // An earlier peak inside the window replaces the stored value only when it
                        // is larger than what param already holds, so the caller's starting value
                        // acts as a lower bound.
                        if (listPeak[i].dValue < PointOneUpValue && listPeak[i].dValue > PointOneLowValue && listPeak[i].dValue > param.Ccole)
                        {
                            param.Ccole = listPeak[i].dValue;
                            param.CcoleCAM = listPeak[i].nPos * 0.1f;
                        }
                        if (listPeak[i].dValue < PointTwoUpValue && listPeak[i].dValue > PointTwoLowValue && listPeak[i].dValue > param.Oinject)
                        {
                            param.Oinject = listPeak[i].dValue;
                            param.OinjectCAM = listPeak[i].nPos * 0.1f;
                        }
                    }
                    else
                    {
                        // The list runs from high to low, so the first later peak met is the
                        // highest after the main peak; bPoCole keeps lower ones from overwriting
                        // it.
                        if (listPeak[i].nPos > listPeak[0].nPos && !bPoCole)
                        {
                            temppos ++ ;
                            param.Oacole = listPeak[i].dValue;
                            param.PacoleCAM = listPeak[i].nPos * 0.1f;
                            bPoCole = true;
                        }
                    }

                }

                int pos1 =0;
                {
                    int posgreaterTemp = 0;
                    double diffPercentless = 1;
                    double diffPercentgreater = 1;
                    pos1 = posgreaterTemp = listPeak[0].nPos;
                    // Walks left from just before the main peak to index 0, keeping the samples
                    // whose ratio to Pmax is nearest 0.2 and 0.5. Both gaps start as that of a
                    // ratio of 1, so the result stays at the peak if nothing is closer. Example
                    // with Pmax 100: 18 beats 25 for P20, with a gap of 0.02 against 0.05.
                    for (int i = listPeak[0].nPos - 1; i >= 0; i--)
                    {
                        double tempPercent = scrDatas[i] / listPeak[0].dValue;
                        if (Math.Abs(tempPercent - 0.2) < Math.Abs(diffPercentless - 0.2))
                        {
                            diffPercentless = tempPercent;
                            pos1 = i;
                        }
                        if (Math.Abs(tempPercent - 0.5) < Math.Abs(diffPercentgreater - 0.5))
                        {
                            diffPercentgreater = tempPercent;
                            posgreaterTemp = i;
                        }
                    }
                    param.P20 = scrDatas[pos1];
                    param.P20CA = pos1 * 0.1f;
                    param.P50up = scrDatas[posgreaterTemp];
                    param.P50upCA = posgreaterTemp * 0.1f;
                    posgreaterTemp = SelectRightPos(scrDatas, listPeak[0], 0.5);
                    param.P50down = scrDatas[posgreaterTemp];
                    param.P50dpwnCA = posgreaterTemp * 0.1f;
                    return true;
                }
            }

        }
        //排序函数
        private static int SortDatas(PosAndValue first1,PosAndValue second)
        {
            if (first1.dValue > second.dValue)
                return -1;
            else if (first1.dValue == second.dValue)
                return 0;
                return 1;
        }

        /// <summary>
        /// Both comparisons are strict, so a flat top of two equal samples is never reported as a
        /// peak.
        /// </summary>
        private static bool CheckIsPeakValue(float value1, float value2, float value3)
        {
            if (value2 > value1 && value2 > value3)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Finds the first clear rise, the highest value after it, the first valley after the
        /// latest maximum and the last flat step. It then takes the maximum and minimum between the
        /// valley and the last rise before that flat step. Arrays of fewer than two samples leave
        /// param unchanged.
        /// </summary>
        public static void CalDriveElecValues(float[] scrDatas, ref StruDriveElecParam param)
        {
            if (scrDatas == null || scrDatas.Length < 2)
                return;

            int starPos = 0;
            for (int i = 1; i < scrDatas.Length; i++)
            {
                // If no step rises by more than MinValue, the start stays at index 0 and Bcurrent
                // and BcurrentCAM keep the caller's values.
                if ((scrDatas[i] - scrDatas[i - 1]) > MinValue)
                {
                    starPos = i;
                    param.Bcurrent = scrDatas[i];
                    param.BcurrentCAM = i * 0.1f;
                    break;
                }
            }

            float temp = scrDatas[starPos];
            bool bFind = false;
            int posTemp = 0;
            int PosOpen = 0;
            for (int i = starPos; i < scrDatas.Length - 1; i++)
            {
                // Each new maximum moves starPos and clears bFind, so the valley search restarts
                // after the latest maximum.
                if (scrDatas[i] > temp)
                {
                    starPos = i;
                    temp = scrDatas[i];
                    bFind = false;
                }
                // A valley is a sample reached by a fall and followed by a rise, both steeper than
                // MinValue; only the first one after the current maximum is kept.
                if (i > starPos && !bFind && ((scrDatas[i] - scrDatas[i - 1]) < -1 * MinValue) && ((scrDatas[i + 1] - scrDatas[i]) > MinValue))
                {
                    posTemp = i;
                    bFind = true;
                }
                // Every flat step overwrites EcurrentCAM and PosOpen, so the last flat step wins.
                if (Math.Abs(scrDatas[i] - scrDatas[i + 1]) < MinValue)
                {
                    param.EcurrentCAM = i * 0.1f;
                    PosOpen = i;
                }
            }

            param.Pcurrent = scrDatas[starPos];
            param.PcurrentCAM = starPos * 0.1f;
            int pos25 = posTemp;
            // Walks back from the last flat step to the latest rising step after the valley. If
            // there is none, or PosOpen is not past the valley, pos25 stays at the valley.
            for (int i = PosOpen; i > posTemp; i--)
            {
                if (scrDatas[i] - scrDatas[i - 1] > 0)
                {
                    pos25 = i;
                    break;
                }
            }
            // The range is inclusive: valley 20 and pos25 24 copy five samples.
            float[] temps = new float[pos25 - posTemp + 1];
            Array.ConstrainedCopy(scrDatas, posTemp, temps, 0, pos25 - posTemp + 1);

            param.Maxcurrent = temps.Max();
            param.Mincurrent = temps.Min();

        }

        /// <summary>
        /// Tracks the peak and, in order, four transitions: first rise, rise then flat, flat then
        /// fall, and fall then flat. Each is taken once and only after the previous one has been
        /// found, and the first two may be found at the same index.
        /// </summary>
        public static void CalNeedleUpValues(float[] scrDatas, ref StruZhenFaUpParam param)
        {
            if (scrDatas == null || scrDatas.Length < 2)
                return;
            bool bFind1 = false, bFind2 = false, bFind3 = false, bFind4 = false;
            PosAndValue peak = new PosAndValue();
            peak.nPos = 0;
            peak.dValue = scrDatas[0];
            // Stopping one sample early keeps i + 1 in range, so the last sample is never a peak
            // candidate.
            for (int i = 1; i < scrDatas.Length - 1; i++)
            {
                if (scrDatas[i] > peak.dValue)
                {
                    peak.nPos = i;
                    peak.dValue = scrDatas[i];
                }
                //针阀开启起始点
                if (!bFind1 && (scrDatas[i] - scrDatas[i - 1]) > MinValue)
                {
                    param.NeedleOPEN_CA = i * 0.1f;
                    bFind1 = true;
                }
                //针阀全开起始点
                if (bFind1 && !bFind2 && (scrDatas[i] - scrDatas[i - 1]) > MinValue && Math.Abs(scrDatas[i + 1] - scrDatas[i]) < MinValue)
                {
                    param.Needle_AllOPEN_CA = i * 0.1f;
                    bFind2 = true;
                }
                //针阀全关起始点
                if (bFind2 && !bFind3 && Math.Abs(scrDatas[i] - scrDatas[i - 1]) < MinValue && (scrDatas[i + 1] - scrDatas[i]) < -1 * MinValue)
                {
                    param.NeedleCLOSE_CA = i * 0.1f;
                    bFind3 = true;
                }
                //针阀全关结束点
                if (bFind3 && !bFind4 && (scrDatas[i] - scrDatas[i - 1]) < -1 * MinValue && Math.Abs(scrDatas[i + 1] - scrDatas[i]) < MinValue)
                {
                    param.Needle_AllCLOSE_CA = i * 0.1f;
                    bFind4 = true;
                }
            }
            int tempPos = 0;
            // The opening position is turned back into an index, so the left-side search starts at
            // the first rise.
            tempPos = SelectLeftPos((int)(param.NeedleOPEN_CA/0.1f), scrDatas, peak, 0.5);
            param.Z50up = scrDatas[tempPos];
            param.Z50upCA = tempPos * 0.1f;
            tempPos = SelectRightPos(scrDatas, peak, 0.5);
            param.Z50down = scrDatas[tempPos];
            param.Z50downCA = tempPos * 0.1f;
        }
        //计算喷油速率
        public static void CalInjrateVelValues(float[] scrDatas, ref StrucInjrateVelParam param)
        {
            if (scrDatas == null || scrDatas.Length < 2)
                return;

            bool bFind = false;
            PosAndValue peak = new PosAndValue();
            peak.nPos = 0;
            peak.dValue = scrDatas[0];

            for (int i = 1; i < scrDatas.Length; i++)
            {
                //超找峰峰
                if (scrDatas[i] > peak.dValue)
                {
                    peak.nPos = i;
                    peak.dValue = scrDatas[i];
                }
                if (!bFind && (scrDatas[i] - scrDatas[i - 1])> MinValue)
                {
                    param.BinjrateCAM = i*0.1f;
                    bFind = true;
                }
            }

            int tempPos = 0;
            // The same left-side search runs for 20 %, 50 % and 80 % of the peak, each starting
            // from the first rise.
            tempPos = SelectLeftPos((int)(param.BinjrateCAM / 0.1f), scrDatas, peak, 0.2);
            param.R20 = scrDatas[tempPos];
            param.R20CA = tempPos;
            tempPos = SelectLeftPos((int)(param.BinjrateCAM / 0.1f), scrDatas, peak, 0.5);
            param.R50 = scrDatas[tempPos];
            param.R50CA = tempPos;
            tempPos = SelectLeftPos((int)(param.BinjrateCAM / 0.1f), scrDatas, peak, 0.8);
            param.R80 = scrDatas[tempPos];
            param.R80CA = tempPos;
        }

        /// <summary>
        /// Checks the samples from the peak through the second-to-last one, because each pass reads
        /// index i - 1, and returns the index whose ratio to the peak is nearest percent. Example
        /// with peak 200: 90 (gap 0.05) beats 120 (gap 0.1).
        /// </summary>
        private static int SelectRightPos(float[] scrDatas, PosAndValue maxPos,double percent = 0.5)
        {
            int pos = maxPos.nPos;
            double diff = 1;
            for (int i = maxPos.nPos + 1; i < scrDatas.Length; i++)
            {
                double temp = scrDatas[i - 1] / maxPos.dValue;
                if (Math.Abs(temp - percent) < Math.Abs(diff - percent))
                {
                    diff = temp;
                    pos = i - 1;
                }
            }
            return pos;
        }

        /// <summary>
        /// Scans from startPos up to just before the peak, judging by each sample; it
        /// returns 0 if no sample qualifies.
        /// </summary>
        private static int SelectLeftPos(int startPos, float[] scrDatas, PosAndValue maxPos, double percent = 0.5)
        {
            int pos = 0;
            double diff = 1;
            for (int i = startPos; i < maxPos.nPos; i++)
            {
                double temp = scrDatas[i] / maxPos.dValue;
                if (Math.Abs(temp - percent) < Math.Abs(diff - percent))
                {
                    diff = temp;
                    pos = i;
                }
            }
            return pos;
        }


    }
}
