/*
 * Writes each selected signal to a file named after that signal, choosing one of three paths from
 * the first signal: time series, stat series of signal type 32, or other stat series. Each path
 * checks the requested count against a limit read from the hardware config. It then walks the
 * signals, reads each one's time range in chunks through PickData, writes the chunks with a
 * MatWriter and tracks the largest value for the optional auto-export log. Results are 0 when done
 * or with no signals, 1 for an unrecognized first signal, 2 when no signal produced data, 3 when a
 * size limit is exceeded and 4 on cancel.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ObdeVio;
using MatOperator.IO.Mat5;
using MatOperator.IO.Types;

namespace ExportDatas
{
    /// <summary>
    /// 专门用于输出MatLab格式的文件保存类
    /// </summary>
    class MatLabSplitSave : MatLabSave
    {
        protected override int SaveData(Int64 dataCount, StrList fns = null)
        {
            return SaveToMatLab(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        private int SaveToMatLab(Int64 dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            // With no signals nothing is written and 0 is returned, the same value as a completed
            // save.
            if (m_Signals.Count == 0)
            {
                return 0;
            }
            else if (m_Signals[0].IsTimeSerial())
            {
                return SaveSerialToMatLab(dataCount, bOutPutSourceData, fns);
            }
            else if (m_Signals[0].IsStatSerial())
            {
                // Type 32 stat signals take the CAN path, which sizes each file from
                // CalCanDataCount instead of from the shared time range.
                if (m_Signals[0].GetSignalType() == 32)
                {
                    return SaveStatCANToMatLab(dataCount, bOutPutSourceData, fns);
                }
                else
                {
                    return SaveStatToMatLab(dataCount, bOutPutSourceData, fns);
                }
            }

            // A first signal that is neither a time series nor a stat series yields 1 without
            // writing any file.
            return 1;
        }

        private int SaveSerialToMatLab(Int64 dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int maxDataCount = 1000000000;
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string matLabDataCount = ini.ReadString("SystemParameter", "MatLabDataCount", maxDataCount.ToString());
            int maxCount = 0;
            if (!string.IsNullOrEmpty(matLabDataCount))
            {
                int.TryParse(matLabDataCount, out maxCount);
            }
            // The configured MatLabDataCount is used only when it parses to a value above 0 and
            // below 1,000,000,000; a missing, unparsable, zero, negative or larger value falls
            // back to 1,000,000,000.
            if (maxCount <= 0 || maxCount >= maxDataCount)
            {
                maxCount = maxDataCount;
            }

            Int64 splitDataCount = 0;
            // When all signals go into one file the limit applies to their sum, so 300,000 samples
            // for each of 4 signals count as 1,200,000.
            if (m_ExportParam.IsSaveInOneFile)
            {
                splitDataCount = dataCount * m_Signals.Count;
            }
            else
            {
                splitDataCount = dataCount;
            }

            if (splitDataCount > maxCount)
            {
                return 3; //当“分割存储数据个数” * 信号个数不应该超过MatLab中的数据限制，保存失败
            }


            int SaveFileType = 0;
            List<bool> noData = new List<bool>();
            // Steps per signal are dataCount divided by 1,048,576 and rounded up, so 2,500,000
            // samples give 3 steps and 4 signals give a totalStep of 12; the progress bar shows
            // startIndex * 100 / totalStep, with startIndex counting chunks across all signals.
            int dataCountInt = (int)(dataCount / 1048576);
            if (dataCount % 1048576 != 0)
            {
                dataCountInt++;
            }
            int totalStep = m_SignalCount * dataCountInt;
            int startIndex = 0;
            foreach (Algorithm.Signal signal in m_Signals)
            {
                #region 输出数据

                // A cancel set while the previous signal was being written stops the loop before
                // the next file is created.
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    break;
                }
                MatLabStatInfo info = new MatLabStatInfo();
                // The first result that is not 0, such as 3 for a signal that is too big, stops
                // the loop and is returned.
                SaveFileType = OutputData(signal, 
                    noData,
                    totalStep,
                    DataCountEachTime,
                    ref startIndex,
                    ref info);

                // This runs before the result check, so a signal whose output returned a nonzero
                // result is still logged.
                if (m_UseSelParam.m_IsAutoExport)
                {
                    AutoExportSignalStatData(signal, info);
                }

                if (SaveFileType != 0)
                {
                    break;
                }

                #endregion
            }
            // On cancel, each signal's file of this export is deleted, including files from signals
            // already written; other files under m_FileName stay.
            if (ProgressBarUtil.m_IsExportCanceled)
            {
                foreach (Algorithm.Signal signal in m_Signals)
                {
                    File.Delete(GetFileNameBySignal(signal));
                }
                return 4; //用户取消导出
            }


            // noData only gets an entry for a signal that was fully written without reading any
            // data, so 2 is returned only when every signal reached that state.
            if (noData.Count == m_SignalCount)
            {
                SaveFileType = 2;
            }

            return SaveFileType;
        }

        private int SaveStatToMatLab(Int64 dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int maxDataCount = 1000000000;
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string matLabDataCount = ini.ReadString("SystemParameter", "MatLabDataCount", maxDataCount.ToString());
            int maxCount = 0;
            if (!string.IsNullOrEmpty(matLabDataCount))
            {
                int.TryParse(matLabDataCount, out maxCount);
            }
            if (maxCount <= 0 || maxCount >= maxDataCount)
            {
                maxCount = maxDataCount;
            }

            Int64 splitDataCount = 0;
            if (m_ExportParam.IsSaveInOneFile)
            {
                splitDataCount = dataCount * m_Signals.Count;
            }
            else
            {
                splitDataCount = dataCount;
            }

            if (splitDataCount > maxCount)
            {
                return 3; //当“分割存储数据个数” * 信号个数不应该超过MatLab中的数据限制，保存失败
            }


            int SaveFileType = 0;
            List<bool> noData = new List<bool>();
            // All stat files share one step count taken from the first signal's rate: the ceiling
            // of rate times time span, plus one, so 100 Hz over 2.5 s gives 251 samples and 1
            // step.
            long oneFileDataCount = (long)(Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
            int dataCountInt = (int)(oneFileDataCount / 1048576);
            if (oneFileDataCount % 1048576 != 0)
            {
                dataCountInt++;
            }
            int totalStep = m_SignalCount * dataCountInt;
            int startIndex = 0;
            foreach (Algorithm.Signal signal in m_Signals)
            {
                #region 输出数据

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    break;
                }
                MatLabStatInfo info = new MatLabStatInfo();
                // splitDataCount goes in as the declared size of every file, while the number of
                // samples read still comes from each signal's own time range.
                SaveFileType = OutputStatData(signal,
                    noData,
                    totalStep,
                    DataCountEachTime,
                    splitDataCount,
                    ref startIndex,
                    ref info);

                if (m_UseSelParam.m_IsAutoExport)
                {
                    AutoExportSignalStatData(signal, info);
                }

                if (SaveFileType != 0)
                {
                    break;
                }

                #endregion
            }
            // Returning 4 replaces whatever result the loop produced, including 3.
            if (ProgressBarUtil.m_IsExportCanceled)
            {
                foreach (Algorithm.Signal signal in m_Signals)
                {
                    File.Delete(GetFileNameBySignal(signal));
                }
                return 4; //用户取消导出
            }


            if (noData.Count == m_SignalCount)
            {
                SaveFileType = 2;
            }

            return SaveFileType;
        }

        private int SaveStatCANToMatLab(Int64 dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int maxDataCount = 1000000000;
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string matLabDataCount = ini.ReadString("SystemParameter", "MatLabDataCount", maxDataCount.ToString());
            int maxCount = 0;
            if (!string.IsNullOrEmpty(matLabDataCount))
            {
                int.TryParse(matLabDataCount, out maxCount);
            }
            if (maxCount <= 0 || maxCount >= maxDataCount)
            {
                maxCount = maxDataCount;
            }

            Int64 splitDataCount = 0;
            if (m_ExportParam.IsSaveInOneFile)
            {
                splitDataCount = dataCount * m_Signals.Count;
            }
            else
            {
                splitDataCount = dataCount;
            }

            if (splitDataCount > maxCount)
            {
                return 3; //当“分割存储数据个数” * 信号个数不应该超过MatLab中的数据限制，保存失败
            }


            int SaveFileType = 0;
            
            List<bool> noData = new List<bool>();
            
            foreach (Algorithm.Signal signal in m_Signals)
            {
                long oneFileDataCount = 0;
                // Each signal's CAN count replaces splitDataCount, so only the limit check above
                // uses the count passed in; the != test has the same effect as a plain assignment.
                CalCanDataCount(signal, out oneFileDataCount, m_InstantIndex);
                if (splitDataCount != oneFileDataCount)
                {
                    splitDataCount = oneFileDataCount;
                }
                // oneFileDataCount is then reused to count progress steps from this signal's own
                // rate.
                oneFileDataCount = (long)(Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
                int dataCountInt = (int)(oneFileDataCount / 1048576);
                if (oneFileDataCount % 1048576 != 0)
                {
                    dataCountInt++;
                }
                // totalStep and startIndex are rebuilt for each signal, so the progress bar
                // restarts with every signal: with 4 signals of 1 step each, each signal shows 1 *
                // 100 / 4 = 25%.
                int totalStep = m_SignalCount * dataCountInt;
                int startIndex = 0;
                #region 输出数据

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    break;
                }
                MatLabStatInfo info = new MatLabStatInfo();
                SaveFileType = OutputStatData(signal,
                    noData,
                    totalStep,
                    DataCountEachTime,
                    splitDataCount,
                    ref startIndex,
                    ref info);

                if (m_UseSelParam.m_IsAutoExport)
                {
                    AutoExportSignalStatData(signal, info);
                }

                if (SaveFileType != 0)
                {
                    break;
                }

                #endregion
            }
            if (ProgressBarUtil.m_IsExportCanceled)
            {
                foreach (Algorithm.Signal signal in m_Signals)
                {
                    File.Delete(GetFileNameBySignal(signal));
                }
                return 4; //用户取消导出
            }


            if (noData.Count == m_SignalCount)
            {
                SaveFileType = 2;
            }

            return SaveFileType;
        }

        private int OutputData(Algorithm.Signal F, List<bool> noData,int totalStep, int dataCountEachTime, ref int startIndex,ref MatLabStatInfo info)
        {
            float fsampleFreq = F.GetSampleFreq();
            // Both ends are truncated sample positions, and both are included: start 1.0 s and end
            // 2.0 s at 1000 Hz give startPos 1000 and 2000 - 1000 + 1 = 1001 samples.
            Int64 startPos = (Int64)(m_StartTime * fsampleFreq); //计算数据起始点
            Int64 dataCount = (Int64)(m_EndTime * fsampleFreq - startPos) + 1;

            //根据波形的开始时间和结束时间计算绝对数据起始点和个数
            Int64 nPos = startPos;
            Int64 nLen = dataCount;

            // Each double takes 8 bytes, so 268,435,456 or more samples exceed Int32.MaxValue
            // bytes and return 3 before any file is created.
            if (nLen *8 > Int32.MaxValue)
            {
                return 3; //需要写入文件的数据超出MatWriter的限制，请减小时间范围以保存
            }
           
            string fileName = GetFileNameBySignal(F);

            // The writer is built with nLen rows in one double column and sits outside the try, so
            // an exception from it leaves this method.
            MatWriter mw = new MatWriter(fileName, (int)nLen, 1, MatArrayType.mxDOUBLE_CLASS);

            //数据头
            try
            {
                // Unless IsOnlyData is set, four text entries come before the values; in every
                // signal's file, SampleStartTime is the first signal's start sample time plus
                // m_StartTime seconds.
                if (!m_ExportParam.IsOnlyData)
                {
                    MatChar mct0 = new MatChar("DataCount", nLen.ToString());        //数据个数
                    MatChar mct1 = new MatChar("LineCount", "1"); //线数
                    MatChar mct2 = new MatChar("SampleFrequency", fsampleFreq.ToString());   //采样频率
                    MatChar mct3 = new MatChar("SampleStartTime", DateTime.FromBinary(m_Signals[0].GetStartSampleTime(m_InstantIndex)).AddSeconds(m_StartTime).ToString()); //开始采样时刻
                    mw.AddChar(mct0);
                    mw.AddChar(mct1);
                    mw.AddChar(mct2);
                    mw.AddChar(mct3);
                }

                // The chunk count is rounded up: 1001 samples in chunks of 400 give 3 loops, and
                // the last loop reads 1001 % 400 = 201.
                int looptimes = (int)(nLen / dataCountEachTime);
                bool bPack = false;
                if (nLen % dataCountEachTime != 0)
                {
                    looptimes++;
                    bPack = true;
                }

                Console.WriteLine("OutputData " + looptimes.ToString());

                bool bHaveData = false;
                int actualRead = 0;
                int readLength = dataCountEachTime;
                double[] Ydata = new double[readLength];
                double[] Xdata = new double[readLength];
                for (int j = 0; j < looptimes; j++)
                {
                    if (bPack && j == (looptimes - 1))
                    {
                        readLength = (int)(nLen % dataCountEachTime);
                    }

                    for (int i = 0; i < readLength;i++ )
                    {
                        Ydata[i] = 0;
                        Xdata[i] = 0;
                    }
                    // nPos is passed by ref and is not advanced anywhere in this loop, so the next
                    // chunk starts wherever PickData leaves it.
                    actualRead = (int)PickData(F, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref nPos, readLength, out Ydata, out Xdata);

                    startIndex++;
                    #region 求最大值

                    // The chunk's maximum, before rounding, is compared against the stored
                    // MaxData, which is rounded; its time comes from the matching Xdata entry,
                    // offset from this signal's start sample time and formatted to GetDigitalCount
                    // digits.
                    if (info.NeedMaxData)
                    {
                        double max = 0;
                        int maxIndex = Ydata.GetMax(out max);

                        if (max > info.MaxData)
                        {
                            info.MaxData = Math.Round(max, GetDigitalCount());
                            int ms;
                            info.DateTime = F.GetValueTime(F.GetStartSampleTime(m_InstantIndex), Xdata[maxIndex], 0, out ms).ToString(CommonUtil.GetTimeFormatString(GetDigitalCount()));
                        }
                    }
                    #endregion

                    // Cancel is checked after the read, so the chunk just read is not written; the
                    // file is still completed below.
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        break;
                    }

                    // A chunk with nothing read is not written and does not move the progress bar.
                    if (actualRead != 0)
                    {
                        bHaveData = true;
                        mw.Add(readLength, Ydata);
                        if (!m_UseSelParam.m_IsAutoExport)
                        {
                            ProgressBarUtil.DisplayProcessBar((int)((startIndex * 100) / (double)totalStep), F.GetName());
                        }
                    }
                }
                Ydata = null;
                Xdata = null;
                mw.Complete();
                // Only a signal that had no chunk written at all is counted in noData.
                if (!bHaveData)
                {
                    noData.Add(true);
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and the writer completed, and the method still returns
                // 0, so the caller moves on to the next signal; such a signal is not counted in
                // noData.
                Utility.WriteLog(exc.Message + exc.StackTrace, Utility.LogLevel.Trace);
                mw.Complete();
            }

            return 0;
        }

        /// <summary>
        /// Works like OutputData, except that the MatWriter size, the DataCount header and the
        /// 8-byte check use totalDataCount, while the samples read come from this signal's time
        /// range.
        /// </summary>
        private int OutputStatData(Algorithm.Signal F, List<bool> noData, int totalStep, int dataCountEachTime,Int64 totalDataCount, ref int startIndex, ref MatLabStatInfo info)
        {
            float fsampleFreq = F.GetSampleFreq();
            Int64 startPos = (Int64)(m_StartTime * fsampleFreq); //计算数据起始点
            Int64 dataCount = (Int64)(m_EndTime * fsampleFreq - startPos) + 1;
            //根据波形的开始时间和结束时间计算绝对数据起始点和个数
            Int64 nPos = startPos;

            if (totalDataCount * 8 > Int32.MaxValue)
            {
                return 3; //需要写入文件的数据超出MatWriter的限制，请减小时间范围以保存
            }

            string fileName = GetFileNameBySignal(F);

            MatWriter mw = new MatWriter(fileName, (int)totalDataCount, 1, MatArrayType.mxDOUBLE_CLASS);

            //数据头
            try
            {
                if (!m_ExportParam.IsOnlyData)
                {
                    MatChar mct0 = new MatChar("DataCount", totalDataCount.ToString());        //数据个数
                    MatChar mct1 = new MatChar("LineCount", "1"); //线数
                    MatChar mct2 = new MatChar("SampleFrequency", fsampleFreq.ToString());   //采样频率
                    MatChar mct3 = new MatChar("SampleStartTime", DateTime.FromBinary(m_Signals[0].GetStartSampleTime(m_InstantIndex)).AddSeconds(m_StartTime).ToString()); //开始采样时刻
                    mw.AddChar(mct0);
                    mw.AddChar(mct1);
                    mw.AddChar(mct2);
                    mw.AddChar(mct3);
                }

                int looptimes = (int)(dataCount / dataCountEachTime);
                bool bPack = false;
                if (dataCount % dataCountEachTime != 0)
                {
                    looptimes++;
                    bPack = true;
                }

                Console.WriteLine("OutputData " + looptimes.ToString());

                bool bHaveData = false;
                int actualRead = 0;
                int readLength = dataCountEachTime;
                double[] Ydata = new double[readLength];
                double[] Xdata = new double[readLength];
                for (int j = 0; j < looptimes; j++)
                {
                    if (bPack && j == (looptimes - 1))
                    {
                        readLength = (int)(dataCount % dataCountEachTime);
                    }
                    // Unlike OutputData, the buffers are reallocated to readLength when the last
                    // chunk is shorter.
                    if (Ydata.Length != readLength)
                    {
                        Ydata = new double[readLength];
                        Xdata = new double[readLength];
                    }
                    for (int i = 0; i < readLength; i++)
                    {
                        Ydata[i] = 0;
                        Xdata[i] = 0;
                    }
                    actualRead = (int)PickData(F, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref nPos, readLength, out Ydata, out Xdata);

                    startIndex++;
                    #region 求最大值

                    if (info.NeedMaxData)
                    {
                        double max = 0;
                        int maxIndex = Ydata.GetMax(out max);

                        if (max > info.MaxData)
                        {
                            info.MaxData = Math.Round(max, GetDigitalCount());
                            int ms;
                            info.DateTime = F.GetValueTime(F.GetStartSampleTime(m_InstantIndex), Xdata[maxIndex], 0, out ms).ToString(CommonUtil.GetTimeFormatString(GetDigitalCount()));
                        }
                    }
                    #endregion

                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        break;
                    }

                    if (actualRead != 0)
                    {
                        bHaveData = true;
                        mw.Add(readLength, Ydata);
                        if (!m_UseSelParam.m_IsAutoExport)
                        {
                            ProgressBarUtil.DisplayProcessBar((int)((startIndex * 100) / (double)totalStep), F.GetName());
                        }
                    }
                }
                Ydata = null;
                Xdata = null;
                mw.Complete();
                if (!bHaveData)
                {
                    noData.Add(true);
                }
            }
            catch (Exception exc)
            {
                Utility.WriteLog(exc.Message + exc.StackTrace, Utility.LogLevel.Trace);
                mw.Complete();
            }

            return 0;
        }

        private void AutoExportSignalStatData(Algorithm.Signal signal, MatLabStatInfo info)
        {
            bool isNew = false;
            // Builds one folder per day under AutoExportMatlabDirectory, from the year, month and
            // day each followed by a localized text, and creates it if missing.
            string AutoExportPath = Path.Combine(AuthQuery.AutoExportMatlabDirectory,
                    DateTime.Now.ToString("yyyy") + MultiLanguage.GetText(32272),
                    DateTime.Now.ToString("MM") + MultiLanguage.GetText(32273),
                    DateTime.Now.ToString("dd") + MultiLanguage.GetText(32274));
            if (!Directory.Exists(AutoExportPath))
            {
                Directory.CreateDirectory(AutoExportPath);
            }

            // One text file per signal name, cleaned by CheckFilePath, collects a line for each
            // export.
            string fileName = Path.Combine(AutoExportPath, CheckFilePath(signal.GetName()) + ".txt");
            if (!File.Exists(fileName))
            {
                isNew = true;
            }
            // The file is opened for appending in UTF-8, and the header line is written only when
            // the file did not exist before this call.
            StreamWriter sw = new StreamWriter(fileName, true, Encoding.UTF8);
            if (isNew)
            {
                sw.WriteLine(MultiLanguage.GetText(1616)
                    + "    \t\t   "
                    + MultiLanguage.GetText(1558));
            }
            if (info.NeedMaxData)
            {
                sw.WriteLine(info.DateTime + "    " + info.MaxData);
            }
            sw.Flush();
            sw.Close();
            sw = null;
        }
    }

    /// <summary>
    /// Holds the running maximum for one signal: MaxData starts at Double.MinValue so the first
    /// chunk's finite maximum replaces it, and DateTime holds the formatted time of that maximum.
    /// </summary>
    class MatLabStatInfo
    {
        public string DateTime;
        public bool NeedMaxData = true;
        public double MaxData = Double.MinValue;
    }
}
