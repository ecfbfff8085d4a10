/*
 * Builds the rows of a serial-data table from a signal. RefreshTableData picks a source. In
 * real-time mode with stored data, or offline when same-test data is wanted, it asks the signal
 * for its existing data sections and compares them with the sections recorded on the last refresh,
 * so an unchanged refresh is skipped. In other cases it reads the last rowCount points from the
 * signal buffer. FillAreaData and FillData walk the sections, capping the total at rowCount rows,
 * and ResetXYData receives the result. The base class flag m_IsForce skips the comparison once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 串行的显示数据模型基类
    /// </summary>
    class SerialModel:ListData
    {
        /// <summary>
        /// 是否需要保存数据,设置这个属性的目的是为了节约开销，通常情况下,离线情况下执行一次即可
        /// </summary>
        private bool m_IsStoreData;

        /// <summary>
        /// 是否获得能和当前列表相同的曲线数据，由列表控件来设置
        /// </summary>
        private bool m_IsSameTestData;

        /// <summary>
        /// 是否是通过Out-> 输出c文件得到的
        /// </summary>
        private bool m_IsValrolorCfileSignal;

        /// <summary>
        /// 上一次读取的数据段位置
        /// </summary>
        private List<DATAPOS> m_lstOldPos = new List<DATAPOS>();

        /// <summary>
        /// Hands the shared arguments to ListData, then stores each mode flag through its setter
        /// and marks the model type as serial data.
        /// </summary>
        public SerialModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo,
            bool isRelative, bool isSFM, int rowCount, bool isStoreData, bool isValrolorCFileSignal)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
            m_ModelType = ModelType.SerialData;
            SetIsRelative(isRelative);
            SetIsSFM(isSFM);
            SetRowCount(rowCount);
            SetIsStoreData(isStoreData);
            SetIsValrolorCFileSignal(isValrolorCFileSignal);
        }

        /// <summary>
        /// 刷新当前表格相关数据
        /// </summary>
        public override void RefreshTableData()
        {
            double[] xdoubleData = null;
            double[] ydoubleData = null;
            int rowCount;
            // instantIndex stays 0 unless the offline same-test branch sets it, so real-time and
            // buffer reads use instance 0.
            int instantIndex = 0;
            bool isRealTime;
            float fSampleFreq;
            long serialfilePointcount;
            long readStart;
            int readCount;
            bool bNeedReadFileData;
            bool bHasDataPos = false;
            List<long> lstXData = null;
            List<DATAPOS> lstNewDataPos = null;
            int dataCount;

            // 这儿要区分实时的和离线的工作方式
            isRealTime = m_Signal.IsRealTime();
            fSampleFreq = m_Signal.GetSampleFreq();

            // Real-time without stored data leaves bHasDataPos false, which sends the refresh to
            // the buffer-tail read below. With stored data, sections are requested from position
            // 0, using the buffer end position as the count.
            if (isRealTime)
            {
                if (m_IsStoreData)
                {
                    bHasDataPos = true;
                    // 获取缓冲中已经存在的数据段
                    lstNewDataPos = GetDataPos(m_Signal, instantIndex, 0L, m_Signal.GetSerialBufferEndPos());
                }
            }
            else if (m_IsSameTestData)
            {
                bHasDataPos = true;
                // 设置为串行的通道
                instantIndex = m_PreviewInfo.InstantIndex;

                double startTime = m_PreviewInfo.YellowLinePos;
                double endtime = m_PreviewInfo.EndTime;

                // Example: fSampleFreq 1000, yellow line at 2.5 s and end at 3.0 s give
                // readPosStart 2500 and readNumber ceil(500) + 1 = 501, so both end points are
                // included.
                long readPosStart = (long)(startTime * fSampleFreq);
                long readNumber = (long)Math.Ceiling(fSampleFreq * (endtime - startTime)) + 1;
                //读取readNumber段数据//
                lstNewDataPos = GetDataPos(m_Signal, instantIndex, readPosStart, readNumber);
            }

            // The force flag is cleared here, so it applies to one refresh only. Without section
            // data there is nothing to compare, so the data is always read.
            if (m_IsForce)
            {
                // 强制刷新
                m_IsForce = false;
                bNeedReadFileData = true;
            }
            else if (bHasDataPos)
            {
                bNeedReadFileData = IsNeedReadDataFromFile(lstNewDataPos);
            }
            else
            {
                bNeedReadFileData = true;
            }

            // Matching sections mean the table already shows this data, so it is left untouched.
            if (!bNeedReadFileData)
            {
                return;
            }
            // The sections are recorded before reading. A null list, as on the buffer path, keeps
            // the previous record.
            FillNewPos(lstNewDataPos);

            rowCount = m_RowCount;
            if (bHasDataPos)
            {
                // isRealTime is passed as isNewDataBefore. Real-time data is therefore read from
                // the last section backwards with the newest rows first, and offline data is read
                // oldest first.
                FillAreaData(m_Signal, instantIndex, lstNewDataPos, rowCount, isRealTime, ref xdoubleData, ref ydoubleData);

                // For offline C-file signals, X is replaced by consecutive sample indices, one per
                // row. Example: preview start 2.0 s at 1000 Hz gives 2000, 2001, 2002 and so on.
                if (!isRealTime && m_IsValrolorCfileSignal)
                {
                    long startPos = (long)(m_PreviewInfo.StartTime * fSampleFreq);
                    lstXData = new List<long>();
                    for (int i = 0; xdoubleData != null && i < xdoubleData.Length; i++)
                    {
                        lstXData.Add(startPos + i);
                    }
                }
            }
            else
            {
                // 从缓冲中读取最后rowCount(行数)个点
                serialfilePointcount = m_Signal.GetSerialBufferEndPos();
                // Example: end position 50 with rowCount 100 gives readCount 50 from 0. End
                // position 500 gives readCount 100 from 400. Zero or less reads nothing, leaving
                // xdoubleData null.
                if (serialfilePointcount > 0)
                {
                    if (serialfilePointcount > rowCount)
                    {
                        readCount = rowCount;
                    }
                    else
                    {
                        readCount = (int)serialfilePointcount;
                    }
                    readStart = serialfilePointcount - readCount;

                    double[] xBufferData;
                    double[] yBufferData;
                    ReadSignalBufferData(instantIndex, readStart, readCount, out xBufferData, out yBufferData);
                    // The base ReadSignalBufferData replaces null arrays with empty ones, so
                    // yBufferData.Length is usable here.
                    GetReverseDirectionData(xBufferData, yBufferData, yBufferData.Length, out xdoubleData, out ydoubleData);
                }
            }

            // With no data, ResetXYData receives null arrays and a count of 0.
            dataCount = 0;
            if (xdoubleData != null)
            {
                dataCount = xdoubleData.Length;
            }
            ResetXYData(xdoubleData, ydoubleData, dataCount, lstXData);
        }
        /// <summary>
        /// 判断是否需要从文件中获取新的数据点, false  不需要   true   需要
        /// </summary>
        /// <param name="lstNewPos"></param>
        /// <returns></returns>
        private bool IsNeedReadDataFromFile(List<DATAPOS> lstNewPos)
        {
            // Returns false only when both lists are non-empty, have the same length, and each
            // pair matches in order on nPerDataCount and nTotalDataPos. A null or empty new list,
            // or the empty record on the first refresh, yields true.
            bool bNeedRead = true;
            // 老的纪录依次比较
            if (lstNewPos != null && lstNewPos.Count > 0 && lstNewPos.Count == m_lstOldPos.Count)
            {                
                // 假设两者相等
                bool isEqual = true;
                // 只要出现一组不一样，就要重新获取
                for (int i = 0; i < lstNewPos.Count; i++)
                {
                    DATAPOS newPos = lstNewPos[i];
                    DATAPOS oldPos = m_lstOldPos[i];
                    if (newPos.nPerDataCount != oldPos.nPerDataCount 
                        || newPos.nTotalDataPos != oldPos.nTotalDataPos)
                    {
                        isEqual = false;
                        break;
                    }
                }
                bNeedRead = !isEqual;                
            }
            return bNeedRead;
        }


        /// <summary>
        /// 保存位置数据记录下来
        /// </summary>
        /// <param name="lstNewPos"></param>
        /// <returns></returns>
        private void FillNewPos(List<DATAPOS> lstNewPos)
        {
            // An empty list still clears the record, but null keeps it.
            if (lstNewPos == null)
            {
                return;          
            }
            // 保存位置信息
            m_lstOldPos.Clear();
            // The entries are copied into the model's own list, so clearing or reusing the
            // caller's list does not change the record.
            foreach (DATAPOS dataPos in lstNewPos)
            {
                m_lstOldPos.Add(dataPos);                
            }            
        }


        /// <summary>
        /// 获取新的存在的数据段落
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="instantIndex"></param>
        /// <param name="startPos"></param>
        /// <param name="readCout"></param>
        /// <returns></returns>
        private List<DATAPOS> GetDataPos(Signal signal, int instantIndex, long startPos, long readCout)
        {
            // The section list comes back through an out parameter. readCout is a point count
            // starting at startPos, not an end position.
            List<DATAPOS> lstPos;
            signal.GetExistDatSection(instantIndex, startPos, readCout, out lstPos);
            return lstPos;
        }
        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="instantIndex"></param>
        /// <param name="lstPos"></param>
        /// <param name="rowCount"></param>
        /// <param name="isNewDataBefore"></param>
        /// <param name="xData"></param>
        /// <param name="yData"></param>
        private void FillAreaData(Signal signal, int instantIndex, List<DATAPOS> lstPos, int rowCount,
            bool isNewDataBefore, ref double[] xData, ref double[] yData)
        {
            // 检查数据，为空直接返回
            if(lstPos == null || lstPos.Count == 0)
            {
                // With no sections, xData and yData keep whatever the caller passed in, which is
                // null from RefreshTableData.
                return;
            }
            List<double> lstY = new List<double>();
            List<double> lstX = new List<double>();

            // When the newest data comes first, sections are walked from last to first so the most
            // recent section fills rows before older ones.
            if(isNewDataBefore == true)
            {// 数据是新数据在前，之后是老数据的情况
                for (int i = lstPos.Count - 1; i >= 0; i-- )
                {
                    FillData(signal, instantIndex, lstPos[i], rowCount, true, ref lstY, ref lstX);
                }
            }
            else
            {
                for (int i = 0; i < lstPos.Count; i++)
                {
                    FillData(signal, instantIndex, lstPos[i], rowCount, false, ref lstY, ref lstX);   
                }
            }
            // The arrays hold at most rowCount points, because FillData stops adding once that
            // many rows exist.
            xData = lstX.ToArray();
            yData = lstY.ToArray();
        }

        /// <summary>
        /// 填充数据段，以rowCount原则控制数据的填充行数
        /// 如果数据是新的数据在头则从后往前，从后往前读数据的时候，读写位置为
        /// nTotalDataPos + nPerDataCount - 需要读取的数据个数
        /// 如果数据是老数据在头，则从前往后，从前往后读数据的时候，读写位置为nTotalDataPos
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="instantIndex"></param>
        /// <param name="dataPos"></param>
        /// <param name="rowCount"></param>
        /// <param name="isNewDataBefore"></param>
        /// <param name="lstY"></param>
        /// <param name="lstX"></param>
        private void FillData(Signal signal, int instantIndex, 
            DATAPOS dataPos, int rowCount, bool isNewDataBefore, 
            ref List<double> lstY, ref List<double> lstX)
        {
            long readFilePos;
            double[] times = null;
            double[] ydatas = null;
            long actualReadCount;   // 实际读到的数据计数
            long waitReadCount;     // 需要读取的数据计数
            long i;

            // Once rowCount rows exist, every remaining section returns here without reading.
            if (lstY.Count >= rowCount)
            {
                // 已经将rowCount数量数据填充完毕
                return;
            }
            // 剩余还有缺少的数据
            waitReadCount = rowCount - lstY.Count;
            // Example: rowCount 100, 70 rows filled, and a section of 50 points at nTotalDataPos
            // 1000 give waitReadCount 30. Newest-first then reads from 1000 + 50 - 30 = 1020, the
            // section's last 30 points. Oldest-first reads from 1000, its first 30 points.
            if (waitReadCount > dataPos.nPerDataCount)
            {
                waitReadCount = dataPos.nPerDataCount;
            }

            if(isNewDataBefore == true)
            {
                // 计算当前的文件位置
                readFilePos = dataPos.nTotalDataPos + dataPos.nPerDataCount - waitReadCount;
            }
            else
            {
                // 计算当前的文件位置
                readFilePos = dataPos.nTotalDataPos;                   
            }             
            actualReadCount = ReadSignalFileData(instantIndex, readFilePos, waitReadCount, 
                out times, out ydatas);
            // A failed read adds nothing, but the caller's loop still tries the following
            // sections.
            if (actualReadCount == 0)
            {
                // 如果已经读取数据失败
                // 直接结束退出
                return;
            }

            // Newest-first adds the read points in reverse, so each section's latest point comes
            // before its earlier ones and the whole list runs from newest to oldest.
            if (isNewDataBefore == true)
            {
                // 新数据在前，从后往前填充
                for (i = actualReadCount - 1; i >= 0; i--)
                {
                    lstY.Add(ydatas[i]);
                    lstX.Add(times[i]);
                }
            }
            else
            {
                for (i = 0; i < actualReadCount; i++)
                {
                    lstY.Add(ydatas[i]);
                    lstX.Add(times[i]);
                }
            }
        }

        /// <summary>
        /// 对其进行保护性处理
        /// </summary>
        protected void ProtectDeal(ref double[] xData, ref double[] yData)
        {
            // Empty arrays let GetDoubleData and later length checks run without null tests.
            if (yData == null)
            {
                yData = new double[0];
            }
            if (xData == null)
            {
                xData = new double[0]; 
            }
        }
        protected void ProtectDeal(ref float[] xData, ref float[] yData)
        {
            if (xData == null)
            {
                xData = new float[0];
            }
            if (yData == null)
            {
                yData = new float[0];
            }
        } 
        /// <summary>
        /// 从文件中填充数据
        /// </summary>
        /// <param name="InstantIndex"></param>
        /// <param name="startPos"></param>
        /// <param name="readCount"></param>
        /// <param name="xDoubleData"></param>
        /// <param name="yDoubleData"></param>
        /// <returns></returns>
        protected virtual long ReadSignalFileData(int InstantIndex, 
            long startPos, long readCount, out double[] xDoubleData, out double[] yDoubleData)
        {
            // ReadSerialDataFromFile takes Y before X. The returned count, not the array length,
            // tells FillData how many points to take.
            float[] xData = null;
            float[] yData = null;
            long Count;
            Count = m_Signal.ReadSerialDataFromFile(InstantIndex, startPos, readCount,
                ref yData, ref xData, true);
            ProtectDeal(ref xData, ref yData);

            xDoubleData = GetDoubleData(xData);
            yDoubleData = GetDoubleData(yData);
            return Count;
        }
        /// <summary>
        /// 从缓冲中填充数据
        /// </summary>
        /// <param name="InstantIndex"></param>
        /// <param name="startPos"></param>
        /// <param name="readCount"></param>
        /// <param name="xDoubleData"></param>
        /// <param name="yDoubleData"></param>
        protected virtual long ReadSignalBufferData(int InstantIndex,
        long startPos, long readCount, out double[] xDoubleData, out double[] yDoubleData)
        {
            float[] xData = null;
            float[] yData = null;
            long count;
            // Same as the file read, but taken from the signal's in-memory buffer.
            // RefreshTableData uses it for the last-rows path.
            count = m_Signal.ReadSerialDataFromBuffer(InstantIndex,
                startPos, readCount, ref yData, ref xData, true);

            ProtectDeal(ref xData, ref yData);

            xDoubleData = GetDoubleData(xData);
            yDoubleData = GetDoubleData(yData);
            return count;
        }
        /// <summary>
        /// 设置是否保存数据
        /// </summary>
        /// <param name="isStoreData"></param>
        public void SetIsStoreData(bool isStoreData)
        {
            // Only consulted in real-time mode, where it decides between section-based reading and
            // the buffer tail.
            m_IsStoreData = isStoreData;
        }

        /// <summary>
        /// 设置是否获得当前列表需要的曲线数据
        /// </summary>
        /// <param name="isGetData"></param>
        public void SetIsSameTestData(bool isGetData)
        {
            // Only consulted offline. When true, the section range comes from the preview's yellow
            // line to its end time.
            m_IsSameTestData = isGetData;
        }

        /// <summary>
        /// 判断是否与指定模型属于同一次试验的数据
        /// </summary>
        /// <param name="baseModel"></param>
        /// <returns></returns>
        public bool IsSameTestData(BaseModel baseModel)
        {
            // Two models count as the same test when their signal info carries equal run serial
            // numbers.
            bool isSame;
            isSame = (m_SignalInfo.RunSerialNumber == baseModel.GetSignalInfo().RunSerialNumber);
            return isSame;
        }

        /// <summary>
        /// 设置是否是moog c file
        /// </summary>
        /// <param name="isValrolorCFileSignal"></param>
        public void SetIsValrolorCFileSignal(bool isValrolorCFileSignal)
        {
            // Only affects offline refreshes that found sections, where it switches X to sample
            // indices.
            m_IsValrolorCfileSignal = isValrolorCFileSignal;
        }
    }
}
