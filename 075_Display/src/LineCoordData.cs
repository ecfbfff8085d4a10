/*
 * Keeps the coordinate arrays of one waveform line: parallel X, Y, Z and time float arrays, plus a
 * double buffer of raw Y values. Points are appended through AddLineData, either as a plain append
 * or, for continuous acquisition, by growing Y against the fill count m_nDataCount. AddLineData_XY
 * instead keeps a sliding window of at most nTotalDataCount points, and DelCount drops points from
 * the front. Length gives the usable point count, and GetXLength caps it at the X array so that
 * the min/max, nearest-point, leading-run and invalid-value searches stay inside X. ResetData and
 * Reset return every array to empty, not null.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 波形初始化时线的坐标点数据
    /// </summary>
    public class LineCoordData
    {
        /// <summary>
        /// 点与点之间距离
        /// </summary>
        public double m_dbDelta;
        /// <summary>
        /// X坐标数据
        /// </summary>
        public float[] m_aXLineCoordData;
        /// <summary>
        /// Y坐标数据
        /// </summary>
        public float[] m_aYLineCoordData;
        /// <summary>
        /// 截取位置
        /// </summary>
        public int[] m_CutPointIndex;
        /// <summary>
        /// 保存数据点信息
        /// </summary>
        public List<DATAPOS> m_DrawDataInfo;
        /// <summary>
        /// 原始Y数据
        /// </summary>
        public double[] m_aValrolorYLineCoordData;
        /// <summary>
        /// z值
        /// </summary>
        public float[] m_aZLineCoordData;
        /// <summary>
        /// 保存的时间数据(非连续采集波形使用)
        /// </summary>
        public float[] m_aTimeData;
        /// <summary>
        /// 初始化数据时数据集中的第一个值
        /// </summary>
        public double m_dbXFirstData;
        /// <summary>
        /// 坐标跳跃数据
        /// </summary>
        public JUMPDATA[] m_aLineCoordJumpData; 
        /// <summary>
        /// 数据偏移量
        /// </summary>
        public double m_dbDataOffset;
        /// <summary>
        /// 采样点偏移
        /// </summary>
        public long m_nOffsetCount;
        /// <summary>
        /// 无数据点信息
        /// </summary>
        public List<DATAPOS> m_lstNoDataInfo;
        /// <summary>
        /// 采样事件列表
        /// </summary>
        public List<SampleEvent> m_lstEventInfo;
        /// <summary>
        /// 超级叠加波形点信息
        /// </summary>
        public List<SUPERADD_SAMPLEPOS> m_lstSuperAddInfo;
        /// <summary>
        /// 扫描位置
        /// </summary>
        public Position m_Position;
        /// <summary>
        /// 数据点个数
        /// </summary>
        public int m_nDataCount;
        /// <summary>
        /// 数据点个数使用
        /// </summary>
        public bool m_bDataCount;
        /// <summary>
        /// octave总值
        /// </summary>
        public float m_OctTotalValue;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LineCoordData()
        {
            // ResetData runs first so every array starts empty rather than null; GetXLength and
            // GetXData read m_aXLineCoordData.Length without a null check.
            ResetData();
            // Default step used by ProcessOffset and, doubled, as the match tolerance in
            // GetNearXDataPos.
            m_dbDelta = 0.001;  
            m_CutPointIndex = new int[0];
            m_DrawDataInfo = new List<DATAPOS>();
            m_Position = null;
        }

        /// <summary>
        /// 处理偏移值
        /// </summary>
        /// <param name="dbValue"></param>
        /// <returns></returns>
        public double ProcessOffset(double dbValue)
        {
            // Snaps the value to a whole multiple of m_dbDelta by truncating toward zero. With a
            // step of 0.001, 0.0257 gives 25 steps and returns 0.025, and -0.0257 gives -25 steps
            // and returns -0.025, not -0.026.
            long nCount = (long)(dbValue / m_dbDelta);
            return nCount * m_dbDelta;
        }

        /// <summary>
        /// Usable point count. When m_bDataCount is set it returns m_nDataCount as is, even if the
        /// arrays are shorter or longer. Otherwise it returns the shorter of the X and Y arrays: X
        /// of 10 and Y of 8 gives 8, and X null with Y of 8 gives 0, because Length stays 0 and 8
        /// is not smaller.
        /// </summary>
        public int Length
        {
            get
            {
                if (m_bDataCount)
                {
                    return m_nDataCount;
                }
                else
                {
                    int Length = 0;

                    if (m_aXLineCoordData != null)
                    {
                        Length = m_aXLineCoordData.Length;
                    }

                    if (m_aYLineCoordData != null)
                    {
                        if (Length > m_aYLineCoordData.Length)
                        {
                            Length = m_aYLineCoordData.Length;
                        }
                    }
                    else
                    {
                        // A null Y array makes the count zero even when X holds points.
                        Length = 0;
                    }

                    return Length;
                }
            }
        }

        /// <summary>
        /// 重取数据
        /// </summary>
        public void ResetData()
        {
            // Each array is replaced by a new empty one rather than cleared in place, so code
            // still holding the old arrays keeps their old contents. Jump data, the lists,
            // m_bDataCount and m_dbDelta are left as they are.
            m_aXLineCoordData = new float[0];
            m_aYLineCoordData = new float[0];
            m_nDataCount = 0;
            m_aZLineCoordData = new float[0];
            m_aTimeData = new float[0];
            m_aValrolorYLineCoordData = new double[0];
        }
        /// <summary>
        /// 重置数据
        /// </summary>
        public void Reset()
        {
            // The nulls are overwritten at once by ResetData, so the end state is the same as
            // after ResetData: empty arrays, not null ones.
            m_aXLineCoordData = null;
            m_aYLineCoordData = null;
            m_aZLineCoordData = null;
            m_aTimeData = null;
            m_aValrolorYLineCoordData = new double[0];
            ResetData();
        }

        /// <summary>
        /// 计算X方向最值
        /// </summary>
        /// <param name="dbMax">out 最大值</param>
        /// <param name="dbMin">out 最小值</param>
        /// <returns>执行结果</returns>
        public bool GetXDataMaxMin(out double dbMax, out double dbMin)
        {
            // Both outputs are zero whenever false is returned.
            dbMax = 0;
            dbMin = 0;
            if (m_aXLineCoordData == null || m_aXLineCoordData.Length <= 0)
            {
                return false;
            }

            // Only the first GetXLength points are scanned. The seed is element 0, so if that
            // count is 0 while the array is not empty, both outputs equal element 0 and the result
            // is still true.
            int nCount = GetXLength();
            dbMin = m_aXLineCoordData[0];
            dbMax = m_aXLineCoordData[0];
            for (int i = 0; i < nCount; i++)
            {
                if (m_aXLineCoordData[i] < dbMin)
                {
                    dbMin = m_aXLineCoordData[i];
                }

                if (m_aXLineCoordData[i] > dbMax)
                {
                    dbMax = m_aXLineCoordData[i];
                }
            }

            return true;
        }

        /// <summary>
        /// 获取Octave错误数据个数
        /// </summary>
        /// <returns></returns>
        public int GetOctaveInvalidDataCount()
        {
            // Counts only within the usable X points, so array tail beyond GetXLength is ignored.
            int nCount = GetXLength();
            return GetOctaveInvalidDataCount(nCount, m_aXLineCoordData);
        }

        /// <summary>
        /// 获取Octave错误数据个数
        /// </summary>
        /// <param name="nCount">所有有效的数据个数</param>
        /// <param name="data">数据的地址</param>
        /// <returns></returns>
        public static int GetOctaveInvalidDataCount(int nCount, float[] data)
        {
            // A value is counted once if it exactly equals any of three fixed marker values; exact
            // float equality means a nearby value is not counted. The data array must hold at
            // least nCount elements.
            int nCountInvalid = 0;
            for (int i = 0; i < nCount; i++)
            {
                if (data[i] == -10000f)
                {
                    nCountInvalid++;
                    continue;
                }
                if (data[i] == -20000f)
                {
                    nCountInvalid++;
                    continue;
                }
                if (data[i] == -30000f)
                {
                    nCountInvalid++;
                    continue;
                }
            }

            return nCountInvalid;
        }

        /// <summary>
        /// 获取距离某位置最近的点下标
        /// </summary>
        /// <param name="dbpos">位置</param>
        /// <param name="pos">下标</param>
        /// <returns>执行结果</returns>
        public bool GetNearXDataPos(double dbpos, out long pos)
        {
            // A point matches when it lies within two steps of dbpos. With the default step of
            // 0.001, any X within 0.002 matches, and the first match in array order wins, not the
            // closest.
            double dbMinCompare = m_dbDelta * 2;
            bool seekflag = false;

            int nLen = GetXLength();
            pos = 0;
            for (int i = 0; i < nLen; i++)
            {
                if (Math.Abs(m_aXLineCoordData[i] - dbpos) < dbMinCompare)
                {
                    seekflag = true;
                    pos = i;
                    break;
                }
            }

            // With no match and dbpos past the last counted X, pos is set to the last element of
            // the whole X array, but the result is still false. In every other no-match case pos
            // stays 0.
            if (!seekflag && nLen > 0 && dbpos > m_aXLineCoordData[nLen - 1])
            {
                pos = m_aXLineCoordData.Length - 1;
            }

            return seekflag;
        }

        /// <summary>
        /// 用速度换空间计算接近值
        /// </summary>
        /// <param name="dbValueX"></param>
        /// <returns></returns>
        public long GetLogNearPos(double dbValueX)
        {
            // Linear scan for the X closest to dbValueX; it returns 0 for a null or empty X array.
            if (m_aXLineCoordData == null || m_aXLineCoordData.Length <= 0)
            {
                return 0;
            }
            int nLen = GetXLength();
            double dbTemp = m_aXLineCoordData[0];
            long pos = 0;
            // Seeded from element 0, so the result is 0 when no closer point follows. Ties keep
            // the earlier index because the comparison is strict: X {1, 2, 3} with 2.5 has
            // distances 1.5, 0.5 and 0.5, and returns 1.
            double dbLow = Math.Abs(dbValueX - dbTemp);
            for (int i = 1; i < nLen; i++)
            {
                dbTemp = m_aXLineCoordData[i];
                if (Math.Abs(dbValueX - dbTemp) < dbLow)
                {
                    dbLow = Math.Abs(dbValueX - dbTemp);
                    pos = i;
                }
            }
            return pos;
        }

        /// <summary>
        /// 获取与给定值最接近的位置
        /// </summary>
        /// <param name="dbValueX"></param>
        /// <returns></returns>
        public long GetStatNearPos(double dbValueX)
        {
            if (m_aXLineCoordData == null || m_aXLineCoordData.Length <= 0)
            {
                return 0;
            }
            int nLen = GetXLength();
            // Same nearest-point search as GetLogNearPos, but seeded with double.MaxValue so that
            // element 0 is tested inside the loop. Ties also keep the earlier index.
            double dbLow = double.MaxValue;

            long pos = 0;
            for (int i = 0; i < nLen; i++)
            {
                if (Math.Abs(m_aXLineCoordData[i] - dbValueX) < dbLow)
                {
                    pos = i;
                    dbLow = Math.Abs(m_aXLineCoordData[i] - dbValueX);
                }
            }

            return pos;
        }

        /// <summary>
        /// 获取数据中大于0且小于给定值的最小数据
        /// </summary>
        /// <param name="fltCheck">初始比较值</param>
        /// <returns></returns>
        public double GetMorethanZeroValue(double fltCheck)
        {
            // fltCheck is both the upper bound and the fallback: it comes back unchanged when no
            // counted X lies strictly between 0 and it. X {-1, 0, 0.5, 2} with 1 returns 0.5, and
            // the same X with 0.3 returns 0.3.
            int nLen = GetXLength();
            for (int i = 0; i < nLen; i++)
            {
                if (m_aXLineCoordData[i] > 0)
                {
                    if (m_aXLineCoordData[i] < fltCheck)
                    {
                        fltCheck = m_aXLineCoordData[i];
                    }
                }
            }

            return fltCheck;
        }

        /// <summary>
        /// 获取X的位置数据
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public float GetXData(long nIndex)
        {
            // Clamps the index to the whole X array rather than to Length: a negative index gives
            // the first element, one past the end gives the last, and an empty array gives 0.
            if (m_aXLineCoordData.Length == 0)
            {
                return 0;
            }
            if (nIndex < 0)
            {
                return m_aXLineCoordData[0];
            }
            if (nIndex >= m_aXLineCoordData.Length)
            {
                return m_aXLineCoordData[m_aXLineCoordData.Length - 1];
            }
            return m_aXLineCoordData[nIndex];
        }
        /// <summary>
        /// 从头查找连续小于指定值的点的个数
        /// </summary>
        /// <param name="fltValue">比较的数据</param>
        /// <returns>点个数</returns>
        public int GetlessthanCount(float fltValue)
        {
            // Counts only the leading run and stops at the first X that is not below fltValue. X
            // {1, 2, 5, 1} with 3 gives 2, even though the last 1 is also below 3.
            int nLen = GetXLength();
            int nCountless = 0;

            for (int i = 0; i < nLen; i++)
            {
                if (m_aXLineCoordData[i] < fltValue)
                {
                    nCountless++;
                }
                else
                {
                    break;
                }
            }

            return nCountless;
        }

        /// <summary>
        /// 获取X的长度
        /// </summary>
        /// <returns></returns>
        public int GetXLength()
        {
            // The smaller of Length and the X array's size. This matters when m_bDataCount is set,
            // because m_nDataCount follows Y, and continuous AddLineData grows Y without touching
            // X. The X array must not be null here.
            if (Length > m_aXLineCoordData.Length)
            {
                return m_aXLineCoordData.Length;
            }
            else
            {
                return Length;
            }
        }

        /// <summary>
        /// 删除前端的数据个数
        /// </summary>
        /// <param name="nDelCount"></param>
        public void DelCount(int nDelCount)
        {
            // Removes the first nDelCount points and keeps the rest in new arrays. With Length 10
            // and nDelCount 3, points 3 to 9 become 0 to 6. Deleting Length or more points empties
            // everything through ResetData.
            int nCount = Length;
            if (nCount <= nDelCount)
            {
                ResetData();
                return;
            }

            int nRealCount = nCount - nDelCount;

            float[] aXData = new float[nRealCount];
            float[] aYData = new float[nRealCount];
            float[] aZData = new float[nRealCount];
            float[] aTimeData = new float[nRealCount];

            // X and Y must each hold at least Length points, because each copy reads nDelCount +
            // nRealCount elements.
            System.Array.Copy(m_aXLineCoordData, nDelCount, aXData, 0, nRealCount);
            System.Array.Copy(m_aYLineCoordData, nDelCount, aYData, 0, nRealCount);

            // Z and time are copied only when long enough. Otherwise they become zero-filled
            // arrays of the new size, so they keep the same length as X and Y but lose their
            // values.
            if (m_aZLineCoordData.Length >= nDelCount + nRealCount)
            {
                System.Array.Copy(m_aZLineCoordData, nDelCount, aZData, 0, nRealCount);
            }

            /// 时间数据
            if (m_aTimeData.Length >= nDelCount + nRealCount)
            {
                System.Array.Copy(m_aTimeData, nDelCount, aTimeData, 0, nRealCount);
            }

            // All four arrays are replaced by the new ones; m_nDataCount and the raw Y buffer are
            // left unchanged.
            m_aXLineCoordData = aXData;
            m_aYLineCoordData = aYData;
            m_aZLineCoordData = aZData;
            m_aTimeData = aTimeData;
        }

        /// <summary>
        /// xy数据加入数组
        /// 作用：往时间波形尾部加入数据
        /// </summary>
        /// <param name="nTotalDataCount"> 总的像素点数</param>
        /// <param name="nAddSize"> 往XY里边补充的点数(新增数据的个数) </param>
        /// <param name="xdata">X数据</param>
        /// <param name="ydata">Y数据</param>
        /// <param name="zdata">Z数据</param>
        /// <param name="aTimeData">新加入数据的时间值</param>
        public void AddLineData_XY(int nTotalDataCount, int nAddSize,
            float[] xdata, float[] ydata, float[] zdata, float[] aTimeData = null)
        {
            /// 原有数据无效时直接替换
            if (m_aYLineCoordData == null || m_aYLineCoordData.Length == 0
                || m_aXLineCoordData == null || m_aXLineCoordData.Length == 0
                || m_aZLineCoordData == null || m_aZLineCoordData.Length == 0
                || m_aXLineCoordData.Length != m_aYLineCoordData.Length
                || m_aYLineCoordData.Length != m_aZLineCoordData.Length
                || nAddSize >= nTotalDataCount)
            {
                // Replacement stores the caller's arrays by reference, without copying, so later
                // writes by the caller show up here. This branch also covers nAddSize >=
                // nTotalDataCount, so the window is replaced as a whole even when xdata is longer
                // than nTotalDataCount. The old time array stays when aTimeData is null.
                m_aXLineCoordData = xdata;
                m_aYLineCoordData = ydata;
                m_aZLineCoordData = zdata;
                if (aTimeData != null)
                {
                    m_aTimeData = aTimeData;
                }
                return;
            }

            /// 之前的数据数
            int nDataCount = m_aYLineCoordData.Length;
            float[] aXTempData;
            float[] aYTempData;
            float[] aZTempData;
            float[] aTimeTempData;
            int nRearCount;

            /// 重构数据
            /// 1、之前数据超过像素个数
            if (nDataCount > nTotalDataCount)
            {
                // The window is already wider than the target width, so the result is cut to
                // exactly nTotalDataCount points: the newest nRearCount old points are kept. For
                // example, with 1200 old points, a width of 1000 and 100 new ones, old points 300
                // to 1199 fill slots 0 to 899 and the new points fill 900 to 999.
                nRearCount = nTotalDataCount - nAddSize;
                aXTempData = new float[nTotalDataCount];
                aYTempData = new float[nTotalDataCount];
                aZTempData = new float[nTotalDataCount];

                // Buffer.BlockCopy works in bytes, so each point offset and count is multiplied by
                // sizeof(float). xdata, ydata and zdata must each hold at least nAddSize values.
                System.Buffer.BlockCopy(m_aXLineCoordData, (nDataCount - nRearCount) * sizeof(float),
                    aXTempData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(xdata, 0, aXTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                m_aXLineCoordData = aXTempData;

                System.Buffer.BlockCopy(m_aYLineCoordData, (nDataCount - nRearCount) * sizeof(float),
                    aYTempData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(ydata, 0, aYTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                m_aYLineCoordData = aYTempData;

                System.Buffer.BlockCopy(m_aZLineCoordData, (nDataCount - nRearCount) * sizeof(float),
                    aZTempData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(zdata, 0, aZTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                m_aZLineCoordData = aZTempData;

                // Time data is shifted only when new time values are supplied. Otherwise
                // m_aTimeData keeps its old layout while X, Y and Z move. The copy takes its newest
                // nRearCount values, so m_aTimeData must hold at least that many.
                if (aTimeData != null)
                {
                    aTimeTempData = new float[nTotalDataCount];
                    System.Buffer.BlockCopy(m_aTimeData, (m_aTimeData.Length - nRearCount) * sizeof(float),
                        aTimeTempData, 0, nRearCount * sizeof(float));
                    System.Buffer.BlockCopy(aTimeData, 0, aTimeTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                    m_aTimeData = aTimeTempData;
                }
                return;
            }

            /// 2、之前数据正好等于像素个数，原地移位
            if (nDataCount == nTotalDataCount)
            {
                // Shifts in place: old points nAddSize onward move to the front and the new points
                // fill the tail. With 1000 points and 100 new ones, old points 100 to 999 move to
                // 0 to 899 and the new ones fill 900 to 999. The arrays keep their identity, so
                // other holders of them see the change.
                nRearCount = nDataCount - nAddSize;
                System.Buffer.BlockCopy(m_aYLineCoordData, nAddSize * sizeof(float),
                    m_aYLineCoordData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(ydata, 0, m_aYLineCoordData,
                    nRearCount * sizeof(float), nAddSize * sizeof(float));
                System.Buffer.BlockCopy(m_aXLineCoordData, nAddSize * sizeof(float),
                    m_aXLineCoordData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(xdata, 0, m_aXLineCoordData,
                    nRearCount * sizeof(float), nAddSize * sizeof(float));
                System.Buffer.BlockCopy(m_aZLineCoordData, nAddSize * sizeof(float),
                    m_aZLineCoordData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(zdata, 0, m_aZLineCoordData,
                    nRearCount * sizeof(float), nAddSize * sizeof(float));
                if (aTimeData != null)
                {
                    // The in-place time shift needs m_aTimeData to hold at least nDataCount
                    // values.
                    System.Buffer.BlockCopy(m_aTimeData, nAddSize * sizeof(float),
                        m_aTimeData, 0, nRearCount * sizeof(float));
                    System.Buffer.BlockCopy(aTimeData, 0, m_aTimeData,
                        nRearCount * sizeof(float), nAddSize * sizeof(float));
                }
                return;
            }

            /// 3、加入后超过像素个数
            if (nDataCount + nAddSize > nTotalDataCount)
            {
                // Drops just enough of the oldest points to end at exactly nTotalDataCount. With
                // 800 old points, a width of 1000 and 300 new ones, 100 are dropped: old points
                // 100 to 799 fill slots 0 to 699 and the new points fill 700 to 999.
                int nDeleteDataCount = nDataCount + nAddSize - nTotalDataCount;
                nRearCount = nDataCount - nDeleteDataCount;

                aXTempData = new float[nTotalDataCount];
                aYTempData = new float[nTotalDataCount];
                aZTempData = new float[nTotalDataCount];

                System.Buffer.BlockCopy(m_aXLineCoordData, nDeleteDataCount * sizeof(float),
                    aXTempData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(xdata, 0, aXTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                m_aXLineCoordData = aXTempData;

                System.Buffer.BlockCopy(m_aYLineCoordData, nDeleteDataCount * sizeof(float),
                    aYTempData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(ydata, 0, aYTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                m_aYLineCoordData = aYTempData;

                System.Buffer.BlockCopy(m_aZLineCoordData, nDeleteDataCount * sizeof(float),
                    aZTempData, 0, nRearCount * sizeof(float));
                System.Buffer.BlockCopy(zdata, 0, aZTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                m_aZLineCoordData = aZTempData;

                if (aTimeData != null)
                {
                    aTimeTempData = new float[nTotalDataCount];
                    // Time is read from the same offset as X, so m_aTimeData needs at least
                    // nDataCount values.
                    System.Buffer.BlockCopy(m_aTimeData, nDeleteDataCount * sizeof(float),
                        aTimeTempData, 0, nRearCount * sizeof(float));
                    System.Buffer.BlockCopy(aTimeData, 0, aTimeTempData, nRearCount * sizeof(float), nAddSize * sizeof(float));
                    m_aTimeData = aTimeTempData;
                }
                return;
            }

            /// 4、加入后未超过像素个数，直接在尾部追加
            aXTempData = new float[nDataCount + nAddSize];
            aYTempData = new float[nDataCount + nAddSize];
            aZTempData = new float[nDataCount + nAddSize];

            System.Buffer.BlockCopy(m_aXLineCoordData, 0, aXTempData, 0, nDataCount * sizeof(float));
            System.Buffer.BlockCopy(xdata, 0, aXTempData, nDataCount * sizeof(float), nAddSize * sizeof(float));
            m_aXLineCoordData = aXTempData;

            /// Y值
            System.Buffer.BlockCopy(m_aYLineCoordData, 0, aYTempData, 0, nDataCount * sizeof(float));
            System.Buffer.BlockCopy(ydata, 0, aYTempData, nDataCount * sizeof(float), nAddSize * sizeof(float));
            m_aYLineCoordData = aYTempData;

            System.Buffer.BlockCopy(m_aZLineCoordData, 0, aZTempData, 0, nDataCount * sizeof(float));
            System.Buffer.BlockCopy(zdata, 0, aZTempData, nDataCount * sizeof(float), nAddSize * sizeof(float));
            m_aZLineCoordData = aZTempData;

            /// 时间值
            if (aTimeData != null)
            {
                // When aTimeData is null, m_aTimeData keeps its old length and falls behind X, Y
                // and Z.
                aTimeTempData = new float[nDataCount + nAddSize];
                System.Buffer.BlockCopy(m_aTimeData, 0, aTimeTempData, 0, nDataCount * sizeof(float));
                System.Buffer.BlockCopy(aTimeData, 0, aTimeTempData, nDataCount * sizeof(float), nAddSize * sizeof(float));
                m_aTimeData = aTimeTempData;
            }
        }

        /// <summary>
        /// 加入数据
        /// </summary>
        /// <param name="aXData">X数据</param>
        /// <param name="aYData">Y数据</param>
        /// <param name="bTimeSerial">是否是连续采集</param>
        /// <param name="aZData">z数组</param>
        /// <param name="aTimeData">用于加入采集时间的阵列</param>
        public void AddLineData(float[] aXData, double[] aYData, bool bTimeSerial = false, float[] aZData = null, float[] aTimeData = null)
        {
            // Continuous acquisition appends raw Y values to the double buffer, using m_nDataCount
            // as the fill mark, so the buffer can be longer than the count. With a buffer of 100,
            // a count of 60 and 30 new values, they are written at 60 to 89 and the count becomes
            // 90. With 50 new values, a new buffer of 110 is built.
            if (bTimeSerial)
            {
                if (m_aValrolorYLineCoordData == null || m_aValrolorYLineCoordData.Length == 0)
                {
                    // The first batch into an empty buffer sets the count to the batch length, and
                    // any earlier m_nDataCount is replaced.
                    m_aValrolorYLineCoordData = new double[aYData.Length];
                    System.Buffer.BlockCopy(aYData, 0, m_aValrolorYLineCoordData, 0, aYData.Length * sizeof(double));
                    m_nDataCount = aYData.Length;
                }
                else
                {
                    int nLen = aYData.Length + m_nDataCount;
                    if (nLen > m_aValrolorYLineCoordData.Length)
                    {
                        double[] aTempData = new double[nLen];
                        System.Buffer.BlockCopy(m_aValrolorYLineCoordData, 0, aTempData, 0, m_nDataCount * sizeof(double));
                        System.Buffer.BlockCopy(aYData, 0, aTempData, m_nDataCount * sizeof(double),
                            aYData.Length * sizeof(double));
                        m_aValrolorYLineCoordData = aTempData;
                    }
                    else
                    {
                        System.Buffer.BlockCopy(aYData, 0, m_aValrolorYLineCoordData, m_nDataCount * sizeof(double),
                            aYData.Length * sizeof(double));
                    }

                    m_nDataCount = nLen;
                }

                // Only makes sure the float Y array is at least m_nDataCount long. A new array is
                // zero-filled, and the double values are not converted into it here.
                if (m_aYLineCoordData == null || m_aYLineCoordData.Length < m_nDataCount)
                {
                    m_aYLineCoordData = new float[m_nDataCount];
                }
            }

            // This overload never stores aXData; it serves only as the length that Z and time
            // batches must match. When bTimeSerial is false, only Z and time change.
            if (aZData != null && aXData != null && aZData.Length == aXData.Length)
            {
                m_aZLineCoordData = CombinArray(aZData, m_aZLineCoordData);
            }

            if (aTimeData != null && aXData != null && aTimeData.Length == aXData.Length)
            {
                m_aTimeData = CombinArray(aTimeData, m_aTimeData);
            }
        }

        /// <summary>
        /// 加入数据
        /// </summary>
        /// <param name="aXData">X数据</param>
        /// <param name="aYData">Y数据</param>
        /// <param name="bTimeSerial">是否是连续采集</param>
        /// <param name="aZData">z数组</param>
        /// <param name="aTimeData">用于加入采集时间的阵列</param>
        public void AddLineData(float[] aXData, float[] aYData, bool bTimeSerial = false, float[] aZData = null, float[] aTimeData = null)
        {
            // Continuous acquisition appends to the float Y array with m_nDataCount as the fill
            // mark, writing in place when the array already has room, and leaves X untouched.
            if (bTimeSerial)
            {
                if (m_aYLineCoordData == null || m_aYLineCoordData.Length == 0)
                {
                    m_aYLineCoordData = new float[aYData.Length];
                    System.Buffer.BlockCopy(aYData, 0, m_aYLineCoordData, 0, aYData.Length * sizeof(float));
                    m_nDataCount = aYData.Length;
                }
                else
                {
                    int nLen = aYData.Length + m_nDataCount;
                    if (nLen > m_aYLineCoordData.Length)
                    {
                        float[] aYTempData = new float[nLen];
                        System.Buffer.BlockCopy(m_aYLineCoordData, 0, aYTempData, 0, m_nDataCount * sizeof(float));
                        System.Buffer.BlockCopy(aYData, 0, aYTempData, m_nDataCount * sizeof(float),
                            aYData.Length * sizeof(float));
                        m_aYLineCoordData = aYTempData;
                    }
                    else
                    {
                        System.Buffer.BlockCopy(aYData, 0, m_aYLineCoordData, m_nDataCount * sizeof(float),
                            aYData.Length * sizeof(float));
                    }

                    m_nDataCount = nLen;
                }
            }
            else
            {
                // A length mismatch returns before anything is stored, so the Z and time batches
                // of the same call are dropped too.
                if (aXData.Length != aYData.Length)
                {
                    return;
                }

                // Both branches copy the input, so the caller's arrays are never shared.
                if (m_aYLineCoordData == null || m_aYLineCoordData.Length == 0 || m_aXLineCoordData == null
                    || m_aXLineCoordData.Length == 0)
                {
                    m_aXLineCoordData = new float[aXData.Length];
                    m_aYLineCoordData = new float[aYData.Length];
                    System.Buffer.BlockCopy(aXData, 0, m_aXLineCoordData, 0, aXData.Length * sizeof(float));
                    System.Buffer.BlockCopy(aYData, 0, m_aYLineCoordData, 0, aYData.Length * sizeof(float));
                }
                else
                {
                    // Appends after the full current arrays, not after m_nDataCount.
                    float[] aXTempData = new float[m_aXLineCoordData.Length + aXData.Length];
                    float[] aYTempData = new float[m_aYLineCoordData.Length + aYData.Length];
                    System.Buffer.BlockCopy(m_aXLineCoordData, 0, aXTempData, 0, m_aXLineCoordData.Length * sizeof(float));
                    System.Buffer.BlockCopy(aXData, 0, aXTempData, m_aXLineCoordData.Length * sizeof(float),
                        aXData.Length * sizeof(float));
                    System.Buffer.BlockCopy(m_aYLineCoordData, 0, aYTempData, 0, m_aYLineCoordData.Length * sizeof(float));
                    System.Buffer.BlockCopy(aYData, 0, aYTempData, m_aYLineCoordData.Length * sizeof(float),
                        aYData.Length * sizeof(float));

                    m_aXLineCoordData = aXTempData;
                    m_aYLineCoordData = aYTempData;
                }
            }

            // Z and time are appended on their own by CombinArray, so they stay aligned with X
            // only if they were aligned before the call.
            if (aZData != null && aXData != null && aZData.Length == aXData.Length)
            {
                m_aZLineCoordData = CombinArray(aZData, m_aZLineCoordData);
            }

            if (aTimeData != null && aXData != null && aTimeData.Length == aXData.Length)
            {
                m_aTimeData = CombinArray(aTimeData, m_aTimeData);
            }
        }


        /// <summary>
        /// 加入画线跳跃点数据
        /// </summary>
        /// <param name="AddData"></param>
        public void AddLineJumpData(JUMPDATA[] AddData)
        {
            // The first batch is copied, not shared; later batches are concatenated into a new
            // array. AddData must not be null.
            if (m_aLineCoordJumpData == null || m_aLineCoordJumpData.Length == 0)
            {
                m_aLineCoordJumpData = new JUMPDATA[AddData.Length];            
                Array.Copy(AddData, m_aLineCoordJumpData, AddData.Length);
                return;
            }

            JUMPDATA[] aDataTemp = new JUMPDATA[m_aLineCoordJumpData.Length + AddData.Length];          
            Array.Copy(m_aLineCoordJumpData, aDataTemp, m_aLineCoordJumpData.Length);
            Array.Copy(AddData, 0, aDataTemp, m_aLineCoordJumpData.Length,AddData.Length);
            m_aLineCoordJumpData = aDataTemp;
        }

        /// <summary>
        /// 合并数组
        /// </summary>
        /// <param name="sourceArray">原始数据</param>
        /// <param name="aimArray">目标数组</param>
        /// <returns></returns>
        private float[] CombinArray(float[] sourceArray, float[] aimArray)
        {
            // An empty or null source returns aimArray itself unchanged. Otherwise a new array
            // holds aimArray followed by sourceArray, with 4 as the byte size of a float; 3 old
            // values plus 2 new ones give 5.
            if (sourceArray == null || sourceArray.Length <= 0)
            {
                return aimArray;
            }

            if (aimArray == null || aimArray.Length == 0)
            {
                aimArray = new float[sourceArray.Length];
                System.Buffer.BlockCopy(sourceArray, 0, aimArray, 0, sourceArray.Length * 4);
                return aimArray;
            }

            float[] aTempData = new float[aimArray.Length + sourceArray.Length];
            System.Buffer.BlockCopy(aimArray, 0, aTempData, 0, aimArray.Length * 4);
            System.Buffer.BlockCopy(sourceArray, 0, aTempData, aimArray.Length * 4, sourceArray.Length * 4);
            aimArray = aTempData;

            return aimArray;
        }
    }
}
