/*
 * Writes each selected signal to text files, or hands the whole export to the ASC writer when the
 * extension is .asc. Per signal it opens a source file, plus peak and valley files when those
 * options are set, reads the chosen time span block by block through PickData, writes each block
 * and tracks extremes and block means. After the blocks it computes the statistics, writes them
 * back and closes the writers. The result is an error count, or 4 on cancel.
 */
using System;
using System.Linq;
using ObdeVio;
using ExportDatas.Source.ReadData;

namespace ExportDatas
{
    /// <summary>
    /// 自定义分割符f
    /// </summary>
    class TextSplitSave : TextSave
    {
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        protected override int SaveData(long dataCount, StrList fns = null)
        {
            // The test ignores case, so .ASC and .Asc take the ASC path too.
            if (m_FileExt.Equals(".asc", StringComparison.CurrentCultureIgnoreCase))
            {
                return SaveAsAsc();
            }
            
           return SaveToText(m_ExportParam.m_IsOutPutSourceData, fns);
        }

        /// <summary>
        /// 保存为文本文件
        /// </summary>
        protected int SaveToText(bool bOutPutSourceData, StrList fns = null)
        {
            int nErrorCount = 0;

            // Integer share of the bar per signal, so 3 signals give 33; m_SignalCount must be
            // non-zero or the division throws.
            int oneProcessPercent = 100 / m_SignalCount;
            // The files written for the signals, the only ones a cancel removes.
            StrList files = new StrList();
            foreach (Algorithm.Signal signal in m_Signals)
            {
                m_IsFirst = true;

                StatPosition statPos;
                StatPosition statPosPeak;
                StatPosition statPosValley;
                KeyValueList fileMean;

                // Fresh statistics and mean list for each signal, so nothing carries over from the
                // previous one.
                statPos = new StatPosition();
                statPosPeak = new StatPosition();
                statPosValley = new StatPosition();
                fileMean = new KeyValueList();

                string strSignalName;

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    // A cancel between signals removes the files this export wrote, including files
                    // already finished, and returns 4; other files under m_FileName stay.
                    foreach (string file in files)
                    {
                        System.IO.File.Delete(file);
                    }
                    return 4;
                }

                string[] strArrChannelKey = null;

                //刷新进度条
                strSignalName = GetFileNameBySignal(signal, "");

                System.IO.StreamWriter swSource = null, swPeakSource = null, swValleySource = null;
                //**************stream 输出原始数据******************
                StatPosition[] statPostionArray;
                // Opens the source file and writes its header; only the first returned position is
                // kept, for the later statistics write-back. The path goes to both the cleanup
                // list and the caller's list.
                swSource = BuildTextHeader(strSignalName, signal, m_InstantIndex, false, out statPostionArray);
                statPos = statPostionArray[0];
                files.Add(strSignalName);
                if (fns != null)
                    fns.Add(strSignalName);

                //创建峰值文件
                if (m_ExportParam.IsSaveTopValue)
                {
                    strSignalName = GetFileNameBySignal(signal, "_peak");
                    swPeakSource = BuildTextHeader(strSignalName, signal, m_InstantIndex, true, out statPostionArray);
                    statPosPeak = statPostionArray[0];
                    files.Add(strSignalName);
                    if (fns != null)
                        fns.Add(strSignalName);
                }

                //创建谷值文件
                if (m_ExportParam.IsSaveLowValue)
                {
                    strSignalName = GetFileNameBySignal(signal, "_vally");
                    swValleySource = BuildTextHeader(strSignalName, signal, m_InstantIndex, true, out statPostionArray);
                    statPosValley = statPostionArray[0];
                    files.Add(strSignalName);
                    if (fns != null)
                        fns.Add(strSignalName);
                }

                //总长度
                long dbDataSum = (long)(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                long startPos = (long)(signal.GetSampleFreq() * m_StartTime);

                //分批处理
                int blocakNum = 1, serialLen = 1024;
                // GetInfo sets the block count and length; the initial 1 and 1024 are overwritten
                // because these are out arguments.
                GetInfo(signal, 1, dbDataSum, out blocakNum, out serialLen);

                // A single block shows the signal's share at once; several blocks reset the bar
                // and advance it per block below.
                if (blocakNum == 1)
                    ProgressBarUtil.DisplayProcessBar(oneProcessPercent, signal.GetName());
                else
                    ProgressBarUtil.ResetProcessBar();

                try
                {
                    for (int i = 1; i <= blocakNum; ++i)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            // A cancel inside the block loop closes the writers and returns 4
                            // without deleting the folder.
                            CloseStream(swSource);
                            CloseStream(swPeakSource);
                            CloseStream(swValleySource);
                            return 4;
                        }

                        long dbDataCount;

                        // Ordinary signals read serialLen per block and the remainder last: if
                        // GetInfo gives 2 blocks of 1024 for 2001 samples, block 1 reads 1024 and
                        // block 2 reads 2001 % 1024 = 977. Block-serial signals ask for the whole
                        // total on each pass.
                        if (!signal.IsBlcokSerial())
                        {
                            if (i == blocakNum)
                            {
                                dbDataCount = dbDataSum % serialLen;
                            }
                            else
                            {
                                dbDataCount = serialLen;
                            }
                        }
                        else
                        {
                            dbDataCount = dbDataSum;
                        }

                        // startPos goes to PickData by ref and this loop never changes it, so
                        // moving from block to block rests on PickData.
                        double[] gColYData = null;
                        double[] gColXData = null;

                        //读取数据
                        long rtnDataCount = PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine,
                            ref startPos, dbDataCount, out gColYData, out gColXData);

                        // An empty read counts one error and skips only this block; the remaining
                        // blocks are still read.
                        if (rtnDataCount == 0 || gColYData.Length == 0)
                        {
                            nErrorCount += 1; //记录下错误次数
                            continue;
                        }

                        //保存文件平均值
                        fileMean.Add(new KeyValue() { Key = rtnDataCount.ToString(), Value = gColYData.Average().ToString() });

                        // For tunnel signals the channel names come from the SignalNameList
                        // parameter and the row count becomes a third of the array length, so 300
                        // values give 100 rows; extremes are tracked only for other signals.
                        if (signal.GetSignalType() == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TUNNEL)
                        {
                            object name;
                            signal.GetParamValue("SignalNameList", null, out name);
                            strArrChannelKey = (string[])name;
                            rtnDataCount = gColYData.Length / 3;
                        }
                        else
                        {
                            SetMaxMin(gColYData, gColXData, ref statPos, null);
                        }

                        //判断文件是否大于最大设置 2G 或者设置大小
                        if (CheckFileSizeLimit(ref swSource))
                        {
                            // A size limit sets the result to 10, replacing the count so far, and
                            // leaves the block loop; the statistics below are still written and
                            // the next signal still runs.
                            nErrorCount = 10;
                            break;
                        }

                        //保存ChartSource数据
                        if (bOutPutSourceData)
                        {
                            WriteData2File(swSource, gColYData, gColXData, null, rtnDataCount, 1, signal, strArrChannelKey);
                            if (m_ExportParam.IsSaveTopValue)
                            {
                                if (CheckFileSizeLimit(ref swPeakSource))
                                {
                                    nErrorCount = 10;
                                    break;
                                }

                                WritePVData2File(swPeakSource, gColYData, gColXData, signal, statPosPeak, true);
                            }

                            if (m_ExportParam.IsSaveLowValue)
                            {
                                if (CheckFileSizeLimit(ref swValleySource))
                                {
                                    nErrorCount = 10;
                                    break;
                                }
                                WritePVData2File(swValleySource, gColYData, gColXData, signal, statPosValley, false);
                            }

                            gColYData = null;
                            gColXData = null;
                            // Progress is taken before the current block counts, so block 3 of 4
                            // shows 50.
                            ProgressBarUtil.DisplayProcessBar((int)((i - 1) / (double)blocakNum * 100), signal.GetName());
                        }
                    }

                    // The block means, block count, total and block length feed the statistics,
                    // written back at the positions kept from BuildTextHeader.
                    GetStatValue(ref statPos, signal, fileMean, blocakNum, dbDataSum, serialLen);
                    WriteBackStatValue(swSource, signal, statPos, false);
                    if (m_ExportParam.IsSaveTopValue)
                    {
                        WriteBackStatValue(swPeakSource, signal, statPosPeak, true);
                    }

                    if (m_ExportParam.IsSaveLowValue)
                    {
                        WriteBackStatValue(swValleySource, signal, statPosValley, true);
                    }

                    // The statistics are written back only on this path, so an early return skips
                    // them.
                    CloseStream(swSource);
                    CloseStream(swPeakSource);
                    CloseStream(swValleySource);
                }
                catch (Exception ex)
                {
                    // An exception is logged, this signal's writers are closed and the next signal
                    // runs, without adding to the error count.
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    CloseStream(swSource);
                    CloseStream(swPeakSource);
                    CloseStream(swValleySource);
                    continue;
                }

            }
            // Empty blocks over all signals are summed here; a size limit resets the sum to 10 and
            // later empty blocks add to it.
            return nErrorCount;
        }

        /// <summary>
        /// Switches the shared export settings to semicolon fields and separator, copies the
        /// extension, and lets AscExport write everything; its error count is returned unchanged.
        /// </summary>
        protected int SaveAsAsc()
        {
            int errorCount = 0;
            AscExport asc = new AscExport();
            m_DataExport.m_Fmt = "{0};";
            m_DataExport.m_Fmt2 = "{0};";
            m_DataExport.m_Separator = ";";
            StrList strNames = new StrList();
            m_DataExport.m_FileExt = m_FileExt;
            errorCount = asc.SaveAsAsc(m_DataExport, strNames);
            return errorCount;
        }
    }
}
