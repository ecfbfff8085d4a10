/*
 * Writes each channel to its own text file, with optional extra peak and valley files that are
 * built from the same blocks. For each channel the code writes the headers, recomputes the sample
 * count from the time range, reads the data in blocks through PickData and writes each block, and
 * records the max/min statistics for most signal types. Every name it creates goes into a local
 * list, so a cancel can delete exactly those files. An exception inside one channel is logged and
 * the loop moves on to the next channel. The returned value counts empty blocks over all channels,
 * is set to 10 when a size limit ends a channel, and is 4 on cancel.
 */
using System;
using System.Linq;
using System.Windows;
using ObdeVio;
using Algorithm;
using ExportDataPlugin;
using System.IO;
using ExportDatas.Source.PickData;
using ViewControl;
namespace ExportDatas
{
    /// <summary>
    /// 分离方式导出
    /// </summary>
    internal class AscSplitSave : AscSave
    {
        protected override int SaveData(long dataCount, StrList fns = null)
        {
            return SaveToAsc(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        protected int SaveToAsc(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int res = 0;
            int nStep = 100 / m_SignalCount;
            // The files written for the channels, the only ones a cancel removes.
            StrList files = new StrList();
            foreach (Signal F in m_Signals)
            {
                // m_IsFirst is set again before each channel's writes, so every file starts from
                // the same state.
                m_IsFirst = true;
                //最大值和最小值的位置信息
                StatPosition SPos = new StatPosition();
                StatPosition SPosTop = new StatPosition();
                StatPosition SPosVally = new StatPosition();

                KeyValueList info = new KeyValueList();
                string[] aSignalNameList = null;

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    // The files this export wrote are removed on cancel, and other files under
                    // m_FileName stay.
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                    return 4;
                }

                //文件头写入
                string filename = GetFileNameBySignal(F, "");
                StreamWriter stream = null;
                StreamWriter streamTop = null;
                StreamWriter streamVally = null;

                stream = BuildAscHeader(filename, F, m_InstantIndex);
                files.Add(filename);
                if (fns != null) fns.Add(filename);

                if (m_ExportParam.IsSaveTopValue)
                {
                    filename = GetFileNameBySignal(F, "_peak");
                    streamTop = BuildAscHeader(filename, F, m_InstantIndex);
                    files.Add(filename);
                    if (fns != null) fns.Add(filename);
                }

                if (m_ExportParam.IsSaveLowValue)
                {
                    filename = GetFileNameBySignal(F, "_vally");
                    streamVally = BuildAscHeader(filename, F, m_InstantIndex);
                    files.Add(filename);
                    if (fns != null) fns.Add(filename);
                }

                // The incoming dataCount is replaced per channel and both ends are included, for
                // example 1000 Hz over 0 to 2 s gives 2001 samples.
                dataCount = (long)(F.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                //应该从哪里开始拾据记录数
                long nLastDataPos = (long)(F.GetSampleFreq() * m_StartTime);
                //文件数
                int nFileCount = 1;
                //每个文件记录数
                int nRecordCount = 1024;

                // GetInfo, given one channel, overwrites the 1 and 1024 defaults with this
                // channel's block count and block size.
                GetInfo(F, 1, dataCount, out nFileCount, out nRecordCount);

                // A single block shows a fixed step of 100 divided by the channel count (25 for
                // four channels) with the channel name. Several blocks reset the bar and report
                // per block instead.
                if (nFileCount == 1)
                {
                    ProgressBarUtil.DisplayProcessBar(nStep, F.GetName());
                }
                else
                {
                    ProgressBarUtil.ResetProcessBar();
                }

                try
                {
                    for (int nFile = 1; nFile <= nFileCount; nFile++)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            // Cancelling inside the block loop closes this channel's streams
                            // and returns.
                            CloseStream(stream);
                            CloseStream(streamTop);
                            CloseStream(streamVally);
                            return 4;
                        }

                        if (!F.IsBlcokSerial())
                        {
                            // Only the last block shrinks to the remainder, for example 2001
                            // samples in blocks of 1024 leave 977. Block-serial signals take
                            // everything in one read.
                            if (nFile == nFileCount) nRecordCount = (int)(dataCount % nRecordCount);
                        }
                        else
                            nRecordCount = (int)dataCount;
                        double[] yDesData = null;
                        double[] xDesData = null;
                        //导出数据
                        long nGetData = PickData(F, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref nLastDataPos, nRecordCount, out yDesData, out xDesData);

                        //需要导出的数据，头文件中要保存 

                        if (nGetData == 0 || yDesData.Length == 0)
                        {
                            // An empty block is counted and skipped before Average, which would
                            // throw on an empty array.
                            res++; continue;
                        }

                        info.Add(new KeyValue
                        {
                            Key = nGetData.ToString(),
                            Value = yDesData.Average().ToString()
                        });

                        // For signal type 30 the channel names are read from the SignalNameList
                        // parameter and the values are treated as rows of three, for example 300
                        // values give 100 rows. No max/min is gathered for this type.
                        if (F.GetSignalType() == 30)
                        {
                            object oSignalName;
                            F.GetParamValue("SignalNameList", null, out oSignalName);
                            aSignalNameList = (string[])oSignalName;
                            oSignalName = null;
                            nGetData = yDesData.Length / 3;
                        }
                        else
                        {
                            // Other signal types update the running max/min positions in SPos with
                            // this block.
                            SetMaxMin(yDesData, xDesData, ref SPos, null);
                        }

                        //检查文件大小
                        if (CheckFileSizeLimit(ref stream))
                        {
                            // A size-limit stop ends only this channel's block loop. Its streams
                            // are closed after the loop and the next channel still runs.
                            res = 10;
                            break;
                        }
                        // Without source output the loop stops at the first non-empty block,
                        // leaving only the header in the file.
                        if (!bOutPutSourceData) { break; }

                        // The main file gets one column, plus the names when the signal is type 30
                        // (null otherwise).
                        WriteData2File(stream, yDesData, xDesData, null, nGetData, 1, F, aSignalNameList);

                        // The peak file uses the same block data, and WritePVData2File is told
                        // true for peaks and false for valleys.
                        if (m_ExportParam.IsSaveTopValue)
                        {
                            //检查文件大小
                            if (CheckFileSizeLimit(ref streamTop))
                            {
                                res = 10;
                                break;
                            }
                            if (!bOutPutSourceData) { break; }
                            //写峰值文件
                            WritePVData2File(streamTop, yDesData, xDesData, F, SPosTop, true);
                        }
                        if (m_ExportParam.IsSaveLowValue)
                        {
                            //检查文件大小
                            if (CheckFileSizeLimit(ref streamVally))
                            {
                                res = 10;
                                break;
                            }

                            if (!bOutPutSourceData) { break; }

                            //写谷值文件
                            WritePVData2File(streamVally, yDesData, xDesData, F, SPosVally, false);
                        }

                        yDesData = null;
                        xDesData = null;

                        // The bar shows the share of this channel's blocks finished before the
                        // current one.
                        ProgressBarUtil.DisplayProcessBar((int)(((nFile - 1) / (double)nFileCount) * 100), F.GetName());
                    }
                    //关闭文件
                    CloseStream(stream);
                    CloseStream(streamTop);
                    CloseStream(streamVally);
                }
                catch (Exception ex)
                {
                    // An exception is logged and this channel's streams are closed, but res is
                    // left unchanged and the loop continues with the next channel.
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    CloseStream(stream);
                    CloseStream(streamTop);
                    CloseStream(streamVally);
                }
            }

            return res;
        }

        public AscSplitSave()
        {

        }
    }
}
