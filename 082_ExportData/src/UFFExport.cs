/*
 * Exports signals to UFF files through the UFF58 writer, either all into m_FileName or one file
 * per signal with optional _peak and _vally files beside it. SaveData runs FileSaveAsUFF, which
 * walks m_Signals, checks m_IsExportCanceled before each signal, and hands each one to the chunked
 * OutputData with an isAppend flag. That OutputData gets a prepared writer from GetNewUff and
 * writes its header. It then fetches, rounds, optionally passes the samples through
 * GetChouDianData, and writes them in chunks of at most MAXEXPORTCOUNT before closing every
 * writer. The shared noData and files lists carry each signal's results back to FileSaveAsUFF,
 * which turns them into status 0, 2 or 4 and deletes what was written on cancel. CreateUffFile,
 * OutPutDatas and the three-argument OutputData each write a whole range in one call instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace ExportData
{
    /// <summary>
    /// Reads m_Signals, m_ExportParam, m_FileName, the time range and the cancel flag from
    /// DataExport, since none of them is declared here; this class only does the UFF writing.
    /// </summary>
    public class UFFExport : DataExport
    {
        /// <summary>
        /// Largest number of samples fetched and written per chunk by the streaming OutputData; a
        /// longer range is split into several GetExportData calls.
        /// </summary>
        private long MAXEXPORTCOUNT = 6291456;

        #region 保存数据文件
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override int SaveData(ViewControl.CommonControl baseControl)
        {
            return FileSaveAsUFF();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int FileSaveAsUFF()
        {
            // Stays 0 unless the checks below return 2 or 4 first.
            int nResult = 0;
            // 100 divided by the signal count with integer division, e.g. 3 signals give 33; an
            // m_SignalCount of 0 throws DivideByZeroException before any file is touched.
            int step = 100 / m_SignalCount;

            // Gets an entry for each signal that produced no samples; its count is compared with
            // m_SignalCount at the end.
            List<bool> noData = new List<bool>();
            // The files written one per signal, the only ones a cancel removes.
            List<string> files = new List<string>();

            // 
            // 初始化进度条
            // 
            StartProcessBar();
            if (m_ExportParam.IsSaveInOneFile == true)
            {
                //导出时间历程数据
                bool result = false;
                // Counts signals in one-file mode so that only the first passes isAppend false;
                // e.g. signals A, B and C go out with false, true, true, so A starts m_FileName
                // and B and C follow it.
                int writeHeader = 1;
                foreach (Signal signal in m_Signals)
                {
                    // A cancel seen between signals stops the loop; a signal already under way
                    // stops at OutputData's own per-chunk check.
                    if (m_IsExportCanceled == true)
                    {
                        break;
                    }
                    result = true;
                    if (writeHeader == 1)
                    {
                        result = false;
                    }
                    OutputData(noData, files, signal, result);
                    writeHeader++;
                }
            }
            else
            {
                foreach (Signal signal in m_Signals)
                {
                    if (m_IsExportCanceled == true)
                    {
                        break;
                    }
                    // Each signal has its own file here, so none of them appends.
                    OutputData(noData, files, signal, false);
                }
            }

            // 
            // 选中取消按钮
            // 
            if (m_IsExportCanceled == true)
            {
                // On cancel, the shared file is deleted in one-file mode; otherwise each signal file
                // it wrote is deleted, and other files under m_FileName stay, so no partly written
                // export is left behind.
                if (m_ExportParam.IsSaveInOneFile == true)
                {
                    if (System.IO.File.Exists(m_FileName))
                    {
                        System.IO.File.Delete(m_FileName);
                    }
                }
                else
                {
                    foreach (string file in files)
                    {
                        System.IO.File.Delete(file);
                    }
                }
                // Status 4 wins over the no-data check, even when some signals finished before the
                // cancel.
                return 4;
            }

            // Status 2 when the no-data entries equal m_SignalCount, e.g. 3 signals and 3 entries;
            // any signal with samples gives 0. Headers already written for empty signals stay on
            // disk either way.
            if (noData.Count != m_SignalCount)
            {
                nResult = 0;
            }
            else
            {
                return 2;
            }

            return nResult;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OutPutDatas(int step, List<bool> noData, List<Signal> lstSignal)
        {
            // A null or empty list returns at once and adds nothing to noData.
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            // noMoreData stays true until the first signal that has samples, so that signal starts
            // m_FileName and every later one appends; empty signals before it do not count as
            // first.
            bool noMoreData = true;
            bool isAppend = false;

            double[] dataYY = null;
            double[] dataXX = null;

            for (int i = 0; i < lstSignal.Count; ++i)
            {
                Signal signal = lstSignal[i];

                // Fetches the whole m_StartTime to m_EndTime range in one call, without chunking.
                long nExportCount = GetExportData(signal, m_InstantIndex, m_YellowLinePos, m_StartTime, m_EndTime, out dataYY, out dataXX);

                // Empty signals are recorded and skipped without moving the progress bar.
                if (nExportCount == 0 || dataYY.Length == 0)
                {
                    noData.Add(true);
                    continue;
                }

                // Values are rounded in place to the digit count from GetDigitalCount before
                // writing.
                int nDigitalCount = GetDigitalCount();
                for (int n = 0; n < dataYY.Length; n++)
                {
                    dataYY[n] = ObdeVio.ExtFun.Round(dataYY[n], nDigitalCount);
                }
                if (noMoreData)
                {
                    noMoreData = false;
                    isAppend = false;
                }
                else
                {
                    isAppend = true;
                }

                // Only the y values are written as samples; dataXX only supplies the header's
                // first x value inside CreateUffFile.
                CreateUffFile(m_FileName, dataYY, dataXX, dataYY.Length, signal, isAppend);
                DisplayProcessBar(step, signal.GetName());
            }

            dataYY = null;
            dataXX = null;
        }

        /// <summary>
        /// 导出信号dhd4.x格式的uff数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OutputData(int step, List<bool> noData, Signal F)
        {
            // Writes one signal's full range into its own file, named by GetFileNameBySignal with
            // an empty suffix, and never appends.
            double[] dataYY = null;
            double[] dataXX = null;

            long nExportCount = GetExportData(F, m_InstantIndex, m_YellowLinePos, m_StartTime, m_EndTime, out dataYY, out dataXX);

            // An empty signal still advances the progress bar by step, so the bar moves once per
            // signal either way.
            if (nExportCount == 0 || dataYY.Length == 0)
            {
                noData.Add(true);
                DisplayProcessBar(step, F.GetName());
                return;
            }

            int nDigitalCount = GetDigitalCount();
            for (int n = 0; n < dataYY.Length; n++)
            {
                dataYY[n] = ObdeVio.ExtFun.Round(dataYY[n], nDigitalCount);
            }
            // With IsChouDian set, the GetChouDianData output is written and XData.Length becomes
            // the count; the peak and valley searches below still use the full rounded dataYY.
            if (m_ExportParam.IsChouDian)
            {
                double[] YData = null;
                double[] XData = null;
                double[] channalData = null;

                GetChouDianData(dataYY, dataXX, out YData, out XData, out channalData, true);
                CreateUffFile(GetFileNameBySignal(F, ""), YData, XData, XData.Length, F, false);
                YData = null;
                XData = null;
            }
            else
            {
                CreateUffFile(GetFileNameBySignal(F, ""), dataYY, dataXX, dataYY.Length, F, false);
            }

            if (m_ExportParam.IsSaveTopValue == true)
            {
                int[] idx = null;
                double[] peaks = null;
                bool onlyOverRef = false;
                // The count FindPeak returns decides whether a _peak file is written; with 0, no
                // file is created for it.
                nExportCount = m_fpv.FindPeak(dataYY, out peaks, out idx, ref onlyOverRef);
                if (nExportCount > 0)
                {
                    // dataXX is passed only for the header's first x value, so the peak file
                    // starts at the signal's x start and not at the positions in idx.
                    CreateUffFile(GetFileNameBySignal(F, "_peak"), peaks, dataXX, peaks.Length, F, false);
                    peaks = null;
                    idx = null;
                }
            }

            if (m_ExportParam.IsSaveLowValue == true)
            {
                int[] idx = null;
                double[] vallys = null;
                bool onlyOverRef = false;
                nExportCount = m_fpv.FindVally(dataYY, out vallys, out idx, ref onlyOverRef);
                if (nExportCount > 0)
                {
                    CreateUffFile(GetFileNameBySignal(F, "_vally"), vallys, dataXX, vallys.Length, F, false);
                    vallys = null;
                    idx = null;
                }
            }
            DisplayProcessBar(step, F.GetName());
        }
        #endregion

        // UFF格式导出函数
        // signal 代表当前的信号，使用uff代替dat数据文件
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateUffFile(string filename, double[] data, double[] xData, int dataCount, Signal signal, bool isAppend)
        {
            // Builds a fresh UFF58 for one call and writes header and data together through
            // WriteData, with isAppend passed on. The signal type picks both the function type and
            // the ordinate data type.
            int nType = signal.GetSignalType();
            int funType = GetUFFunctionType(nType);
            UFF58 uffWriter = new UFF58();
            uffWriter.init();
            uffWriter.SetFileName(filename, false);
            uffWriter.SetFunctionType(funType);

            string txtName = signal.GetName();
            int ID = 0, dir = 0;
            // GetUFFDirectionType ignores its arguments, so dir is always 1.
            dir = GetUFFDirectionType(0, dir);
            // The node ID is GetMacChnID plus one, e.g. channel ID 0 becomes node 1.
            ID = signal.GetMacChnID() + 1;
            uffWriter.SetResNodeInfo(ID, dir, txtName);

            int nDataType = GetUFFOrdinateDataType(nType);
            uffWriter.SetDataType(nDataType);
            uffWriter.SetDataCount(dataCount);

            float sampleFreq;
            double xZero;

            xZero = 0;
            // With absolute time the x start is the first fetched x value; relative time, or an
            // empty xData, leaves it 0.
            if (!m_ExportParam.IsRelativeTime && xData.Length > 0)
            {
                xZero = xData[0];
            }

            // The value named sampleFreq is the x increment given to SetDataInfo. Block series use
            // the sample rate divided by GetAnalysisBlockSize; all other series use the sample
            // spacing, e.g. 1000 Hz gives 0.001.
            if (signal.IsBlcokSerial())
            {
                sampleFreq = signal.GetSampleFreq() / signal.GetAnalysisBlockSize();
            }
            else
            {
                sampleFreq = (float)(1d / signal.GetSampleFreq());
            }

            uffWriter.SetDataInfo(1, sampleFreq, xZero, 0);

            int nDataAxisDataType;
            // Abscissa choice: time or stat series use type 20 with text 4095 for relative time,
            // or 17 with text 4096 for absolute time; any other series uses 18 with text 4097.
            if (signal.IsTimeSerial() == true || signal.IsStatSerial() == true)
            {
                if (m_ExportParam.IsRelativeTime == true)
                {
                    nDataAxisDataType = 20;
                    txtName = ObdeVio.MultiLanguage.GetText(4095);
                }
                else
                {
                    nDataAxisDataType = 17;
                    txtName = ObdeVio.MultiLanguage.GetText(4096);
                }
            }
            else
            {
                nDataAxisDataType = 18;
                txtName = ObdeVio.MultiLanguage.GetText(4097);
            }

            // abscissa label
            uffWriter.SetAxisDataType(nDataAxisDataType, 0);
            uffWriter.SetLabel(txtName, 0);
            ////abscissa unit
            string uName = GetUnit(signal.GetXUnit());
            uffWriter.SetUnitsLabel(uName, 0);

            //ordinate   bit type
            int nOrdinateType = GetUFFOrdinateDataType(nType);
            uffWriter.SetAxisDataType(nOrdinateType, 1);
            //ordinate  label
            uffWriter.SetLabel(signal.GetName(), 1);
            //// amplitude unit
            string Aunit = GetUnit(signal.GetUnit());
            uffWriter.SetUnitsLabel(Aunit, 1);

            // channel   label
            uffWriter.SetAxisDataType(0, 2);
            // Axes 2 and 3 carry type 0, with NONE as both label and unit.
            uffWriter.SetLabel("NONE", 2);

            // channel  unit
            uffWriter.SetUnitsLabel("NONE", 2);

            uffWriter.SetAxisDataType(0, 3);
            uffWriter.SetLabel("NONE", 3);
            uffWriter.SetUnitsLabel("NONE", 3);

            // dataCount, not data.Length, sets how many values are written; every caller shown
            // passes the length of the array it writes.
            uffWriter.WriteData(dataCount, data, isAppend);

            // 释放UFF解析类
            uffWriter = null;
        }

        #region 获得完整单位，避免uff        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetUnit(string strUnit)
        {
            // Swaps the superscript two for ^2, e.g. m/s² becomes m/s^2; all other characters pass
            // through, and a null unit throws at Contains.
            if (strUnit.Contains("²"))//单位不区分大小写^2
                strUnit = strUnit.Replace("²", "^2");

            return strUnit;
        }
        #endregion

        #region  方向类型      
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetUFFDirectionType(int Axis, int Dir)
        {
            // Both parameters are ignored; every caller gets 1.
            int nType = 1;
            return nType;
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetUFFunctionType(int nSignalType)
        {
            int nType = 0;

            // Maps the signal type code to the value given to SetFunctionType; any code not listed
            // falls through to 0.
            switch (nSignalType)
            {
                // These nine codes share function type 4; code 26 is also the only code that
                // GetUFFOrdinateDataType maps to 5.
                case 11:
                case 12:
                case 26:
                case 34:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                    {
                        nType = 4;
                    }
                    break;
                // Codes 1, 4 and 25 map to 1.
                case 1:
                case 4:
                case 25:
                    {
                        nType = 1;
                    }
                    break;
                case 27:
                    {
                        nType = 6;
                    }
                    break;
                // Codes 20 and 21 map to 7, and 15 alone maps to 11.
                case 20:
                case 21:
                    {
                        nType = 7;
                        break;
                    }
                case 15:
                    {
                        nType = 11;
                        break;
                    }
                default:
                    {
                        nType = 0;
                        break;
                    }
            }
            return nType;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetUFFOrdinateDataType(int nSignalType)
        {
            int nType = 2;
            // Only code 26 gives 5; every other code, unknown ones included, gives 2. Callers use
            // the result both for SetDataType and for the ordinate axis type.
            switch (nSignalType)
            {
                case 26:
                    {
                        nType = 5;
                    }
                    break;
                default:
                    {
                        nType = 2;
                        break;
                    }
            }
            return nType;

        }
        #region 时域信号导出  
        // isAppend 是否为追加的数据
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OutputData(List<bool> noData, List<string> files, Signal F, bool isAppend)
        {
            // 每秒钟的采样个数
            float sampleFreq = F.GetSampleFreq();
            // Sample positions are seconds times the float rate, truncated, and the count adds one
            // for the end sample. E.g. at 1000 Hz, start 0.5 s and end 2.0 s, the start sample is
            // 500 and the count is (2000 - 500) + 1 = 1501, which is one chunk; a count of
            // 10,000,000 gives 10,000,000 / 6,291,456 + 1 = 2 chunks.
            long nStartSampleQty = (long)(m_StartTime * sampleFreq);
            // 转换成导出数据的采样点的个数
            long allOutputDataCount = (long)(m_EndTime * sampleFreq - nStartSampleQty) + 1;
            // 分块导出的次数，数据量超过MAXEXPORTCOUNT时会分块导出
            int readExportDataFrequence = (int)(allOutputDataCount / MAXEXPORTCOUNT) + 1;

            // 每次处理的采样点偏移
            long readExportDataOffset = 0;

            // One-file mode writes to m_FileName for every signal; otherwise each signal gets
            // GetFileNameBySignal with the suffix new.
            string fileName = m_ExportParam.IsSaveInOneFile == true ? m_FileName : GetFileNameBySignal(F, "new");
            UFF58 exportUff;
            // 新建UFF58 uff文件，写完uff文件头
            if (m_ExportParam.IsChouDian == true)
            {
                // With IsChouDian the header count is the cast total divided by ChouDianCount,
                // plus one; otherwise it is the full sample count.
                exportUff = GetNewUff(fileName, F, (int)allOutputDataCount / m_ExportParam.ChouDianCount + 1);
            }
            else
            {
                exportUff = GetNewUff(fileName, F, (int)allOutputDataCount);
            }
            // The header goes out before any chunk's WriteData, and isAppend comes straight from
            // FileSaveAsUFF.
            exportUff.WriteDataHeader(isAppend);
            // Listed right after the header so that the multi-file cancel path can delete it; in
            // one-file mode m_FileName is added once for each signal.
            files.Add(fileName);

            // 峰值导出
            UFF58 PeakUff = new UFF58();
            // Peak and valley files are written only in multi-file mode. Their headers take the
            // full sample count and are written before the chunk loop starts.
            if (m_ExportParam.IsSaveTopValue == true && m_ExportParam.IsSaveInOneFile == false)
            {
                PeakUff = GetNewUff(GetFileNameBySignal(F, "_peak"), F, (int)allOutputDataCount);
                PeakUff.WriteDataHeader(false);
                files.Add(GetFileNameBySignal(F, "_peak"));
            }
            // 谷值导出
            UFF58 VallyUff = new UFF58();
            if (m_ExportParam.IsSaveLowValue == true && m_ExportParam.IsSaveInOneFile == false)
            {
                VallyUff = GetNewUff(GetFileNameBySignal(F, "_vally"), F, (int)allOutputDataCount);
                VallyUff.WriteDataHeader(false);
                files.Add(GetFileNameBySignal(F, "_vally"));
            }

            // 分块读取数据进行uff导出，数字信号量大
            for (int i = 0; i < readExportDataFrequence; i++)
            {
                // 取消按钮按下
                if (m_IsExportCanceled == true)
                {
                    break;
                }
                // RealCount is the smaller of MAXEXPORTCOUNT and what remains, e.g. 6,291,456 then
                // 3,708,544 for 10,000,000 samples. An exact multiple of MAXEXPORTCOUNT leaves one
                // last pass whose RealCount is 0.
                int RealCount = 0;
                // 当前循环需要读取的个数
                if (i == 0)
                {
                    if (allOutputDataCount > MAXEXPORTCOUNT)
                    {
                        RealCount = (int)MAXEXPORTCOUNT;
                    }
                    else
                    {
                        RealCount = (int)allOutputDataCount;
                    }
                }
                else
                {
                    if (allOutputDataCount - readExportDataOffset > MAXEXPORTCOUNT)
                    {
                        RealCount = (int)MAXEXPORTCOUNT;
                    }
                    else
                    {
                        // 最后一个数据块
                        RealCount = (int)(allOutputDataCount - readExportDataOffset);
                    }
                }

                // The chunk window runs from offset / sampleFreq to (offset + RealCount) /
                // sampleFreq after m_StartTime; e.g. at 1000 Hz the second chunk starts 6291.456 s
                // after m_StartTime.
                double[] dataYY = null;
                double[] dataXX = null;
                // 数据写入流的数据计数
                long outputDataCount = GetExportData(F, m_InstantIndex, m_YellowLinePos, m_StartTime + readExportDataOffset / sampleFreq, m_StartTime + (readExportDataOffset + RealCount) / sampleFreq, out dataYY, out dataXX);

                // An empty chunk ends the loop: later chunks are not tried and the offset does not
                // advance.
                if (outputDataCount == 0 || dataYY == null || dataYY.Length == 0)
                {
                    break;
                }
                // 用于输出到选择的小数位相同
                int nDigitalCount = GetDigitalCount();
                for (int n = 0; n < dataYY.Length; n++)
                {
                    dataYY[n] = ObdeVio.ExtFun.Round(dataYY[n], nDigitalCount);
                }

                // The reduction runs per chunk, so GetChouDianData sees each chunk on its own.
                if (m_ExportParam.IsChouDian == true)
                {
                    double[] YData = null;
                    double[] XData = null;
                    double[] channalData = null;
                    GetChouDianData(dataYY, dataXX, out YData, out XData, out channalData, true);
                    exportUff.WriteData(YData);
                    YData = null;
                    XData = null;
                }
                else
                {
                    // 写入数据流
                    exportUff.WriteData(dataYY);
                }

                // uff格式导出数据的极值
                if (m_ExportParam.IsSaveTopValue == true && m_ExportParam.IsSaveInOneFile == false)
                {
                    int[] idx = null;
                    double[] peaks = null;
                    bool onlyOverRef = false;
                    // Peaks and valleys are searched per chunk on the rounded, unreduced values,
                    // and the results are appended to the writers that are already open.
                    outputDataCount = m_fpv.FindPeak(dataYY, out peaks, out idx, ref onlyOverRef);
                    if (outputDataCount > 0)
                    {
                        PeakUff.WriteData(peaks);
                        peaks = null;
                        idx = null;
                    }
                }

                if (m_ExportParam.IsSaveLowValue == true && m_ExportParam.IsSaveInOneFile == false)
                {
                    int[] idx = null;
                    double[] vallys = null;
                    bool onlyOverRef = false;
                    outputDataCount = m_fpv.FindVally(dataYY, out vallys, out idx, ref onlyOverRef);
                    if (outputDataCount > 0)
                    {
                        VallyUff.WriteData(vallys);
                        vallys = null;
                        idx = null;
                    }
                }

                // Advanced only after a chunk is written, by the count requested rather than the
                // count returned.
                readExportDataOffset += RealCount;

                // Passes the share of this signal's chunks that are done, e.g. 50 and then 100 for
                // two chunks, instead of a per-signal step.
                DisplayProcessBar((100 * (i + 1)) / readExportDataFrequence, F.GetName());
            }
            // 释放UFF解析类
            exportUff.CloseStreamWriter();
            // Writers are closed on every way out of the loop, including cancel and an empty
            // chunk, before control returns to FileSaveAsUFF, which may then delete the files.
            if (m_ExportParam.IsSaveTopValue == true && PeakUff != null)
            {
                PeakUff.CloseStreamWriter();
            }
            if (m_ExportParam.IsSaveLowValue == true && VallyUff != null)
            {
                VallyUff.CloseStreamWriter();
            }
            // The offset stays 0 when the first chunk returns no samples, or when no chunk ran (a
            // cancel before the first chunk). The signal is then counted as having no data.
            if (readExportDataOffset == 0)
            {
                noData.Add(true);
            }
        }

        /// <summary>
        /// Prepares a writer with every header field set but writes nothing to the file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private UFF58 GetNewUff(string filename, Signal signal, int dataCount)
        {
            // The caller must call WriteDataHeader, then WriteData for each chunk, then
            // CloseStreamWriter. The fields match those set by CreateUffFile except for how xZero
            // is found.
            int nType = signal.GetSignalType();
            int funType = GetUFFunctionType(nType);
            UFF58 uffWriter = new UFF58();
            uffWriter.init();

            uffWriter.SetFileName(filename, false);
            uffWriter.SetFunctionType(funType);

            string txtName = signal.GetName();
            int ID = 0; int dir = 0;
            dir = GetUFFDirectionType(0, dir);
            ID = signal.GetMacChnID() + 1;
            uffWriter.SetResNodeInfo(ID, dir, txtName);

            int nDataType = GetUFFOrdinateDataType(nType);
            uffWriter.SetDataType(nDataType);
            uffWriter.SetDataCount(dataCount);

            double xZero;
            float sampleFreq;

            // Same x increment as in CreateUffFile: rate over block size for block series,
            // otherwise one over the rate.
            if (signal.IsBlcokSerial())
            {
                sampleFreq = signal.GetSampleFreq() / signal.GetAnalysisBlockSize();
            }
            else
            {
                sampleFreq = (float)(1d / signal.GetSampleFreq());
            }

            // Only absolute time asks for a real x start.
            xZero = 0;
            if (!m_ExportParam.IsRelativeTime)
            {
                double[] dataYY = null;
                double[] dataXX = null;
                // A short probe read from m_StartTime over one increment supplies the first x
                // value, and an empty probe leaves 0. This runs for each writer made, so peak and
                // valley writers each make their own GetExportData call.
                long nExportCount = GetExportData(signal, m_InstantIndex, m_YellowLinePos, m_StartTime, m_StartTime + sampleFreq, out dataYY, out dataXX);
                if (nExportCount > 0)
                {
                    xZero = dataXX[0];
                }
            }

            uffWriter.SetDataInfo(1, sampleFreq, xZero, 0);

            int nAxisDataType;
            // Same abscissa choice as in CreateUffFile: 20 with 4095 or 17 with 4096 for time or
            // stat series, and 18 with 4097 for all others.
            if (signal.IsTimeSerial() == true || signal.IsStatSerial() == true)
            {
                if (m_ExportParam.IsRelativeTime == true)
                {
                    nAxisDataType = 20;
                    txtName = ObdeVio.MultiLanguage.GetText(4095);
                }
                else
                {
                    nAxisDataType = 17;
                    txtName = ObdeVio.MultiLanguage.GetText(4096);
                }
            }
            else
            {
                nAxisDataType = 18;
                txtName = ObdeVio.MultiLanguage.GetText(4097);
            }

            // abscissa label
            uffWriter.SetAxisDataType(nAxisDataType, 0);
            uffWriter.SetLabel(txtName, 0);
            ////abscissa unit
            uffWriter.SetUnitsLabel(GetUnit(signal.GetXUnit()), 0);

            //////ordinate   bit type
            int nOrdinateType = GetUFFOrdinateDataType(nType);
            uffWriter.SetAxisDataType(nOrdinateType, 1);
            //ordinate  label
            uffWriter.SetLabel(signal.GetName(), 1);
            //// amplitude unit
            string Aunit = GetUnit(signal.GetUnit());
            uffWriter.SetUnitsLabel(Aunit, 1);

            // channel   label
            uffWriter.SetAxisDataType(0, 2);
            uffWriter.SetLabel("NONE", 2);
            //// channel  unit
            uffWriter.SetUnitsLabel("NONE", 2);

            // Axis 3, like axis 2, gets type 0 with NONE as label and unit.
            uffWriter.SetAxisDataType(0, 3);
            uffWriter.SetLabel("NONE", 3);
            uffWriter.SetUnitsLabel("NONE", 3);

            // Returned open and still empty; the caller owns writing the header and closing it.
            return uffWriter;
        }
        #endregion
    }
}
