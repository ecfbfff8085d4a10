/*
 * Shared helpers for waveform signals: ordering, locating and sizing reads, converting sample
 * values and times, and building new signals. CreateSignal builds a Signal, attaches a DataBuffer,
 * a CDataCollect and an EventCollect, sizes its buffers and resets it. Note-mark edits go to this
 * signal's attributes and are repeated on AssicateSignal when one is set. Source lookups walk
 * upward through m_ParentAlgo and its source signals. CheckStatMaxReadCount reads its limit
 * through m_Query once and keeps it in g_MaxReadCount for later calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 描述一个波形信息。
    /// </summary>
    public partial class Signal : ISignalInfoQuery
    {
        /// <summary>
        /// 波形排序函数。
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static int SortSignal(Signal first, Signal second)
        {
            // Orders by signal type, then channel group, machine, channel, channel on the machine and
            // cell on the machine. The first field that differs decides, and 0 is returned only
            // when all six are equal.
            if (first.GetSignalType() > second.GetSignalType())
            {
                // A greater field returns 1 at once; a smaller field falls through every nested
                // block to the final -1.
                return 1;
            }

            if (first.GetSignalType() == second.GetSignalType())
            {
                if (first.GetChannelGroupID() > second.GetChannelGroupID())
                {
                    return 1;
                }

                if (first.GetChannelGroupID() == second.GetChannelGroupID())
                {
                    if (first.GetMachineID() > second.GetMachineID())
                    {
                        return 1;
                    }

                    if (first.GetMachineID() == second.GetMachineID())
                    {
                        if (first.GetChannelID() > second.GetChannelID())
                        {
                            return 1;
                        }

                        if (first.GetChannelID() == second.GetChannelID())
                        {
                            if (first.GetMacChnID() > second.GetMacChnID())
                                return 1;

                            if (first.GetMacChnID() == second.GetMacChnID())
                            {
                                if (first.GetMacCellID() > second.GetMacCellID())
                                    return 1;

                                if (first.GetMacCellID() == second.GetMacCellID())
                                    return 0;
                            }
                        }
                    }
                }
            }

            return -1;
        }



        /// <summary>
        /// 根据时间段查找符合条件的数据结构，返回开始读取的信息。
        /// </summary>
        /// <param name="lstDataIndex"></param>
        /// <param name="blockIndex"></param>
        /// <param name="starttime"></param>
        /// <param name="endTime"></param>
        /// <param name="readPos"></param>
        /// <param name="readCount"></param>
        /// <returns></returns>
        public static bool GetDataIndex(List<BLOCK_POS_EX> lstDataIndex, int blockIndex, double starttime, double endTime, out long readPos, out int readCount)
        {
            // Bounds are inclusive at both ends. Entries of other blocks are skipped, but the
            // first entry of the requested block after endTime stops the scan. Entries of one
            // block must therefore be in ascending time. Example: block 2 has entries at times 1,
            // 2, 3, 4 and the window is 2 to 3. readPos becomes the m_RealIndex of the time-2
            // entry and readCount becomes 2.
            bool bFind = false;

            readPos = 0;
            readCount = 0;

            for (int j = 0; j < lstDataIndex.Count; j++)
            {
                if (lstDataIndex[j].m_InstantIndex == blockIndex && lstDataIndex[j].m_Time >= starttime)
                {
                    if (lstDataIndex[j].m_Time > endTime)
                    {
                        break;
                    }

                    // Only the first matching entry sets readPos; each later match only extends
                    // readCount.
                    if (!bFind)
                    {
                        bFind = true;
                        readPos = lstDataIndex[j].m_RealIndex;
                    }

                    readCount++;
                }
            }

            return bFind;
        }



        /// <summary>
        /// 获取复数经过调度运算后的数据。
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="ydata">复数波形。</param>
        /// <returns>返回一个复数波形经过调度和复数相加后的数据。</returns>
        public static float[] ProcessComplexData(Signal signal, float[] ydata)
        {
            // When CalDataType is not 1, the input is returned unchanged, even when it is null.
            if (signal.GetDataBuffer().CalDataType() != 1)
            {
                return ydata;
            }

            if (ydata == null)
            {
                return null;
            }

            // ydata holds interleaved (real, imaginary) pairs, so each output value is the
            // magnitude of one pair. Example: 3, 4 gives 5. With an odd length, the last value is
            // dropped.
            int count = ydata.Length / 2;
            float[] realData = new float[count];
            for (int i = 0; i < count; i++)
            {
                realData[i] = (float) Math.Sqrt(ydata[i * 2] * ydata[i * 2] + ydata[i * 2 + 1] * ydata[i * 2 + 1]);
            }

            return realData;
        }

        /// <summary>
        /// 将double格式时间转换为datatime格式时间
        /// </summary>
        /// <param name="dbValue"></param>
        /// <returns></returns>
        public static DateTime ConvertToValrolorTime(double dbValue)
        {
            try
            {
                // The cast drops any fraction. Multiplying by 10 turns each unit into ten
                // 100-nanosecond DateTime ticks, so the input counts microseconds from the offset
                // the two constants add.
                long timeCount = (long) dbValue;
                //加上参考值，再转化为Windows时间
                long lTime = timeCount*10 + 14259700000000000L + 621355968000000000L;
                // new DateTime(long) has Unspecified kind, which ToLocalTime treats as UTC.
                DateTime dateTime = new DateTime(lTime).ToLocalTime();
                return dateTime;
            }
            catch (Exception)
            {
                // A tick count outside the DateTime range throws, and the current local time is
                // returned instead.
                return DateTime.Now;
            }
        }

        /// <summary>
        /// 创建波形的工厂接口
        /// </summary>
        /// <param name="color"></param>
        /// <param name="unit"></param>
        /// <param name="freq"></param>
        /// <param name="maxCoord"></param>
        /// <param name="minCoord"></param>
        /// <param name="signalType"></param>
        /// <param name="dataType"></param>
        /// <param name="signalName"></param>
        /// <param name="analysisBlockSize">非实时显示，数据缓冲区的大小</param>
        /// <param name="blockSize"></param>
        /// <param name="length">非实时显示，表示波形的实际长度</param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Signal CreateSignal(int color, string unit, float freq, double maxCoord, double minCoord, int signalType, int dataType, string signalName, int analysisBlockSize, 
            int blockSize=-1, int length=-1, IQuery query=null)
        {
            // The signal is configured before InitSignal, and the collectors are attached after
            // it. The real-time flag is set to true here whatever the other arguments are.
            var signal = new Signal();
            signal.SetColor(color);
            signal.SetUnit(unit);
            signal.SetSampleFreq(freq,1);
            signal.SetMaxMinCoordValue(maxCoord,minCoord);
            signal.SetSignalType(signalType);
            signal.SetDataBuffer(new DataBuffer(dataType));
            signal.ChangeSignalName(signalName);
            signal.SetAnalysisBlockSize(analysisBlockSize);
            signal.GetAttri().m_IsRealTime = true;
            signal.InitSignal();

            var eventcollect = new EventCollect();
            CDataCollect dataCollect = new CDataCollect();
            signal.SetCollect(dataCollect, eventcollect);

            if (query != null)
            {
                signal.SetQuery(query);
            }

            // With the default length of -1, no buffer is sized and no total data count is set.
            // For dataType 1, blockSize is passed on as given, which includes its -1 default.
            if (length > -1)
            {
                dataCollect.SetTotalDataCount(freq, length);
                if (dataType == 1)
                {
                    signal.SetBlockBufferSize(blockSize, signalType == 26 ? 1 : 0);
                }
                else if (dataType == 0)
                {
                    signal.SetSerialBufferSize(length);
                }
            }

            // Reset runs last so that it sees the collectors, the query and the buffer sizes set
            // above.
            signal.Reset();

            return signal;
        }

        /// <summary>
        /// 获取应力应变系数。
        /// </summary>
        /// <param name="nStrainShowType"></param>
        /// <param name="unit"></param>
        /// <param name="elasticity"></param>
        /// <param name="diameter">孔径参数，默认为1</param>
        /// <returns></returns>
        public static double GetStrainStressCoief(int nStrainShowType, string unit, double elasticity, float diameter = 1)
        {
            double coeif;

            // Example for case 2: elasticity 2000 and diameter 2 give 2000 / 1000 × 3.1415926 × 1
            // × 1 ≈ 6.283, and a kN unit divides this by 1000. Cases 1 and 2 call string methods
            // on unit, so a null unit throws there.
            switch (nStrainShowType)
            {
                    //无
                case 0:
                    coeif = 1;
                    break;
                    //压力公斤
                case 1:
                {
                    // The order of the checks matters. "MPa" and "kPa" are matched before the
                    // exact "Pa" test, because both contain "Pa". A unit that matches none of the
                    // checks is scaled like MPa.
                    if (unit.Contains("MPa"))
                    {
                        coeif = elasticity/1000.0;
                    }
                    else if (unit.Contains("kPa"))
                    {
                        coeif = elasticity;
                    }
                    else if (unit == "Pa")
                    {
                        coeif = elasticity*1000;
                    }
                    else if (unit.Contains("GPa"))
                    {
                        coeif = elasticity/1000000;
                    }
                    else
                    {
                        coeif = elasticity/1000.0;
                    }
                    break;
                }
                    //张力公斤
                case 2:
                {
                    coeif = elasticity/1000.0;

                    // The factor is the hole's cross-section area, π × (diameter / 2)². The float
                    // literal makes this product single precision.
                    coeif *= 3.1415926f*(diameter/2f)*(diameter/2f);

                    if (unit.Contains("kN"))
                    {
                        coeif /= 1000;
                    }

                    break;
                }
                default:
                    coeif = 1.0;
                    break;

                }

            return coeif;
        }

        #region ISignal Members
        /// <summary>
        /// 创建一个相关的InsideOut波形的ID
        /// </summary>
        /// <returns></returns>
        public int CreateInsideOutGroupID()
        {
            // Example: channel group 3 and channel 7 give 3 × 1000 + 7 + 500 = 3507.
            return GetChannelGroupID()*1000 + GetChannelID() + 500;
        }

        /// <summary>
        /// 获得注释列表对象。
        /// </summary>
        /// <returns></returns>
        public List<NoteMark> GetNoteMark()
        {
            return m_SignalAttri.GetNoteMark();
        }

        /// <summary>
        /// 插入一个注释标记。
        /// （关联波形插入标记）
        /// </summary>
        /// <param name="index"></param>
        /// <param name="noteMark"></param>
        public void InsertNoteMark(int index, NoteMark noteMark)
        {
            // The same index is used on the associated signal, so both note lists must stay
            // aligned. Otherwise the mark lands at a different place, or the index is out of range
            // there.
            m_SignalAttri.InsertNoteMark(index, noteMark);

            if (AssicateSignal != null)
            {
                AssicateSignal.m_SignalAttri.InsertNoteMark(index, noteMark);
            }
        }

        /// <summary>
        /// 删除一个指定索引的注释。
        /// （关联波形删除标记）
        /// </summary>
        /// <param name="index"></param>
        public void RemoveNoteMark(int index)
        {
            m_SignalAttri.RemoveNoteMark(index);
            if (AssicateSignal != null)
            {
                AssicateSignal.m_SignalAttri.RemoveNoteMark(index);
            }
        }

        /// <summary>
        /// 删除所有的注释标记。
        /// （关联波形删除标记）
        /// </summary>
        public void ClearNoteMark()
        {
            m_SignalAttri.ClearNoteMark();
            if (AssicateSignal != null)
            {
                AssicateSignal.m_SignalAttri.ClearNoteMark();
            }
        }

        /// <summary>
        /// 删除波形集合中，标记类型为位置标记的元素。
        /// </summary>
        public void DelAllPosNote()
        {
            // The overload takes an attribute object, so one routine serves both this signal and
            // its associated signal.
            DelAllPosNote(m_SignalAttri);
            if (AssicateSignal != null)
            {
                DelAllPosNote(AssicateSignal.m_SignalAttri);
            }
        }

        /// <summary>
        /// 删除波形集合中，标记类型为标签标记的元素。
        /// </summary>
        public void DelAllLabelNote()
        {
            DelAllLabelNote(m_SignalAttri);
            if (AssicateSignal != null)
            {
                DelAllLabelNote(AssicateSignal.m_SignalAttri);
            }
        }

        /// <summary>
        /// 设置波形的选择区域集合。
        /// </summary>
        /// <param name="lstSelect"></param>
        /// <param name="screenStartPos"></param>
        public virtual void SetSelectArea(List<DATAPOS> lstSelect, long screenStartPos)
        {

        }

        /// <summary>
        /// 获取波形的选择区域集合。
        /// </summary>
        /// <param name="screenStartPos"></param>
        /// <returns></returns>
        public virtual List<DATAPOS> GetSelectArea(out long screenStartPos)
        {
            // This base version reports no selection at offset 0, and SetSelectArea above stores
            // nothing. Derived signals override both.
            screenStartPos = 0;
            return new List<DATAPOS>();
        }


        /// <summary>
        /// 获取X轴数据有效数字个数
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static int GetXDigitalCount(Signal signal)
        {
            // These three angle-based signal types always use 12 digits. Every other type derives
            // its digit count from the sample frequency.
            if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S || signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S ||
                signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG)
            {
                return 12;
            }

            return CalDigitalCount(signal.GetSampleFreq());
        }

        /// <summary>
        /// 计算Freq以对应坐标轴单位刻度有效位数
        /// </summary>
        /// <param name="sampleFreq"></param>
        /// <returns></returns>
        protected static int CalDigitalCount(float sampleFreq)
        {
            // The sample period is multiplied by 10 until it reaches 1, and each step adds a
            // digit, up to a cap of 10. Example: 10 Hz gives a period of 0.1. That becomes 1.0
            // after one step, so the count is 2. A frequency of 0 gives an infinite period and a
            // count of 1.
            int digitalCount = 1;
            double freq = 1.0/sampleFreq;
            for (; digitalCount < 10; digitalCount++)
            {
                if (freq < 1)
                {
                    freq *= 10;
                }
                else
                {
                    break;
                }
            }

            return digitalCount;
        }

        /// <summary>
        /// Fills nCount + 1 edges for the cells from iStart of a matrix stored nRowLength cells a
        /// row: the lower edge of each cell's column (or row when bByRow), then the upper edge of
        /// the last cell.
        /// </summary>
        protected static void GetCellEdges(float fltMin, float fltMax, int nBins, int nRowLength, int iStart, int nCount, bool bByRow, float[] pData)
        {
            // Empty bin or row settings, or an equal min and max, leave pData untouched. Swapping
            // a reversed range keeps dltRes positive.
            if (nBins <= 0 || nRowLength <= 0 || Math.Abs(fltMin - fltMax) < 1e-10)
            {
                return;
            }
            if (fltMax < fltMin)
            {
                float fltTemp = fltMin;
                fltMin = fltMax;
                fltMax = fltTemp;
            }
            double dltRes = (fltMax - fltMin) / nBins;
            for (int i = 0; i <= nCount; i++)
            {
                // Example: min 0, max 10, 5 bins (width 2), 4 cells a row, iStart 5, nCount 2, by
                // column. This fills 2 (cell 5, column 1) and 4 (cell 6, column 2), then the upper
                // edge 6 (column 2 plus 1). pData needs room for nCount + 1 values. When nCount is
                // 0, only the lower edge of iStart is written.
                bool bUpper = (i == nCount && nCount > 0);
                int k = bUpper ? iStart + i - 1 : iStart + i;
                int bin = bByRow ? k / nRowLength : k % nRowLength;
                if (bUpper)
                {
                    bin++;
                }
                pData[i] = (float)(fltMin + bin * dltRes);
            }
        }

        /// <summary>
        /// 根据信号类型，获取所有源信号。
        /// </summary>
        /// <param name="signalTypes"></param>
        /// <param name="lstSignals"></param>
        public void GetAllSourceSignals(List<int> signalTypes, ref List<Signal> lstSignals)
        {
            //如果自己是源波形，并且列表中没有

            if (signalTypes.Exists(f=>f == GetSignalType()))
            {
                // The check compares references, so each signal is added once even when several
                // derivation paths reach it.
                if (!lstSignals.Exists(F=>F == this))
                {
                    lstSignals.Add(this);
                }
            }

            // The recursion goes into every source of the algorithm that produced this signal, so
            // matching signals at any depth are collected. A signal without a parent algorithm
            // ends the walk.
            if (m_ParentAlgo != null)
            {
                for (int i = 0; i < m_ParentAlgo.SourceSignals.Count; i++)
                {
                    m_ParentAlgo.SourceSignals[i].GetAllSourceSignals(signalTypes, ref lstSignals);
                }
            }
        }

        #endregion

        /// <summary>
        /// 获取父算法指针。
        /// </summary>
        /// <returns></returns>
        protected Analysis GetParentAnalysis()
        {
            // This returns null when the signal has no parent algorithm. Otherwise the algorithm
            // decides the result.
            return m_ParentAlgo == null ? null : m_ParentAlgo.GetParentAnalysis();
        }

        /// <summary>
        /// 在波形列表中查找对应的源波形序号，用于设置导出文件名。
        /// </summary>
        /// <param name="sourceSignal"></param>
        /// <param name="sourceserials"></param>
        /// <param name="allSignals"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static bool FindSourceSerialNumber(Signal sourceSignal, List<string> sourceserials, List<Signal> allSignals, out string serialNumber)
        {
            bool bFind = false;
            serialNumber = null;
            // allSignals and sourceserials are parallel lists: the serial at the matched index is
            // returned. Matching is by reference, and only the first match counts.
            for (int l = 0; l < allSignals.Count; l++)
            {
                if (allSignals[l] == sourceSignal)
                {
                    serialNumber = sourceserials[l];
                    bFind = true;
                    break;
                }
            }

            return bFind;
        }

        /// <summary>
        /// 寻找信号。
        /// </summary>
        /// <param name="signalType"></param>
        /// <param name="serialNumber"></param>
        /// <param name="iFind"></param>
        /// <param name="sourceTimeAnalysis"></param>
        /// <param name="desTimeAnalysis"></param>
        /// <returns></returns>
        public static Signal FindSignal(int signalType, string serialNumber, ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            Signal sourceSignal = null;

            // Time-analysis types are resolved in two steps: first the source signal in the source
            // analysis, then the signal based on it in the destination analysis. Other types are
            // looked up directly through iFind.
            var bHasCompBaseSignalType = sourceTimeAnalysis.IsTimeAnalysisSignal(signalType);
            if (!bHasCompBaseSignalType)
            {
                sourceSignal = iFind.FindSignal(signalType, serialNumber);
            }
            else
            {
                sourceSignal = sourceTimeAnalysis.FindSourceSignal(signalType, serialNumber);
                sourceSignal = desTimeAnalysis.FindSignalBaseSourceSignal(sourceSignal);
            }

            return sourceSignal;
        }

        /// <summary>
        /// 检查读取的数据数目是否大于限制数目。
        /// </summary>
        /// <param name="nCount"></param>
        /// <returns></returns>
        public int CheckStatMaxReadCount(long nCount)
        {
            // With no query, the count is only cast to int, with no limit and no tip.
            if (m_Query == null)
            {
                return (int)nCount;
            }

            // Any previous tip is cleared first, so a message shows only when this call caps the
            // count.
            m_Query.ShowTip("");

            int maxCount = 1048576;
            // The setting is read only while g_MaxReadCount is 0. If it is missing or not a
            // number, the 1048576 default is used and the setting is read again on the next call.
            // Once it is stored, later calls use the smaller of the default and the stored value.
            if (g_MaxReadCount == 0)
            {
                string stMaxCount = (string)m_Query.GetDataValue("StatMaxReadCount");
                if (!string.IsNullOrEmpty(stMaxCount))
                {
                    int value;
                    if (int.TryParse(stMaxCount, out value))
                    {
                        maxCount = value;
                        g_MaxReadCount = maxCount;
                    }
                }
            }
            else
            {
                if (maxCount > g_MaxReadCount)
                {
                    maxCount = g_MaxReadCount;
                }
            }

            // A count over the limit shows a tip with the signal name and the requested count,
            // then is reduced to the limit. The result therefore always fits in an int.
            if (nCount > maxCount)
            {
                string str = string.Format(AppStrings.ERR_STATCOUNTTOOLONG, GetName(), nCount);
                m_Query.ShowTip(str);
                nCount = maxCount;
            }
            return (int)nCount;
        }

    }
}
