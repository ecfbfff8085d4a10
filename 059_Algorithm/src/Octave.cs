/*
 * Turns an FFT amplitude spectrum into per-band octave values (whole, 1/3, 1/6, 1/12 or 1/24
 * octave) plus two trailing totals, and supplies the band layout and x-axis labels for those
 * results. SetOctaveParam clamps the requested band range through CheckLowHighIndex, records the
 * start index and the slot count (bands plus two totals), and builds the per-band weighting in dB
 * with GetCoief. GetOctaveDataFromFFT then reads that shared state, together with the window type
 * from SetWinType, to sum line powers into bands. The static members hold band-edge factors
 * computed once in the static constructor, plus helpers that need no instance: GetOctaveXValue for
 * matching labels, IsCorrect for checking bands against an analysis frequency, and
 * GetAnalysisCount for mapping a value to a point count. SetOctaveParam has to run before
 * GetOctaveDataFromFFT, because a fresh instance reports only two slots and the computation
 * returns at once.
 */
using System;

namespace Algorithm
{
    public class Octave
    {
        /// <summary>
        /// Band-edge factors for each band width. Max multiplies a centre frequency to give the
        /// band's upper edge, and Min gives its lower edge. They are set once in the static
        /// constructor, and each Min is the reciprocal of its Max.
        /// </summary>
        private static readonly double m_dbOcteveMaxCoef;
        private static readonly double m_dbOcteveMinCoef;
        private static readonly double m_dbThirdOcteveMaxCoef;
        private static readonly double m_dbThirdOcteveMinCoef;
        private static readonly double m_dbSixthOcteveMaxCoef;
        private static readonly double m_dbSixthOcteveMinCoef;
        private static readonly double m_dbTwelfthOcteveMaxCoef;
        private static readonly double m_dbTwelfthOcteveMinCoef;
        private static readonly double m_dbTwentyFourthOcteveMaxCoef;
        private static readonly double m_dbTwentyFourthOcteveMinCoef;

        /// <summary>
        /// Read by GetOctaveDataFromFFT at call time to divide out the window's band coefficient,
        /// so it can be set before or after SetOctaveParam.
        /// </summary>
        private WIN_TYPE m_wintype;
        private OCTAVE_TYPE m_nOctaveType;
        private WEIGHT_TYPE m_nWeightType;
        /// <summary>
        /// Band index range after clamping by CheckLowHighIndex; both values index the
        /// centre-frequency tables of the chosen octave type.
        /// </summary>
        private int m_nOctaveHightIndex;
        private int m_nOctaveLowIndex;
        /// <summary>
        /// Equal to the clamped low index; it is the first band's offset into the centre-frequency
        /// and weighting tables.
        /// </summary>
        private int m_nStartPos;
        /// <summary>
        /// Number of output slots: the band count plus two trailing totals. The constructor sets 2,
        /// meaning zero bands, so GetCoief and GetOctaveDataFromFFT return early until
        /// SetOctaveParam gives a real range.
        /// </summary>
        private int m_nFreqCount;
        /// <summary>
        /// Per-band weighting in dB, one entry per band, rebuilt by GetCoief on each SetOctaveParam
        /// call; it stays null until then.
        /// </summary>
        private double[] m_dbCoef;

        public Octave()
        {
            m_nStartPos = 0;
            m_nFreqCount = 2;
        }
        /**
        *描述:设置窗函数类型
        *参数:_wintype-窗函数类型
        */
        public void SetWinType(WIN_TYPE _wintype)
        {
            // Only stored here; it takes effect on the next GetOctaveDataFromFFT call.
            this.m_wintype = _wintype;
        }
        /**
        *描述:获取起始位置
        */
        public int GetStartPos()
        {
            // Zero before any SetOctaveParam call; afterwards it is the clamped low index.
            return m_nStartPos;
        }
        /**
        *描述:获取频带段数
        */
        public int GetFreqCount()
        {
            // Callers sizing the output array for GetOctaveDataFromFFT or GetOctaveXValue need at
            // least this many elements.
            return m_nFreqCount;
        }
        /**
        *描述:获取频带高段数
        */
        public int GetHighIndex()
        {
            return m_nOctaveHightIndex;
        }
        /**
        *描述:获取频带低段数
        */
        public int GetLowIndex()
        {
            return m_nOctaveLowIndex;
        }
        /**
        *描述:设置频带参数
        */
        public void SetOctaveParam(OCTAVE_TYPE octaveType, WEIGHT_TYPE weighttype, int nHighIndex, int nLowIndex)
        {
            // The fields are passed by ref below, so the clamped indices, and any weighting
            // replaced by none, are written straight back into the instance.
            m_nOctaveHightIndex = nHighIndex;
            m_nWeightType = weighttype;
            m_nOctaveLowIndex = nLowIndex;
            float temp1, temp2;
            // bChangeLow is false here, so a low index that is not below the high index is reset
            // to the minimum rather than the high index being pushed up.
            GetOctaveFreqNumAndStartPos((int)octaveType, ref m_nWeightType, ref m_nOctaveHightIndex, ref m_nOctaveLowIndex, out m_nStartPos, out m_nFreqCount, out temp1, out temp2, false);
            // The octave type has to be stored before GetCoief, which switches on it together with
            // the start position and slot count set just above.
            m_nOctaveType = octaveType;

            GetCoief();
        }
        /**
        *描述:获取倍频程段数
        *参数:octaveType-倍频程类型,weighttype-加权类型,nHighIndex-高段数,nLowIndex-低端数,bChangeLow-索引冲突时是否调整高段数
        *返回:nFreqNum-频带数,nStartPos-频带起始位置,fltLowFreq-低频值,fltHighFreq-高频值
        */
        public static void GetOctaveFreqNumAndStartPos(int octaveType, ref WEIGHT_TYPE weighttype,
            ref int nHighIndex, ref int nLowIndex, out int nStartPos, out int nFreqNum, out float fltLowFreq, out float fltHighFreq, bool bChangeLow)
        {
            // Clamping runs first so the lookups below use valid indices; the start position is
            // simply the clamped low index.
            CheckLowHighIndex(octaveType, ref weighttype, ref nLowIndex, ref nHighIndex, bChangeLow);
            nStartPos = nLowIndex;
            nFreqNum = 0;
            fltLowFreq = 0f;
            fltHighFreq = 0f;
            // The returned frequencies come from the display tables, while CheckLowHighIndex
            // bounds the indices with the computation tables for every type except 1/3 octave. An
            // unknown type leaves both frequencies at 0.
            switch (octaveType)
            {
                case (int)OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    fltLowFreq = (float)ConstOctaveDefine.m_dbShowOctaveCenterFreq[nLowIndex];
                    fltHighFreq = (float)ConstOctaveDefine.m_dbShowOctaveCenterFreq[nHighIndex];
                    break;
                case (int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    fltLowFreq = (float)ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq[nLowIndex];
                    fltHighFreq = (float)ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq[nHighIndex];
                    break;
                case (int)OCTAVE_TYPE.TYPE_SIXTH_OCTAVE:
                    fltLowFreq = (float)ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq[nLowIndex];
                    fltHighFreq = (float)ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq[nHighIndex];
                    break;
                case (int)OCTAVE_TYPE.TYPE_TWELFTH_OCTAVE:
                    fltLowFreq = (float)ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq[nLowIndex];
                    fltHighFreq = (float)ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq[nHighIndex];
                    break;
                case (int)OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    fltLowFreq = (float)ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq[nLowIndex];
                    fltHighFreq = (float)ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq[nHighIndex];
                    break;
            }
            // This is the inclusive band count plus two slots for the totals. Example: low 3 and
            // high 10 give 8 bands and nFreqNum 10; an unknown octave type, clamped to low and
            // high 0, gives 3.
            nFreqNum = nHighIndex - nLowIndex + 1;
            if (nFreqNum < 0)
                nFreqNum = 0;
            nFreqNum += 2;
        }
        /**
        *描述:检查低频段数和高频段数
        */
        public static void CheckLowHighIndex(int octaveType, ref WEIGHT_TYPE nWeightType, ref int nLowIndex, ref int nHighIndex, bool bChangeLow)
        {
            int nLeftWide, nRightWide, nMinIndex, nMaxIndex;
            nLeftWide = 0;
            nRightWide = 0;
            nMinIndex = 0;
            nMaxIndex = 0;
            // Outside the 1/3 octave only none, A, B, C and combined weighting are accepted;
            // anything else becomes none, and the caller sees the change through the ref
            // parameter. The 1/3 octave keeps every weighting because its bounds come from
            // GetThirdOctaveBounder.
            if (octaveType != (int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE)
            {
                switch (nWeightType)
                {
                    case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                    case WEIGHT_TYPE.WEIGHT_TYPE_A:
                    case WEIGHT_TYPE.WEIGHT_TYPE_B:
                    case WEIGHT_TYPE.WEIGHT_TYPE_C:
                    case WEIGHT_TYPE.WEIGHT_TYPE_COMBINED:
                        break;
                    default:
                        nWeightType = WEIGHT_TYPE.WEIGHT_TYPE_NONE;
                        break;
                }
            }
            // nLeftWide is the number of low bands cut off and nRightWide the number of high bands
            // cut off; only the 1/3 octave sets a right cut. The valid range is nLeftWide up to
            // table length minus nRightWide minus 1.
            switch (octaveType)
            {
                //1
                case (int)OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    // Any weighting, combined included, hides the lowest four bands; GetCoief
                    // relies on this when it subtracts 4 from the start position.
                    if (nWeightType != WEIGHT_TYPE.WEIGHT_TYPE_NONE)
                        nLeftWide = 4;
                    nMinIndex = nLeftWide;
                    nMaxIndex = ConstOctaveDefine.m_dbOctaveCenterFreq.Length - nRightWide - 1;
                    break;
                //1/3
                case (int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    GetThirdOctaveBounder(nWeightType, out nLeftWide, out nRightWide);
                    nMinIndex = nLeftWide;
                    nMaxIndex = ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq.Length - nRightWide - 1;
                    break;
                //1/6
                case (int)OCTAVE_TYPE.TYPE_SIXTH_OCTAVE:
                    if (nWeightType != WEIGHT_TYPE.WEIGHT_TYPE_NONE)
                        nLeftWide = 20;
                    nMinIndex = nLeftWide;
                    nMaxIndex = ConstOctaveDefine.m_dbSixthOctaveCenterFreq.Length - nRightWide - 1;
                    break;
                //1/12
                case (int)OCTAVE_TYPE.TYPE_TWELFTH_OCTAVE:
                    if (nWeightType != WEIGHT_TYPE.WEIGHT_TYPE_NONE)
                        nLeftWide = 40;
                    nMinIndex = nLeftWide;
                    nMaxIndex = ConstOctaveDefine.m_dbTwelfthOctaveCenterFreq.Length - nRightWide - 1;
                    break;
                //1/24
                case (int)OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    if (nWeightType != WEIGHT_TYPE.WEIGHT_TYPE_NONE)
                        nLeftWide = 80;
                    nMinIndex = nLeftWide;
                    nMaxIndex = ConstOctaveDefine.m_dbTwentyFourthOctaveFreq.Length - nRightWide - 1;
                    break;
                // An unknown type leaves both limits at 0, so both indices end up 0.
                default:
                    break;
            }
            // A low index that is out of range, or that sits on the top index, falls back to the
            // minimum.
            if (nLowIndex < nMinIndex || nLowIndex >= nMaxIndex)
            {
                nLowIndex = nMinIndex;
            }
            // A high index on or below the minimum, or past the maximum, falls back to the
            // maximum.
            if (nHighIndex <= nMinIndex || nHighIndex > nMaxIndex)
            {
                nHighIndex = nMaxIndex;
            }
            // Both indices can still collide when each was in range but in the wrong order.
            // Example with min 0 and max 20: low 12 and high 5 pass both checks; bChangeLow true
            // then gives 12..20, and false gives 0..5.
            if (nLowIndex >= nHighIndex)
            {
                if (bChangeLow)
                    nHighIndex = nMaxIndex;
                else
                    nLowIndex = nMinIndex;
            }
        }
        /**
        *描述:获取横坐标数据
        */
        public static void GetOctaveXValue(int octaveType, int nStartPos, int nFreqCount, float[] data)
        {
            int nEnd1, nEnd2, nEnd3, nEnd4, nEnd6, i, nValEnd;
            // Fills data with x-axis labels laid out like GetOctaveDataFromFFT's output: band
            // centres from the display table starting at nStartPos, then the weighting marker and
            // the linear marker in the last two slots. data needs at least nFreqCount elements.
            if (data.Length < 2)
                return;
            // With no bands only the two markers are written, at slots 0 and 1.
            if (nFreqCount <= 2)
            {
                data[0] = ConstOctaveDefine.OCTAVE_WEIGHT_VALUE;
                data[1] = ConstOctaveDefine.OCTAVE_L_VALUE;
                return;
            }
            // Example: 1/3 octave with nStartPos 27 and nFreqCount 10 gives nValEnd 8. Labels come
            // from table entries 27 to 34 into data[0..7], and the markers go into data[8] and
            // data[9].
            nValEnd = nFreqCount - 2;
            switch (octaveType)
            {
                // 1 octave
                case (int)OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    nEnd1 = nValEnd;
                    // If the table ends before nValEnd labels are copied, only the remaining
                    // entries are written, and the slots up to nValEnd keep whatever data already
                    // held.
                    if (nEnd1 + nStartPos > ConstOctaveDefine.m_dbShowOctaveCenterFreq.Length)
                        nEnd1 = ConstOctaveDefine.m_dbShowOctaveCenterFreq.Length - nStartPos;
                    for (i = 0; i < nEnd1; i++)
                    {
                        data[i] = (float)ConstOctaveDefine.m_dbShowOctaveCenterFreq[i + nStartPos];
                    }
                    break;

                // 1/3 octave
                case (int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    nEnd2 = nValEnd;
                    // Same clamping as the whole-octave case, written as two branches: when too
                    // few table entries are left, the copy stops at the table's end.
                    if (nEnd2 + nStartPos <= ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq.Length)
                    {
                        for (i = 0; i < nEnd2; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq[i + nStartPos];
                        }
                    }
                    else
                    {
                        nEnd2 = ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq.Length - nStartPos;
                        for (i = 0; i < nEnd2; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq[i + nStartPos];
                        }
                    }
                    break;

                // 1/6 octave
                case (int)OCTAVE_TYPE.TYPE_SIXTH_OCTAVE:
                    nEnd3 = nValEnd;
                    if (nEnd3 + nStartPos <= ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq.Length)
                    {
                        for (i = 0; i < nEnd3; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq[i + nStartPos];
                        }
                    }
                    else
                    {
                        nEnd3 = ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq.Length - nStartPos;
                        for (i = 0; i < nEnd3; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq[i + nStartPos];
                        }
                    }
                    break;

                // 1/12 octave
                case (int)OCTAVE_TYPE.TYPE_TWELFTH_OCTAVE:
                    nEnd4 = nValEnd;
                    if (nEnd4 + nStartPos <= ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq.Length)
                    {
                        for (i = 0; i < nEnd4; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq[i + nStartPos];
                        }
                    }
                    else
                    {
                        nEnd4 = ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq.Length - nStartPos;
                        for (i = 0; i < nEnd4; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq[i + nStartPos];
                        }
                    }
                    break;

                // 1/24 octave
                case (int)OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    nEnd6 = nValEnd;
                    if (nEnd6 + nStartPos <= ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq.Length)
                    {
                        for (i = 0; i < nEnd6; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq[i + nStartPos];
                        }
                    }
                    else
                    {
                        nEnd6 = ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq.Length - nStartPos;
                        for (i = 0; i < nEnd6; i++)
                        {
                            data[i] = (float)ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq[i + nStartPos];
                        }
                    }
                    break;
                // An unknown type writes no labels, only the two markers.
                default:
                    break;
            }
            data[nValEnd] = ConstOctaveDefine.OCTAVE_WEIGHT_VALUE;
            data[nValEnd + 1] = ConstOctaveDefine.OCTAVE_L_VALUE;
        }

        /**
        *描述:计算权函数系数
        */
        private void GetCoief()
        {
            int nCount, i;
            // Two or fewer slots means there are no bands, so no coefficient array is built and
            // m_dbCoef keeps its previous value.
            if (m_nFreqCount <= 2)
                return;

            nCount = m_nFreqCount - 2;
            // A new array is built on every call, sized to the current band count, with all
            // entries at 0 dB until a table fills them.
            m_dbCoef = new double[nCount];

            // Coefficients default to 0 dB. Weight types without a table here, including combined and
            // every non-1/3 finer octave, keep that default.
            switch (m_nOctaveType)
            {
                //1
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    // Whole-octave tables are read every third entry, starting at offset 2.
                    // Because any weighting forces the start position to at least 4, the first
                    // permitted band maps to index (4 - 4) * 3 + 2 = 2, the next to 5, and so on.
                    switch (m_nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightA[(i + m_nStartPos - 4) * 3 + 2];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightB[(i + m_nStartPos - 4) * 3 + 2];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightC[(i + m_nStartPos - 4) * 3 + 2];
                            }
                            return;
                    }
                    break;
                //1/3
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    // For the 1/3 octave each subtracted offset equals the minimum start from
                    // GetThirdOctaveBounder, so the lowest permitted band reads entry 0. A, B and
                    // C subtract 27 (17 + 10), K and K2 subtract 17, and the added A and V
                    // weightings subtract 10.
                    switch (m_nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightA[i + m_nStartPos - 17 - 10];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightB[i + m_nStartPos - 17 - 10];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightC[i + m_nStartPos - 17 - 10];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightWK[i + m_nStartPos - 17];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_D:
                            // This table is used only when the band count equals its length.
                            // Otherwise every coefficient stays at its default of 0 dB.
                            if (nCount == ConstOctaveDefine.m_dbWeightWD.Length)
                            {
                                for (i = 0; i < nCount; i++)
                                    m_dbCoef[i] = ConstOctaveDefine.m_dbWeightWD[i];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_A:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightWA[i + m_nStartPos - 10];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_V:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightWV[i + m_nStartPos - 10];
                            }
                            return;
                        case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K2:
                            for (i = 0; i < nCount; i++)
                            {
                                m_dbCoef[i] = ConstOctaveDefine.m_dbWeightWK2[i + m_nStartPos - 17];
                            }
                            return;
                    }
                    break;
            }
        }
        /**
        *描述:计算1/3倍频程的边界
        */
        private static void GetThirdOctaveBounder(WEIGHT_TYPE nWeightType, out int nStartPos, out int nEndPos)
        {
            // Gives the number of bands cut from the low end and from the high end of the 1/3
            // octave table for a weighting. CheckLowHighIndex turns these into the valid index
            // range, and GetCoief's offsets assume these low counts. Example: K weighting allows
            // indices 17 to table length minus 25.
            switch (nWeightType)
            {
                case WEIGHT_TYPE.WEIGHT_TYPE_A:
                case WEIGHT_TYPE.WEIGHT_TYPE_B:
                case WEIGHT_TYPE.WEIGHT_TYPE_C:
                    nStartPos = 27;
                    nEndPos = 0;
                    break;
                case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K:
                case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_K2:
                    nStartPos = 17;
                    nEndPos = 24;
                    break;
                case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_D:
                case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_C:
                case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_E:
                case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_J:
                    nStartPos = 7;
                    nEndPos = 17;
                    break;
                case WEIGHT_TYPE.WEIGHT_TYPE_BASEFREQ_F:
                    nStartPos = 0;
                    nEndPos = 37;
                    break;
                case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_M:
                case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_A:
                case WEIGHT_TYPE.WEIGHT_TYPE_ADDFREQ_V:
                    nStartPos = 10;
                    nEndPos = 17;
                    break;
                // Other weightings, none and combined included, leave the full table available.
                default:
                    nStartPos = 0;
                    nEndPos = 0;
                    break;
            }
        }
        /**
        *描述:检查各频带下限是否均低于分析频率
        */
        public static bool IsCorrect(OCTAVE_TYPE octavetype, float fltAnalysisFrequency, int nFreqNum, int nStartPos)
        {
            // Checks each band's lower edge (centre times the Min factor) against the analysis
            // frequency and fails as soon as one reaches it. Example for whole octaves: a 1000 Hz
            // centre has a lower edge of about 708 Hz, so an analysis frequency of 700 returns
            // false while 800 passes that band.
            double fltOctaveMaxCoef, fltOctaveMinCoef;
            int i;
            switch (octavetype)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    fltOctaveMaxCoef = m_dbOcteveMaxCoef;
                    fltOctaveMinCoef = m_dbOcteveMinCoef;
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    fltOctaveMaxCoef = m_dbThirdOcteveMaxCoef;
                    fltOctaveMinCoef = m_dbThirdOcteveMinCoef;
                    break;
                case OCTAVE_TYPE.TYPE_SIXTH_OCTAVE:
                    fltOctaveMaxCoef = m_dbSixthOcteveMaxCoef;
                    fltOctaveMinCoef = m_dbSixthOcteveMinCoef;
                    break;
                case OCTAVE_TYPE.TYPE_TWELFTH_OCTAVE:
                    fltOctaveMaxCoef = m_dbTwelfthOcteveMaxCoef;
                    fltOctaveMinCoef = m_dbTwelfthOcteveMinCoef;
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    fltOctaveMaxCoef = m_dbTwentyFourthOcteveMaxCoef;
                    fltOctaveMinCoef = m_dbTwentyFourthOcteveMinCoef;
                    break;
                default:
                    fltOctaveMaxCoef = m_dbOcteveMaxCoef;
                    fltOctaveMinCoef = m_dbOcteveMinCoef;
                    break;
            }
            // nFreqNum entries are read from nStartPos in the computation table, so the caller's
            // count decides how many centres are checked. An unknown type checks nothing and
            // returns true.
            switch (octavetype)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    for (i = 0; i < nFreqNum; i++)
                    {
                        if (ConstOctaveDefine.m_dbOctaveCenterFreq[i + nStartPos] * fltOctaveMinCoef >= fltAnalysisFrequency)
                        {
                            return false;
                        }
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    for (i = 0; i < nFreqNum; i++)
                    {
                        if (ConstOctaveDefine.m_dbThirdOctaveCenterFreq[i + nStartPos] * fltOctaveMinCoef >= fltAnalysisFrequency)
                        {
                            return false;
                        }
                    }
                    break;
                case OCTAVE_TYPE.TYPE_SIXTH_OCTAVE:
                    for (i = 0; i < nFreqNum; i++)
                    {
                        if (ConstOctaveDefine.m_dbSixthOctaveCenterFreq[i + nStartPos] * fltOctaveMinCoef >= fltAnalysisFrequency)
                        {
                            return false;
                        }
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWELFTH_OCTAVE:
                    for (i = 0; i < nFreqNum; i++)
                    {
                        if (ConstOctaveDefine.m_dbTwelfthOctaveCenterFreq[i + nStartPos] * fltOctaveMinCoef >= fltAnalysisFrequency)
                        {
                            return false;
                        }
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    for (i = 0; i < nFreqNum; i++)
                    {
                        if (ConstOctaveDefine.m_dbTwentyFourthOctaveFreq[i + nStartPos] * fltOctaveMinCoef >= fltAnalysisFrequency)
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }
            return true;
        }
        /**
        *描述:由FFT幅值谱计算倍频程数据
        *参数:pData-FFT幅值数据,fltAnalysisFrequency-分析频率,fltDelta-频率间隔,pOctaveData-倍频程数据(末两位为计权总值和线性总值),FreqValueNotAddWeight-频带值不加权
        */
        public void GetOctaveDataFromFFT(float[] pData, float fltAnalysisFrequency,
            double fltDelta, float[] pOctaveData, bool FreqValueNotAddWeight = false)
        {
            // Output layout in pOctaveData: one value per band, then the weighted total at index
            // nCount and the linear total at nCount + 1, all as square roots of summed powers. The
            // array needs at least m_nFreqCount elements.
            int i, j, nLineCount;

            double MS5ValueTest = 0d;

            int nCount;
            double[] fltLowBand, fltHighBand;
            double F2_, F1_, dbTotal, dbValue;
            double fltAnalysisFreq;
            bool bBandValid;
            float fleWindowsCoef;

            // If no range has been set yet, or the start is negative, pOctaveData is left
            // untouched.
            if (m_nFreqCount <= 2)
                return;
            if (m_nStartPos < 0)
                return;

            nCount = m_nFreqCount - 2;
            fltLowBand = new double[nCount];
            fltHighBand = new double[nCount];
            // Every band starts at the floor value; this is what remains when the octave type is
            // unknown and no band gets summed.
            for (i = 0; i < nCount; i++)
            {
                pOctaveData[i] = 4e-10f;
            }

            // Line powers are divided by the window's band coefficient; a zero coefficient is
            // replaced by 1 so the division stays finite.
            fleWindowsCoef = Spectrum.GetWinBandCoef((int)m_wintype);
            if (fleWindowsCoef == 0)
                fleWindowsCoef = 1;
            nLineCount = (int)(pData.Length / 2.56 + 1);

            bBandValid = true;
            // Each band's edges are its centre times the Min and Max factors of its type, taken
            // from the same tables CheckLowHighIndex bounds. Example for the 1/3 octave: a 1000 Hz
            // centre spans about 891 to 1122 Hz.
            switch (m_nOctaveType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    F1_ = m_dbOcteveMinCoef;
                    F2_ = m_dbOcteveMaxCoef;
                    for (i = 0; i < nCount; i++)
                    {
                        fltLowBand[i] = ConstOctaveDefine.m_dbOctaveCenterFreq[i + m_nStartPos] * F1_;
                        fltHighBand[i] = ConstOctaveDefine.m_dbOctaveCenterFreq[i + m_nStartPos] * F2_;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    F1_ = m_dbThirdOcteveMinCoef;
                    F2_ = m_dbThirdOcteveMaxCoef;
                    for (i = 0; i < nCount; i++)
                    {
                        fltLowBand[i] = ConstOctaveDefine.m_dbThirdOctaveCenterFreq[i + m_nStartPos] * F1_;
                        fltHighBand[i] = ConstOctaveDefine.m_dbThirdOctaveCenterFreq[i + m_nStartPos] * F2_;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_SIXTH_OCTAVE:
                    F1_ = m_dbSixthOcteveMinCoef;
                    F2_ = m_dbSixthOcteveMaxCoef;
                    for (i = 0; i < nCount; i++)
                    {
                        fltLowBand[i] = ConstOctaveDefine.m_dbSixthOctaveCenterFreq[i + m_nStartPos] * F1_;
                        fltHighBand[i] = ConstOctaveDefine.m_dbSixthOctaveCenterFreq[i + m_nStartPos] * F2_;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWELFTH_OCTAVE:
                    F1_ = m_dbTwelfthOcteveMinCoef;
                    F2_ = m_dbTwelfthOcteveMaxCoef;
                    for (i = 0; i < nCount; i++)
                    {
                        fltLowBand[i] = ConstOctaveDefine.m_dbTwelfthOctaveCenterFreq[i + m_nStartPos] * F1_;
                        fltHighBand[i] = ConstOctaveDefine.m_dbTwelfthOctaveCenterFreq[i + m_nStartPos] * F2_;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    F1_ = m_dbTwentyFourthOcteveMinCoef;
                    F2_ = m_dbTwentyFourthOcteveMaxCoef;
                    for (i = 0; i < nCount; i++)
                    {
                        fltLowBand[i] = ConstOctaveDefine.m_dbTwentyFourthOctaveFreq[i + m_nStartPos] * F1_;
                        fltHighBand[i] = ConstOctaveDefine.m_dbTwentyFourthOctaveFreq[i + m_nStartPos] * F2_;
                    }
                    break;
                default:
                    bBandValid = false;
                    break;
            }

            dbTotal = 0d;
            if (bBandValid)
            {
                for (i = 0; i < nCount; i++)
                {
                    // A line strictly inside a band adds its full power. A line in the gap between
                    // one band's upper edge and the next band's lower edge adds half its power to
                    // each of the two bands, so gap power is split rather than lost or counted
                    // twice. A line exactly on such an edge meets both gap tests and also splits.
                    // Lines below the first band or above the last are not counted.
                    pOctaveData[i] = 0;
                    for (j = 1; j < nLineCount; j++)
                    {
                        fltAnalysisFreq = fltDelta * j;
                        if (i < nCount - 1 && fltAnalysisFreq >= fltHighBand[i] && fltAnalysisFreq <= fltLowBand[i + 1])
                        {
                            pOctaveData[i] += pData[j] * pData[j] / fleWindowsCoef / 2;
                        }
                        if (i >= 1 && fltAnalysisFreq <= fltLowBand[i] && fltAnalysisFreq >= fltHighBand[i - 1])
                        {
                            pOctaveData[i] += pData[j] * pData[j] / fleWindowsCoef / 2;
                        }
                        if (fltAnalysisFreq > fltLowBand[i] && fltAnalysisFreq < fltHighBand[i])
                        {
                            pOctaveData[i] += pData[j] * pData[j] / fleWindowsCoef;
                        }
                        // The floor is applied after each line, so a band that receives no power
                        // ends at 4e-10 rather than 0. Only when nLineCount is 1 or less, as with
                        // an empty pData, does the loop not run and the band stays 0.
                        if (pOctaveData[i] < 4e-10)
                        {
                            pOctaveData[i] = 4e-10f;
                        }
                    }
                    dbTotal += pOctaveData[i];
                }
            }

            // dbTotal is the unweighted power sum; its square root goes into the last slot as the
            // linear total, whatever the weighting.
            if (dbTotal < 4e-10)
            {
                dbTotal = 4e-10;
            }
            pOctaveData[nCount + 1] = (float)Math.Sqrt(dbTotal);

            MS5ValueTest = 0d;
            // Without weighting, the bands become square roots of their powers and both total
            // slots get the same linear value.
            if (m_nWeightType == WEIGHT_TYPE.WEIGHT_TYPE_NONE)
            {
                for (i = 0; i < nCount; i++)
                {
                    pOctaveData[i] = (float)Math.Sqrt(pOctaveData[i]);
                }
                pOctaveData[nCount] = (float)Math.Sqrt(dbTotal);
                return;
            }

            // In this mode band values stay unweighted while the weighted total still sums
            // weighted powers, so the two totals can differ. A coefficient of c dB scales power by
            // 10^(c/10); for example, -3 dB gives about 0.501 and 0 dB leaves the power unchanged.
            if (FreqValueNotAddWeight)
            {
                for (i = 0; i < nCount; i++)
                {
                    dbValue = pOctaveData[i];
                    MS5ValueTest += pOctaveData[i] * Math.Pow(10, m_dbCoef[i] / 10);
                    if (dbValue < 4e-10)
                        dbValue = 4e-10;
                    pOctaveData[i] = (float)Math.Sqrt(dbValue);
                }
            }
            else
            {
                // This is the default path: each band's power is weighted first, then floored and
                // rooted, and the same weighted powers are summed into the weighted total.
                for (i = 0; i < nCount; i++)
                {
                    dbValue = pOctaveData[i] * Math.Pow(10, m_dbCoef[i] / 10);
                    MS5ValueTest += dbValue;
                    if (dbValue < 4e-10)
                        dbValue = 4e-10;
                    pOctaveData[i] = (float)Math.Sqrt(dbValue);
                }
            }
            // The weighted total is floored like dbTotal and placed just before the linear total.
            if (MS5ValueTest < 4e-10)
            {
                MS5ValueTest = 4e-10;
            }
            pOctaveData[nCount] = (float)Math.Sqrt(MS5ValueTest);
        }
        /**
        *描述:计算各类倍频程的带宽系数
        */
        static Octave()
        {
            // For a 1/N octave, each Max is the base raised to 1/(2N) and each Min is its
            // reciprocal, so a band spans a factor of base^(1/N) from its lower to its upper edge.
            // Example for whole octaves: about 1.4125 and 0.7079, a ratio of about 1.995.
            m_dbOcteveMaxCoef = Math.Pow(1.995262314968879, 0.5);
            m_dbOcteveMinCoef = Math.Pow(1.995262314968879, -0.5);
            m_dbThirdOcteveMaxCoef = Math.Pow(1.995262314968879, 1.0 / 6);
            m_dbThirdOcteveMinCoef = Math.Pow(1.995262314968879, -1.0 / 6);
            m_dbSixthOcteveMaxCoef = Math.Pow(1.995262314968879, 1.0 / 12);
            m_dbSixthOcteveMinCoef = Math.Pow(1.995262314968879, -1.0 / 12);
            m_dbTwelfthOcteveMaxCoef = Math.Pow(1.995262314968879, 1.0 / 24);
            m_dbTwelfthOcteveMinCoef = Math.Pow(1.995262314968879, -1.0 / 24);
            m_dbTwentyFourthOcteveMaxCoef = Math.Pow(1.995262314968879, 1.0 / 48);
            m_dbTwentyFourthOcteveMinCoef = Math.Pow(1.995262314968879, -1.0 / 48);
        }

        /**
        *描述:获取数据点数
        *参数:seq-数据点数
        */
        public static int GetAnalysisCount(float seq)
        {
            int nCount, nData;

            nData = (int)seq;
            // The value is truncated to an integer before matching, so 1280.7 matches 1280 and
            // returns 1024. Each listed pair maps to one point count. Any other value returns 64
            // when seq is at most 64 and 32768 otherwise, so, for example, 300 returns 32768.
            switch (nData)
            {
                case 50:
                case 64:
                    nCount = 64;
                    break;

                case 100:
                case 128:
                    nCount = 128;
                    break;

                case 200:
                case 256:
                    nCount = 256;
                    break;

                case 500:
                case 512:
                    nCount = 512;
                    break;

                case 1000:
                case 1280:
                    nCount = 1024;
                    break;

                case 2000:
                case 2560:
                    nCount = 2048;
                    break;

                case 5000:
                case 5120:
                    nCount = 4096;
                    break;

                case 10000:
                case 12800:
                    nCount = 8192;
                    break;

                case 20000:
                case 25600:
                    nCount = 16384;
                    break;

                case 50000:
                case 51200:
                    nCount = 32768;
                    break;

                default:
                    if (seq <= 64)
                    {
                        nCount = 64;
                    }
                    else
                    {
                        nCount = 32768;
                    }
                    break;
            }
            return nCount;
        }
    }
}
