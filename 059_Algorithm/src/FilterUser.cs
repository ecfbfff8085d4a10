/*
 * Designs digital filters from band edges, attenuation limits and a sampling rate, then runs
 * samples through the designed coefficients. Parameters go into public fields through Init,
 * setFilterParameter or setWindowType. DesignFilter checks them with JudgeIsValidData, builds a
 * design object through GetNewFilter, runs its design and frequency response, and GetMaxMin then
 * derives plot ranges. FilterData streams samples one by one through FilterIIRData or
 * FilterFIRData, whose delay-line state in m_pFilterTemp is rebuilt whenever m_bFirstInput is set.
 * PingJunFilter and its helpers are a separate static moving-average path that reads no instance
 * fields.
 */
using System;

namespace Algorithm
{
    public class FilterUser
    {
        /// <summary>
        /// Values are compared numerically elsewhere: 3 and above means the two band types, which
        /// use both the lower and the upper band edges.
        /// </summary>
        public enum FILTER_TYPE
        {
            LOW_PASS = 1,
            HIGH_PASS = 2,
            BAND_PASS = 3,
            BAND_STOP = 4
        };
        /// <summary>
        /// Values below 3 are the three IIR designs, and the validation, design and filtering code
        /// tests that range by integer comparison.
        /// </summary>
        public enum DESIGN_METHOD
        {
            BUTWCF_FILTER = 0,//双线性变换
            CHEBSHI_FILTER = 1,//契比雪夫1
            CHEBSHII_FILTER = 2,//契比雪夫2
            WINDOW_FILTER = 3, // 窗函数法
            REMEZ_FILTER = 4,//等波纹最佳一致逼近
            AVERAGE_FILTER = 5 // 平滑滤波
        };

        public const double abs_error = 0.0000000001;
        public const double MIN = (1e-28);
        public const int NumeratorSize = 200;//滤波系数维数

        /// <summary>
        /// Created by GetNewFilter on each DesignFilter call and cast to the concrete design class
        /// that matches m_nDesignMethod.
        /// </summary>
        public ClassicFilter m_pUseFilter;//滤波器对象
        /// <summary>
        /// While true, the next filtered sample reallocates and zeroes m_pFilterTemp, so a new
        /// stream or a new design starts from silence.
        /// </summary>
        private bool m_bFirstInput;//滤波器标记
        /// <summary>
        /// Delay-line state shared by the IIR and FIR paths: m_nKsection entries for IIR, and the
        /// odd-rounded m_nNum or the coefficient count for FIR.
        /// </summary>
        public double[] m_pFilterTemp;//参数一
        public FilterUser.FILTER_TYPE m_nFilterType;//滤波器原型
        public int m_nFilterOrder;//滤波器阶数
        public FilterUser.DESIGN_METHOD m_nDesignMethod;//设计方法
        public WIN_TYPE m_nWindowType;//窗类型
        public double m_dbFs;//采样频率
        public double m_dbApass;//通带压缩度
        public double m_dbAstop1;//阻带衰减度
        public double m_dbPass1;//低频带通带截止频率
        public double m_dbPass2;//高通频带截止频率
        public double m_dbFstop1;//低频带阻带截止频率
        public double m_dbFstop2;//高频带阻带截止频率
        /// <summary>
        /// Reset to 0 by DesignFilter and replaced by the IIR design result; FilterIIRData uses it
        /// as the number of delay states.
        /// </summary>
        public int m_nKsection;//二阶IIR数字滤波器级联的级数。
        /// <summary>
        /// FIR length for the window and average designs; setFilterParameter copies the order into
        /// it.
        /// </summary>
        public int m_nNum;//参数二
        public double m_dbWxt;//参数三
        public double m_dbMinX;//绘波形图X轴坐标下限
        public double m_dbMaxX;//绘波形图X轴坐标上限
        public double m_dbMinY;//绘波形图Y轴坐标下限
        public double m_dbMaxY;//绘波形图Y轴坐标上限

        public double m_dbPhaseMaxY;
        public double m_dbPhaseMinY;

        /// <summary>
        /// Set true at the start of each DesignFilter call and false when validation fails or
        /// GetMaxMin finds no amplitude data; InitDes only computes plot ranges when it is true.
        /// </summary>
        public bool m_bStability;//滤波器稳定性
        /// <summary>
        /// Holds the numeric code of the last validation failure, from 31052 to 31063, for the
        /// caller to look up.
        /// </summary>
        public int m_StrError;//字符串序号

        // 求相频响应的相位谱
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void getUnwrapedPhase()
        {
            // Walks adjacent phase samples in place: a drop larger than π/2 shifts every later
            // sample up by π, and a rise larger than π/2 shifts them down by π. Each shift changes
            // all later values, so the next comparison already sees the corrected curve. With no
            // phase array the method does nothing.
            if (m_pUseFilter.m_pPhase != null)
            {
                int nLength = m_pUseFilter.m_pPhase.Length;

                int i = 0, j = 0;
                double dbTemp = 0;

                for (i = 0; i < nLength - 1; i++)
                {
                    dbTemp = m_pUseFilter.m_pPhase[i] - m_pUseFilter.m_pPhase[i + 1];

                    if (dbTemp > 3.141592653589793 / 2)
                    {
                        for (j = i + 1; j < nLength; j++)
                        {
                            m_pUseFilter.m_pPhase[j] += 3.1415926535897932;
                        }
                    }

                    if (dbTemp < -3.141592653589793 / 2)
                    {
                        for (j = i + 1; j < nLength; j++)
                        {
                            m_pUseFilter.m_pPhase[j] -= 3.1415926535897932;
                        }
                    }
                }
            }
            else
            {
                return;
            }
        }

        //波形绘制坐标比例
        // 求波形图XY坐标上下限
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetMaxMin()
        {
            // Resets all four bounds to 0 before scanning, so the Y minimum never ends above 0 and
            // the X maximum never ends below 0. m_dbMaxY keeps its reset value of 0.
            int i = 0, nMin = 0, nMax = 0;

            m_dbMaxY = 0.00000f;
            m_dbMinY = 0.00000f;
            m_dbMaxX = 0.00000f;
            m_dbMinX = 0.00000f;

            if (m_pUseFilter == null || m_pUseFilter.m_pAmple == null)
            {
                m_bStability = false;
                return;
            }

            // Scans m_nfreqPoints entries, so m_pAmple and m_pFreq must hold at least that many
            // values.
            for (i = 0; i < m_pUseFilter.m_nfreqPoints; i++)
            {
                if (m_dbMinY > m_pUseFilter.m_pAmple[i])
                    m_dbMinY = m_pUseFilter.m_pAmple[i];

                if (m_dbMaxX < m_pUseFilter.m_pFreq[i])
                    m_dbMaxX = m_pUseFilter.m_pFreq[i];
            }

            //以50为单位整数(深脑海中将曲线剪成一节一节，每节为50)
            nMin = (int)m_dbMinY / 50;
            // Pushes the minimum down to a multiple of 50. For example, -73.2 truncates to -73,
            // -73/50 is -1 and the remainder is -23, so the bound becomes -100. An exact -100
            // stays -100.
            if ((int)m_dbMinY % 50 != 0)
                m_dbMinY = 50 * (nMin - 1);
            else
                m_dbMinY = 50 * nMin;

            //以50为单位整数(深脑海中将曲线剪成一节一节，每节为50)
            nMax = (int)m_dbMaxX / 50;
            // Pushes the maximum up to a multiple of 50. For example, 256 gives 256/50 = 5 with
            // remainder 6, so the bound becomes 300.
            if ((int)m_dbMaxX % 50 != 0)
                m_dbMaxX = 50 * (nMax + 1);
            else
                m_dbMaxX = 50 * nMax;
        }

        // 设置滤波器默认参数
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Init()
        {
            // Defaults describe a first-order Butterworth low-pass with fs = 512 and pass edge
            // 100, which passes validation because the stop edge of 140 is within 512/2.56 = 200.
            m_nFilterType = FilterUser.FILTER_TYPE.LOW_PASS;
            m_dbFs = 512;
            m_StrError = 0;
            m_dbPass1 = 100;
            m_nDesignMethod = FilterUser.DESIGN_METHOD.BUTWCF_FILTER;
            m_nFilterOrder = 1;

            m_nWindowType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            m_dbFstop1 = 140;
            m_dbApass = 0.3;
            m_dbAstop1 = 40;
            m_dbPass2 = 160;
            m_dbFstop2 = 200;
            m_dbWxt = 10;
            m_nNum = 51;

            // Placeholder only: DesignFilter resets this to 0 and then takes the value returned by
            // the IIR design.
            m_nKsection = 24;
            m_bFirstInput = true;
        }

        // 设置窗类型
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setWindowType(int wintype)
        {
            // The integer is cast without a range check; GetNewFilter later maps the enum to the
            // window codes used by the window design.
            m_nWindowType = (WIN_TYPE)wintype;
        }

        // 滤波器滤波参数设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setFilterParameter(int filterType, int designMethod,
                    double f1, double f2, double f3, double f4, double fs, int order,
                    double aPass = 0.3, double aStop = 80.0, double wxt = 30.0)
        {
            // f1..f4 map to pass1, stop1, pass2, stop2. For the window method, f2 is the second
            // band edge, because DesignFilter passes m_dbFstop1 to SetFreq2.
            m_nFilterType = (FilterUser.FILTER_TYPE)filterType;
            m_nDesignMethod = (FilterUser.DESIGN_METHOD)designMethod;
            m_dbFstop2 = f4;
            m_dbFs = fs;
            m_dbApass = aPass;
            m_dbAstop1 = aStop;
            m_dbWxt = wxt;
            m_nFilterOrder = order;
            // The same order serves as the IIR order and the FIR tap count.
            m_nNum = order;
            m_dbPass1 = f1;
            m_dbFstop1 = f2;
            m_dbPass2 = f3;
            // Forces the next filtered sample to rebuild the delay state sized for the new
            // parameters.
            m_bFirstInput = true;
        }

        // 进行滤波器初始化
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitDes(FilterUser DesFilterUser)
        {
            // Copies this instance's whole parameter set into the target, then designs the target
            // there. Plot ranges are computed only when the design kept m_bStability true.
            DesFilterUser.setFilterParameter((int)m_nFilterType, (int)m_nDesignMethod, m_dbPass1,
            m_dbFstop1, m_dbPass2, m_dbFstop2, m_dbFs, m_nFilterOrder, m_dbApass, m_dbAstop1, m_dbWxt);
            DesFilterUser.setWindowType((int)m_nWindowType);
            DesFilterUser.DesignFilter();
            if (DesFilterUser.m_bStability)
                DesFilterUser.GetMaxMin();
        }

        // 设置滤波器第一输入状态
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setFirstInputState(bool flag)
        {
            m_bFirstInput = flag;
        }

        // 滤波器滤波
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void FilterData(double[] dbb, double[] dba, float[] fltInData, int nDataOffset, ref float[] dbOutData, int size)
        {
            int i = 0;
            // REMEZ has no case here, so it falls to the default FIR path along with the window
            // and average designs. Output element i takes input element i + nDataOffset, so
            // fltInData needs size + nDataOffset values.
            switch (m_nDesignMethod)
            {
                case FilterUser.DESIGN_METHOD.BUTWCF_FILTER:
                case FilterUser.DESIGN_METHOD.CHEBSHI_FILTER:
                case FilterUser.DESIGN_METHOD.CHEBSHII_FILTER:
                    {
                        for (i = 0; i < size; ++i)
                        {
                            FilterIIRData(dbb, dba, fltInData[i + nDataOffset], ref dbOutData[i]);
                        }
                        break;
                    }
                case FilterUser.DESIGN_METHOD.WINDOW_FILTER:
                case FilterUser.DESIGN_METHOD.AVERAGE_FILTER:
                default:
                    {
                        for (i = 0; i < size; i++)
                        {
                            FilterFIRData(dbb, fltInData[i + nDataOffset], ref dbOutData[i]);
                        }
                        break;
                    }
            }
        }

        // IIR滤波器中每一节的滤波运算
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void FilterIIRData(double[] dbb, double[] dba, float fltInData, ref float dbOutData)
        {
            int i;
            double dbt;

            // Without coefficients the sample passes through unchanged and the delay state is not
            // touched.
            if (dbb == null || dba == null)
            {
                dbOutData = fltInData;
                return;
            }

            if (m_bFirstInput)
            {
                m_pFilterTemp = null;
                m_pFilterTemp = new double[m_nKsection];
                Array.Clear(m_pFilterTemp, 0, m_nKsection);
                m_bFirstInput = false;
            }

            if (m_pFilterTemp == null)
                return;

            // Transposed direct form II: the output is b0·x plus the first state. Each state is
            // then updated from the next one. For two states: y = b0x + s0, s0 = b1x + s1 − a1y,
            // s1 = b2x − a2y. dba[0] is never read, so the denominator is taken as normalized to a
            // leading 1.
            dbt = dbb[0] * fltInData + m_pFilterTemp[0];

            dbOutData = (float)dbt;

            for (i = 1; i < m_nKsection; ++i)
                m_pFilterTemp[i - 1] = dbb[i] * fltInData + m_pFilterTemp[i] - dba[i] * dbt;

            // The last state has no later state to add, which is why both arrays need m_nKsection
            // + 1 entries.
            m_pFilterTemp[m_nKsection - 1] = dbb[m_nKsection] * fltInData - dba[m_nKsection] * dbt;
        }

        // FIR滤波器滤波
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void FilterFIRData(double[] dbb, float fltInData, ref float dbOutData)
        {
            int i, j;

            j = m_nNum;

            // For non-average designs the state length comes from m_nNum, rounded up to odd: 50
            // becomes 51. The average design sizes it from the coefficient array instead.
            if (m_nDesignMethod != DESIGN_METHOD.AVERAGE_FILTER)
            {
                if (m_bFirstInput)
                {
                    if (j % 2 == 0)
                        j++;

                    m_pFilterTemp = new double[j];
                    Array.Clear(m_pFilterTemp, 0, j);
                    m_bFirstInput = false;
                }
            }
            else
            {
                if (m_bFirstInput)
                {
                    j = dbb.Length;
                    m_pFilterTemp = new double[j];
                    Array.Clear(m_pFilterTemp, 0, j);
                    m_bFirstInput = false;
                }
            }

            // After the first sample the length stays fixed until m_bFirstInput is set again, so
            // dbb must keep at least this many entries.
            j = m_pFilterTemp.Length;

            dbOutData = 0.0f;

            // Shifts the delay line so that index 0 holds the newest sample and the oldest is
            // dropped.
            for (i = j - 1; i > 0; --i)
                m_pFilterTemp[i] = m_pFilterTemp[i - 1];

            m_pFilterTemp[0] = fltInData;

            // The newest sample is multiplied by the last coefficient, so the coefficients are
            // applied in reverse. For a symmetric coefficient array this gives the same sum as
            // ordinary convolution.
            for (i = 0; i < j; i++)
                dbOutData += (float)(m_pFilterTemp[i] * dbb[j - i - 1]);
        }

        // 滤波器设计
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DesignFilter()
        {
            int i = 0;
            // Set before validation so that only a failed check or a failed GetMaxMin clears it.
            m_bStability = true;

            if (!JudgeIsValidData())
                return;

            // Always builds a fresh design object, so state from an earlier design is not carried
            // over. REMEZ and unknown methods leave the previous object in place.
            GetNewFilter(m_nDesignMethod);
            m_nKsection = 0;

            switch (m_nDesignMethod)
            {
                case FilterUser.DESIGN_METHOD.BUTWCF_FILTER:
                case FilterUser.DESIGN_METHOD.CHEBSHI_FILTER:
                case FilterUser.DESIGN_METHOD.CHEBSHII_FILTER:
                    ((SutraIIRFilter)m_pUseFilter).SetFilterAttr(m_dbFs, (int)m_nFilterType);
                    ((SutraIIRFilter)m_pUseFilter).SetFreq12(m_dbPass1, m_dbFstop1);
                    ((SutraIIRFilter)m_pUseFilter).SetFreq34(m_dbPass2, m_dbFstop2);
                    ((SutraIIRFilter)m_pUseFilter).SetPassFlat(m_dbApass);
                    ((SutraIIRFilter)m_pUseFilter).SetStopAtten(m_dbAstop1);
                    // The IIR design returns the state count that FilterIIRData will use.
                    m_nKsection = ((SutraIIRFilter)m_pUseFilter).Design();
                    break;
                case FilterUser.DESIGN_METHOD.WINDOW_FILTER:
                    ((WindowsFilter)m_pUseFilter).SetFilterAttr(m_dbFs, (int)m_nFilterType);
                    ((WindowsFilter)m_pUseFilter).SetFreq1(m_dbPass1);
                    ((WindowsFilter)m_pUseFilter).SetFreq2(m_dbFstop1);
                    // The window design receives only pass1 and stop1 as its two edges; pass2 and
                    // stop2 are not passed on.
                    m_pUseFilter.Design(m_nNum);
                    break;
                case FilterUser.DESIGN_METHOD.AVERAGE_FILTER:
                    m_pUseFilter.Design(m_nNum);
                    break;
                case FilterUser.DESIGN_METHOD.REMEZ_FILTER:
                    // REMEZ returns before the frequency response is computed, so m_bStability
                    // stays true although nothing new was designed.
                    return;
                default: return;
            }

            // Runs only after a successful design and fills the amplitude, phase and frequency
            // arrays that GetMaxMin and getUnwrapedPhase read.
            m_pUseFilter.CalAmpFreqresponse(ref i);
        }

        // 判断数据有效性
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected bool JudgeIsValidData()
        {
            double dbTemp = 0.0;
            FilterUser.FILTER_TYPE filterType;

            //平滑滤波只判断采样频率和截止频率
            if (m_nDesignMethod == FilterUser.DESIGN_METHOD.AVERAGE_FILTER)
            {
                // The average design needs only fs > 0 and 0 < pass1 <= fs/2.56. With fs = 512 the
                // limit is 200.
                if (m_dbFs <= 0 || m_dbPass1 <= 0)
                {
                    m_bStability = false;
                    m_StrError = 31052;
                    return false;
                }

                if (m_dbPass1 > m_dbFs / 2.56)
                {
                    m_bStability = false;
                    m_StrError = 31053;
                    return false;
                }
                return true;
            }

            //判断衰减余度取值是否在20到160内
            if ((int)m_nDesignMethod < 3)
            {
                // The stop attenuation range of 20 to 160 is checked only for the IIR methods, and
                // it comes before the positivity checks, so it can report 31054 first.
                if (m_dbAstop1 < 20 || m_dbAstop1 > 160)
                {
                    m_bStability = false;
                    m_StrError = 31054;
                    return false;
                }
            }

            if (m_dbFs <= 0)
            {
                m_bStability = false;
                m_StrError = 31052;
                return false;
            }

            if (m_dbPass1 <= 0)
            {
                m_bStability = false;
                m_StrError = 31052;
                return false;
            }

            if (m_dbFstop1 <= 0 || m_dbPass2 <= 0)
            {
                m_bStability = false;
                m_StrError = 31052;
                return false;
            }

            if (m_dbFstop2 <= 0)
            {
                m_bStability = false;
                m_StrError = 31052;
                return false;
            }

            if (m_dbApass <= 0 || m_dbAstop1 <= 0)
            {
                m_bStability = false;
                m_StrError = 31052;
                return false;
            }

            if ((int)m_nDesignMethod < 3 || m_nDesignMethod == FilterUser.DESIGN_METHOD.REMEZ_FILTER)
            {
                filterType = m_nFilterType;

                switch (filterType)
                {
                    case FilterUser.FILTER_TYPE.LOW_PASS:
                        {
                            // Low-pass and high-pass apply the same check: the stop edge must lie
                            // above the pass edge. They differ only in the error code.
                            if (m_dbFstop1 <= m_dbPass1)
                            {
                                m_bStability = false;
                                m_StrError = 31055;
                                return false;
                            }
                            break;
                        }
                    case FilterUser.FILTER_TYPE.HIGH_PASS:
                        {
                            if (m_dbFstop1 <= m_dbPass1)
                            {
                                m_bStability = false;
                                m_StrError = 31056;
                                return false;
                            }
                            break;
                        }
                    case FilterUser.FILTER_TYPE.BAND_PASS:
                        {
                            // The three checks together require pass1 < stop1 < pass2 < stop2. For
                            // example, 100, 140, 160, 200 passes.
                            if (m_dbFstop1 <= m_dbPass1)
                            {
                                m_bStability = false;
                                m_StrError = 31057;
                                return false;
                            }

                            if (m_dbFstop2 <= m_dbPass2)
                            {
                                m_bStability = false;
                                m_StrError = 31058;
                                return false;
                            }

                            if (m_dbPass2 <= m_dbFstop1)
                            {
                                m_bStability = false;
                                m_StrError = 31059;
                                return false;
                            }
                            break;
                        }
                    case FilterUser.FILTER_TYPE.BAND_STOP:
                        {
                            if (m_dbFstop1 <= m_dbPass1)
                            {
                                m_bStability = false;
                                m_StrError = 31060;
                                return false;
                            }

                            if (m_dbFstop2 <= m_dbPass2)
                            {
                                m_bStability = false;
                                m_StrError = 31061;
                                return false;
                            }

                            if (m_dbPass2 <= m_dbFstop1)
                            {
                                m_bStability = false;
                                m_StrError = 31062;
                                return false;
                            }
                            break;
                        }
                    default: break;
                }
            }

            // The window and REMEZ band types use only the first two edges and need stop1 above
            // pass1. Average never reaches this point.
            if ((int)m_nDesignMethod >= 3 && (int)m_nFilterType >= 3)
            {
                if (m_dbFstop1 <= m_dbPass1)
                {
                    m_bStability = false;
                    m_StrError = 31063;
                    return false;
                }
            }

            //截止频率不能超过采样频率的1/2.56
            if ((int)m_nFilterType >= 3)
            {
                // The upper edge limited by fs/2.56 is stop2 for IIR band filters, stop1 for other
                // band filters, stop1 for IIR low/high-pass, and pass1 otherwise. This matches the
                // edges each design actually uses.
                if ((int)m_nDesignMethod < 3)
                    dbTemp = m_dbFstop2;
                else
                    dbTemp = m_dbFstop1;
            }
            else
            {
                if ((int)m_nDesignMethod < 3)
                    dbTemp = m_dbFstop1;
                else
                    dbTemp = m_dbPass1;
            }

            if (dbTemp > m_dbFs / 2.56)
            {
                m_bStability = false;
                m_StrError = 31053;
                return false;
            }

            return true;
        }

        // 获得滤波对象
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetNewFilter(FilterUser.DESIGN_METHOD nMethod)
        {
            switch (nMethod)
            {
                case FilterUser.DESIGN_METHOD.BUTWCF_FILTER:
                    {
                        m_pUseFilter = new ButwcfFilter();
                        break;
                    }
                case FilterUser.DESIGN_METHOD.CHEBSHI_FILTER:
                    {
                        m_pUseFilter = new ChebyiFilter();
                        break;
                    }

                case FilterUser.DESIGN_METHOD.CHEBSHII_FILTER:
                    {
                        m_pUseFilter = new ChebyiiFilter();
                        break;
                    }
                case FilterUser.DESIGN_METHOD.WINDOW_FILTER:
                    {
                        m_pUseFilter = new WindowsFilter();
                        // Maps the window enum to the integer codes the window design expects.
                        // FLATTOP and unknown values skip setWinType, so the object's own default
                        // applies.
                        switch (m_nWindowType)
                        {
                            case WIN_TYPE.WIN_TYPE_RECTANGLE:
                                ((WindowsFilter)m_pUseFilter).setWinType(0);
                                break;
                            case WIN_TYPE.WIN_TYPE_HANNING:
                                ((WindowsFilter)m_pUseFilter).setWinType(1);
                                break;
                            case WIN_TYPE.WIN_TYPE_HAMMING:
                                ((WindowsFilter)m_pUseFilter).setWinType(2);
                                break;
                            case WIN_TYPE.WIN_TYPE_TRIANGLE:
                                ((WindowsFilter)m_pUseFilter).setWinType(4);
                                break;
                            case WIN_TYPE.WIN_TYPE_BLACKMAN:
                                ((WindowsFilter)m_pUseFilter).setWinType(5);
                                break;
                            case WIN_TYPE.WIN_TYPE_FLATTOP:
                            default: break;
                        }
                        break;
                    }
                case FilterUser.DESIGN_METHOD.REMEZ_FILTER:
                    return;
                case FilterUser.DESIGN_METHOD.AVERAGE_FILTER:
                    {
                        m_pUseFilter = new AverageFilter();
                        break;
                    }
                default: return;
            }
            // The back reference is set before init() runs on the new object.
            m_pUseFilter.m_FilterUser = this;
            m_pUseFilter.init();
        }

        // 平均滤波
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void PingJunFilter(float[] InputData, float SampleFrequency, float cutoffFrequency, float[] OutputData)
        {
            // Static moving-average smoother. Writes nDataCount values into OutputData, which
            // therefore needs at least InputData.Length elements.
            int i;
            float normalFrequency;
            int nDataCount;
            int averagePoints;

            float[] FilterCoefB = null;

            nDataCount = InputData.Length;

            normalFrequency = cutoffFrequency * 2 / SampleFrequency;
            // The tap count is inversely proportional to the normalized cutoff 2·fc/fs, truncated
            // and then clamped to 10..500. For fs = 1000 and fc = 50, 0.1 gives 8, raised to 10.
            // For fc = 1, 0.002 gives 444.
            averagePoints = (int)(0.889892578125 / normalFrequency);

            if (averagePoints < 10)
                averagePoints = 10;

            if (averagePoints > 500)
                averagePoints = 500;

            FilterCoefB = new float[averagePoints];

            for (i = 0; i < averagePoints; i++)
                FilterCoefB[i] = 1.0f / averagePoints;

            // Longer inputs get the zero-phase forward-backward pass. The 3N threshold also
            // guarantees the 3(N−1) reflection padding fits inside the data.
            if (nDataCount > 3 * averagePoints)
            {
                InputToFilter(InputData, nDataCount, FilterCoefB, averagePoints, OutputData);
                return;
            }

            // When there are no more samples than taps, the output is all zeros.
            if (nDataCount <= averagePoints)
            {
                for (i = 0; i < nDataCount; i++)
                    OutputData[i] = 0;
                return;
            }

            // Medium-length data gets a single causal pass in place on the copy, which delays and
            // ramps up the start instead of cancelling phase.
            for (i = 0; i < nDataCount; i++)
                OutputData[i] = InputData[i];

            Fir_Filter(OutputData, nDataCount, FilterCoefB, averagePoints);
        }

        // 输入参数卷积成滤波信号
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected static void InputToFilter(float[] input, int nDataCount, float[] FilterCoefB, int averagepoints, float[] output)
        {
            int i = 0;
            int ii = 0;
            int xlengthB = 0;
            float[] floatC;
            float[] floatTemp;

            xlengthB = 3 * (averagepoints - 1);
            // Pads each end with L = 3(N−1) samples. For N = 10 and 100 samples, L = 27 and the
            // work buffer holds 154 values.
            ii = 2 * xlengthB + nDataCount;

            floatTemp = new float[ii];
            floatC = new float[ii];

            // 首端反射延拓
            for (i = 0; i < xlengthB; i++)
                floatTemp[i] = 2 * input[0] - input[xlengthB - i];

            for (i = xlengthB; i < xlengthB + nDataCount; i++)
                floatTemp[i] = input[i - xlengthB];

            // 尾端反射延拓
            for (i = xlengthB + nDataCount; i < ii; i++)
                floatTemp[i] = 2 * input[nDataCount - 1] - input[2 * (nDataCount - 1) + xlengthB - i];

            for (i = 0; i < ii; i++)
                floatC[i] = 0;

            Fir_Filter(floatTemp, ii, FilterCoefB, averagepoints);

            for (i = 0; i < ii; i++)
                floatC[i] = floatTemp[ii - 1 - i];

            Fir_Filter(floatC, ii, FilterCoefB, averagepoints);

            for (i = 0; i < nDataCount; i++)
                output[i] = floatC[ii - xlengthB - 1 - i];
        }

        // FIR滤波
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected static void Fir_Filter(float[] input, int nDataCount, float[] FilterCoefB, int averagepoints)
        {
            // Causal FIR run in place over the first nDataCount elements, with a zero initial
            // state, so the first N−1 outputs still include zeros from before the data.
            // Overwriting input[i] is harmless because each value is copied into the delay memory
            // before it is replaced.
            int i = 0;
            int Temp = 0;
            int j = 0;
            double Result;
            double[] long_term_memory = null;
            Temp = averagepoints;

            long_term_memory = new double[Temp];

            for (j = 0; j < Temp; j++)
            {
                long_term_memory[j] = 0;
            }

            for (i = 0; i < nDataCount; i++)
            {
                // Index 0 holds the current sample and index j the sample from j steps earlier;
                // the shift below makes room for the next sample.
                long_term_memory[0] = input[i];
                Result = 0;

                for (j = 0; j < Temp; j++)
                {
                    Result += FilterCoefB[j] * long_term_memory[j];
                }

                input[i] = (float)Result;

                for (j = Temp - 1; j > 0; j--)
                {
                    long_term_memory[j] = long_term_memory[j - 1];
                }
            }
        }

        // 构造函数
        public FilterUser()
        {
            // Construction applies the same defaults as Init, including setting m_bFirstInput to
            // true.
            Init();
        }
    }
}
