/*
 * Exports the selected signals to MATLAB .mat files through MatWriter. It writes either one file
 * per signal or all signals as columns of one shared file. SaveData runs FileSaveAsMatlab, which
 * caps the total point count, then writes each signal in chunks read by ReadData: through
 * OutputData per signal, or inline for the shared file. In auto-export mode, SelectFileName turns
 * m_FileName into a year/month/day directory, GetFileNameBySignal builds per-signal paths under
 * it, and AutoExportSignalStatData appends each signal's maximum to a text log. The cancel flag
 * m_IsExportCanceled is polled at several stages. Results are status codes: 0 normal, 2 no data
 * for any signal, 3 too much data, 4 canceled.
 */
using System;
using System.Text;
using System.IO;
using Algorithm;
using MatOperator.IO.Mat5;
using MatOperator.IO.Types;
using System.Collections.Generic;
using ObdeVio;

namespace ExportData
{
    /// <summary>
    /// Relies on DataExport fields such as m_Signals, m_FileName, m_StartTime, m_EndTime,
    /// m_ExportParam and m_UseSelParam, which SelectFileName and SaveData read and fill.
    /// </summary>
    public class MatlabExport : DataExport
    {
        protected override void SelectFileName()
        {
            // In auto-export mode m_FileName ends up holding a directory rather than a file path;
            // an empty configured root falls back to the base selection instead.
            if (m_UseSelParam.m_IsAutoExport == true)
            {
                string dir = AuthQuery.AutoExportMatlabDirectory;
                if (string.IsNullOrEmpty(dir))
                {
                    base.SelectFileName();
                    return;
                }

                // The path is root, then a four-digit year, two-digit month and two-digit day,
                // each followed by a localized text, so exports from one day share a folder.
                string[] strs = new string[4];
                strs[0] = AuthQuery.AutoExportMatlabDirectory;

                DateTime today = System.DateTime.Now;
                strs[1] = today.ToString("yyyy") + MultiLanguage.GetText(32272);
                strs[2] = today.ToString("MM") + MultiLanguage.GetText(32273);
                strs[3] = today.ToString("dd") + MultiLanguage.GetText(32274);

                dir = Path.Combine(strs);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                m_FileName = dir;

                // m_FileDT is a yyyyMMddHHmmss stamp used in non-auto indexed names, and the
                // extension is fixed to .mat.
                m_FileDT = DateTime.Now.ToString("yyyyMMddHHmmss");
                m_FileExt = ".mat";
                return;
            }

            base.SelectFileName();
        }

        protected override string GetFileNameBySignal(Signal signal, string suffix = "")
        {

            // Auto mode adds a subfolder named from the signal's first start sample time, then
            // names the file project_run_signal with the signal name passed through CheckFilePath.
            if (m_UseSelParam.m_IsAutoExport == true)
            {
                string time = "HH时mm分ss秒";
                // The start sample time is treated as a DateTime in its binary form.
                DateTime now = DateTime.FromBinary(signal.GetStartSampleTime(0));
                string dir = Path.Combine(m_FileName, now.ToString(time));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                string projectname = m_Project.GetProjectName();
                RunInfo curRunInfo = m_Project.GetActiveRunInfo();
                string runName = curRunInfo.Name;

                string[] strs = new string[5];
                strs[0] = projectname;
                strs[1] = "_";
                strs[2] = runName;
                strs[3] = "_";
                strs[4] = CheckFilePath(signal.GetName());

                string filename = string.Concat(strs);
                return Path.Combine(dir, filename + m_FileExt);
            }

            return base.GetFileNameBySignal(signal, suffix);

        }

        /// <summary>
        /// Indexed variant: auto mode writes project_run_signal directly under m_FileName, with no
        /// time subfolder; otherwise it uses signal_stamp. With bUseIndex, "_" plus index + 1 is
        /// added, so index 0 gives "_1".
        /// </summary>
        protected string GetFileNameBySignal(Signal signal, int index, bool bUseIndex)
        {
            if (m_UseSelParam.m_IsAutoExport == true)
            {
                string projectName = m_Project.GetProjectName();
                RunInfo curRunInfo = m_Project.GetActiveRunInfo();
                string runName = curRunInfo.Name;

                string[] strs = new string[5];
                strs[0] = projectName;
                strs[1] = "_";
                strs[2] = runName;
                strs[3] = "_";
                strs[4] = signal.GetName();
                string fileName = string.Concat(strs);
                if (bUseIndex)
                {
                    fileName = fileName + "_" + (index + 1).ToString();
                }
                return Path.Combine(m_FileName, fileName + m_FileExt);
            }
            else if (bUseIndex == true)
            {
                return Path.Combine(m_FileName, string.Format("{0}_{1}_{2}{3}", signal.GetName(), m_FileDT, (index + 1).ToString(), m_FileExt));
            }

            return Path.Combine(m_FileName, string.Format("{0}_{1}{2}", signal.GetName(), m_FileDT, m_FileExt));
        }


        /// <summary>
        /// 数据导出
        /// </summary>
        protected override int SaveData(ViewControl.CommonControl baseControl)
        {
            // Any exception from the export is logged and reported as 0, the same code a normal
            // finish returns.
            int nStatus = 0;
            try
            {
                int nRet = FileSaveAsMatlab();
                nStatus = nRet;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                nStatus = 0;

            }

            return nStatus;
        }


        /// <summary>
        /// 导出数据
        /// </summary>
        /// <returns></returns>
        private int FileSaveAsMatlab()
        {
            // With no signals nothing is written and 0 is returned.
            if (m_Signals.Count == 0)
            {
                return 0;
            }

            // The point cap is read from SystemParameter/MatLabDataCount in the hardware ini. A
            // missing, unparsable, non-positive or too-large value falls back to 1,000,000,000;
            // "5000000" gives a cap of 5,000,000 points.
            int nMaxCount = 1000000000;
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string strCount = ini.ReadString("SystemParameter", "MatLabDataCount", nMaxCount.ToString());

            int ivalue = 0;
            if (!string.IsNullOrEmpty(strCount))
            {
                int.TryParse(strCount, out ivalue);
            }

            if (ivalue <= 0 || ivalue >= nMaxCount)
            {
                ivalue = nMaxCount;
            }

            nMaxCount = ivalue;      //最大数据量


            long bytesTolerance = 0;
            long startPos = 0;
            long bytescount = 0;
            if (m_Signals.Count > 0)
            {
                // bytesTolerance counts points per signal, not bytes, using the first signal's
                // frequency for every signal. At 1000 Hz from 2 s to 5 s it is 3001 points, and
                // startPos is 2000.
                bytesTolerance = (long)(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                startPos = (long)(m_Signals[0].GetSampleFreq() * m_StartTime);
            }

            // In one-file mode the cap applies to all signals combined, otherwise to one signal;
            // exceeding it returns 3 before any file exists.
            if (m_ExportParam.IsSaveInOneFile)
            {
                bytescount = bytesTolerance * m_Signals.Count;
            }
            else
            {
                bytescount = bytesTolerance;
            }


            if (bytescount > nMaxCount)
            {
                return 3;
            }

            int nStatus = 0;
            // noData gets one entry per signal that yielded no points; the final check compares
            // its count with m_SignalCount.
            List<bool> noData = new List<bool>(); //下标与信号列表对应
            // The files written one per signal, the only ones a cancel removes.
            List<string> files = new List<string>();

            if (m_UseSelParam.m_IsAutoExport == false)
            {

                StartProcessBar();
            }

            if (m_ExportParam.IsSaveInOneFile == false)
            {
                // 计算总的步骤
                // 每文件传输数据上限
                int maxDataTransLimitInSigFile = 1048576; //1024*1024
                // 计算每个信号文件数据传输次数
                int tatalTransNumInSigFile = (int)(bytesTolerance / maxDataTransLimitInSigFile);
                if (bytesTolerance % maxDataTransLimitInSigFile != 0)
                {
                    tatalTransNumInSigFile++;
                }
                // 计算总共传输次数
                int nTotalStep = m_SignalCount * tatalTransNumInSigFile;

                /// 导出每一个信号到单独的文件中
                int nStartIndex = 0;
                // nStartIndex is passed by ref, so progress accumulates across signals. Cancel is
                // checked before each signal, and OutputData checks it again between chunks.
                foreach (Signal signal in m_Signals)
                {
                    if (m_IsExportCanceled == true)
                    {
                        break;
                    }

                    MatLabStatInfo info = new MatLabStatInfo();
                    // nStatus is overwritten per signal, so the returned status reflects the last
                    // signal written.
                    nStatus = OutputData(signal, noData, files, nTotalStep, DataCountEachTime, ref nStartIndex, ref info);

                    if (m_UseSelParam.m_IsAutoExport == true)
                    {
                        // A fresh MatLabStatInfo per signal keeps each signal's maximum separate
                        // in the auto-export log.
                        AutoExportSignalStatData(signal, info);
                    }
                }
            }
            else
            {
                ///
                /// 导出每一个信号到同一个文件中
                ///
                MatWriter matWriter = null;
                try
                {
                    // 上限判断
                    if (bytesTolerance * m_Signals.Count * 8 > int.MaxValue)
                    {
                        return 3;
                    }

                    // 创建mat文件
                    matWriter = new MatWriter(m_FileName, (int)bytesTolerance, m_Signals.Count, MatArrayType.mxDOUBLE_CLASS);

                    /// 写入头文件
                    if (m_ExportParam.IsOnlyData == false)
                    {
                        MatChar DataCount = new MatChar("DataCount", bytesTolerance.ToString());
                        MatChar LineCount = new MatChar("LineCount", m_Signals.Count.ToString());
                        MatChar SampleRate = new MatChar("SampleFrequency", m_Signals[0].GetSampleFreq().ToString());

                        matWriter.AddChar(DataCount);
                        matWriter.AddChar(LineCount);
                        matWriter.AddChar(SampleRate);
                    }

                    // 计算每个信号数据传输次数
                    int maxDataTransLimitInSigFile = 1048576;
                    bool bLastTransIsNotEqual = false;
                    // Transfers per signal are the point count divided by 1,048,576, rounded up;
                    // 3001 points gives one transfer, flagged as a remainder.
                    int nTransCount = (int)(bytesTolerance / maxDataTransLimitInSigFile);
                    if (bytesTolerance % maxDataTransLimitInSigFile != 0)
                    {
                        // 如果有余数，放到最后传输
                        bLastTransIsNotEqual = true;
                        nTransCount++;
                    }
                    // 计算总共传输次数
                    int tatalTransNum = nTransCount * m_Signals.Count;

                    int nStartIndex = 0;
                    // 可能会改变读点数，因此要重新声明
                    int nReadCount = DataCountEachTime;

                    // Both buffers are allocated once at DataCountEachTime length and reused for
                    // every signal and chunk.
                    double[] data = new double[nReadCount];
                    double[] xData = new double[nReadCount];

                    for (int signalIndex = 0; signalIndex < m_Signals.Count; signalIndex++)
                    {
                        Signal signal = m_Signals[signalIndex];
                        if (m_IsExportCanceled == true)
                        {
                            break;
                        }
                        nReadCount = DataCountEachTime;

                        // Every signal starts at the same sample position, computed from the first
                        // signal's frequency.
                        long nCurStPos = startPos;
                        for (int index = 0; index < nTransCount; index++)
                        {
                            if (m_IsExportCanceled == true)
                            {
                                break;
                            }

                            if (index == nTransCount - 1 && bLastTransIsNotEqual == true)
                            {
                                // The last transfer reads only the remainder; with 3001 points and
                                // DataCountEachTime 1,048,576 that is 3001.
                                nReadCount = (int)bytesTolerance % DataCountEachTime;
                            }

                            ///初始化数组
                            for (int count = 0; count < nReadCount; count++)
                            {
                                data[count] = 0;
                                xData[count] = 0;
                            }
                            //（信号对象，时间索引号,开始位置  ,读取数量，读到的数值数组）
                            ReadData(signal, m_InstantIndex, nCurStPos, nReadCount, ref data, ref xData);

                            if (m_UseSelParam.m_IsAutoExport == false)
                            {
                                // 显示进度条
                                DisplayProcessBar((int)(nStartIndex * 100d / tatalTransNum), signal.GetName());
                            }
                            nStartIndex = nStartIndex + 1;

                            // 取消导出
                            if (m_IsExportCanceled == true)
                            {
                                break;
                            }

                            //数据类型是 mxDOUBLE_CLASS
                            matWriter.Add(nReadCount, data);
                            nCurStPos += nReadCount;
                        }
                    }
                    matWriter.Complete();
                }
                catch (Exception e)
                {
                    Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
                    if (matWriter != null)
                    {
                        // On failure the writer is still completed, so the partial file is closed
                        // after the error is logged.
                        matWriter.Complete();
                    }
                }
            }

            // On cancel, the shared file is deleted in one-file mode; otherwise each signal file it
            // wrote is deleted, and other files under m_FileName stay. Status 4 is returned.
            if (m_IsExportCanceled == true)
            {
                if (m_ExportParam.IsSaveInOneFile)
                {
                    File.Delete(m_FileName);
                }
                else
                {
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
                return 4;
            }

            // Status 2 is returned only when every signal, counted against m_SignalCount, produced
            // no data.
            if (noData.Count == m_SignalCount)
            {
                return 2;
            }

            return nStatus;
        }

        /// <summary>
        /// Reads datacount points from nStartPos into yData and xData in pieces of 262,144 and
        /// returns the sum of the counts reported. For example, 600,000 points takes three pieces:
        /// 262,144, 262,144 and 75,712.
        /// </summary>
        protected int ReadData(Signal signal, int instantIndex, long nStartPos, long datacount, ref double[] yData, ref double[] xData)
        {
            //每次读取的长度
            int nCount = 262144;

            int times = (int)(datacount / nCount);
            bool hasRemainder = false;
            int remainder = (int)(datacount % nCount);
            if (remainder > 0)
            {
                hasRemainder = true;
                times++;
            }

            int totalRead = 0;
            int offset = 0;
            double[] yBuffer = new double[nCount];
            double[] xBuffer = new double[nCount];

            for (int i = 0; i < times; i++)
            {
                // Only the final piece shrinks to the remainder; earlier pieces always request the
                // full 262,144.
                if (hasRemainder && i == times - 1)
                {
                    nCount = remainder;
                }

                if (m_IsExportCanceled == true)
                {
                    break;
                }

                List<Algorithm.DATAPOS> posData;
                int readCount = (int)signal.ReadSerialDataFromFileEx(instantIndex, nStartPos, nCount, out posData, ref yBuffer, ref xBuffer, true);

                // BlockCopy works in bytes, hence offsets and lengths times 8 for doubles; only
                // readCount values are copied.
                Buffer.BlockCopy(yBuffer, 0, yData, offset * 8, readCount * 8);
                Buffer.BlockCopy(xBuffer, 0, xData, offset * 8, readCount * 8);

                // Offset and position advance by the requested size, not readCount, so a short
                // piece leaves a gap holding whatever the caller put there.
                offset += nCount;
                nStartPos += nCount;
                totalRead += readCount;
            }

            yBuffer = null;
            xBuffer = null;

            return totalRead;
        }

        private int OutputData(Signal F, List<bool> noData, List<string> files, int totalStep, int dataCountEachTime, ref int startIndex, ref MatLabStatInfo info)
        {

            // This path uses each signal's own frequency. At 1000 Hz from 2 s to 5 s, startpos is
            // 2000 and sumBytes is 3001 points.
            float sampleFreq = F.GetSampleFreq();
            long startpos = (long)(m_StartTime * sampleFreq);
            long sumBytes = (long)((m_EndTime) * sampleFreq - startpos) + 1;

            // 上限判断
            if (sumBytes * 8 > int.MaxValue)
            {
                return 3;
            }
            /// 创建mat文件
            string strFileName = GetFileNameBySignal(F, "");
            MatWriter matWriter = new MatWriter(strFileName, (int)sumBytes, 1, MatArrayType.mxDOUBLE_CLASS);
            // The path is recorded as soon as the writer exists, so a cancel can delete it.
            files.Add(strFileName);

            try
            {
                // 写入头文件
                if (m_ExportParam.IsOnlyData == false)
                {
                    MatChar DataCount = new MatChar("DataCount", sumBytes.ToString());
                    MatChar LineCount = new MatChar("LineCount", "1");
                    MatChar SampleRate = new MatChar("SampleFrequency", sampleFreq.ToString());

                    matWriter.AddChar(DataCount);
                    matWriter.AddChar(LineCount);
                    matWriter.AddChar(SampleRate);
                }

                // 获取单次传输的点数
                int nCurSigTransNum = (int)(sumBytes / dataCountEachTime);
                bool bLastTransIsNotEqual = false;
                if (sumBytes % dataCountEachTime != 0)
                {
                    ///如果有余数，放到最后传输
                    nCurSigTransNum++;
                    bLastTransIsNotEqual = true;
                }

                System.Console.WriteLine("OutputData " + nCurSigTransNum.ToString());

                // bHaveData stays false if every chunk read 0 points; the signal then gets a
                // noData entry.
                bool bHaveData = false; //一条数据都没有

                int nReadCount = dataCountEachTime;
                double[] data = new double[nReadCount];
                double[] xData = new double[nReadCount];

                for (int count = 0; count < nCurSigTransNum; count++)
                {
                    if (bLastTransIsNotEqual == true && count == nCurSigTransNum - 1)
                    {
                        nReadCount = (int)(sumBytes % dataCountEachTime);
                    }

                    for (int i = 0; i < nReadCount; i++)
                    {
                        data[i] = 0;
                        xData[i] = 0;
                    }

                    int nRet = ReadData(F, m_InstantIndex, startpos, nReadCount, ref data, ref xData);

                    startpos += nReadCount;


                    startIndex = startIndex + 1;


                    /// 统计
                    if (info.NeedMaxData == true)
                    {
                        // Each chunk's maximum is compared with the running maximum in info. A
                        // higher one is stored, rounded, together with the time of its sample from
                        // xData at that index.
                        int count2 = 0;
                        double maxv = 0;
                        int index = ExtFun.GetMax(data, out maxv);

                        if (maxv > info.MaxData)
                        {
                            info.MaxData = Math.Round(maxv, GetDigitalCount());
                            DateTime v = F.GetValueTime(F.GetStartSampleTime(m_InstantIndex), xData[index], 0, out count2, 0L);
                            info.DateTime = v.ToString(GetTimeFormatString(GetDigitalCount()));
                        }
                    }
                    // 取消导出
                    if (m_IsExportCanceled == true)
                    {
                        break;
                    }

                    // Chunks where ReadData found nothing are not written and do not update the
                    // progress bar, though startIndex has advanced.
                    if (nRet == 0)
                    {
                        continue;
                    }


                    //数据类型是 mxDOUBLE_CLASS

                    bHaveData = true;
                    matWriter.Add(nReadCount, data);

                    if (m_UseSelParam.m_IsAutoExport == false)
                    {
                        DisplayProcessBar((int)((startIndex) * 100 / (double)(totalStep)), F.GetName());
                    }
                }

                data = null;
                xData = null;

                // The writer is completed on the normal path and in the catch; 0 is returned
                // either way.
                matWriter.Complete();

                if (bHaveData == false)
                {
                    noData.Add(true); //添加无数据标记
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                matWriter.Complete();
            }

            return 0;
        }


        /// <summary>
        /// Appends one line per auto export to a UTF-8 text file named after the signal in today's
        /// year/month/day folder. The header is written only when the file is new.
        /// </summary>
        private void AutoExportSignalStatData(Signal signal, MatLabStatInfo info)
        {
            bool writeHeader = false;

            string[] strs = new string[4];
            string dir = null;

            strs[0] = AuthQuery.AutoExportMatlabDirectory;

            DateTime today = System.DateTime.Now;
            strs[1] = today.ToString("yyyy") + MultiLanguage.GetText(32272);
            strs[2] = today.ToString("MM") + MultiLanguage.GetText(32273);
            strs[3] = today.ToString("dd") + MultiLanguage.GetText(32274);

            dir = Path.Combine(strs);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            string filename = Path.Combine(dir, CheckFilePath(signal.GetName()) + ".txt");

            // 文件不存在时写入表头
            if (!File.Exists(filename))
            {
                writeHeader = true;
            }

            //追加方式写入
            StreamWriter sw = new StreamWriter(filename, true, Encoding.UTF8);

            if (writeHeader == true)
            {
                sw.WriteLine(MultiLanguage.GetText(1616) + "    \t\t   " + MultiLanguage.GetText(1558));
            }

            if (info.NeedMaxData == true)
            {
                // Each line holds the time of the maximum and its value; without NeedMaxData
                // nothing but a possible header is written.
                sw.WriteLine(info.DateTime + "    " + info.MaxData);
            }

            sw.Flush();
            sw.Close();
            sw = null;

        }
    }
}
