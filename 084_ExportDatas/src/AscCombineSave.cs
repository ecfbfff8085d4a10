/*
 * Writes every selected channel into one shared text file. SaveData passes the work to SaveToText,
 * which writes the header once and splits the range into blocks sized by GetInfo for all channels
 * together. For each block it reads the next piece of every channel with PickData and keeps each
 * channel's read position in a dictionary keyed by serial number. It then merges the pieces with
 * FillData and writes them through WriteData2File. The result is 0 on success, 2 when every
 * channel was empty in every block, 3 on an exception, 4 on cancel (the file is deleted) and 10
 * when CheckFileSizeLimit stops the export.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Algorithm;
using ObdeVio;
using ExportDataPlugin;
using ExportDatas.Source.PickData;
using ViewControl;
namespace ExportDatas
{
    /// <summary>
    /// 组合文件导出
    /// </summary>
    internal class AscCombineSave : AscSave
    {
        public AscCombineSave(){}

        /// <summary>
        /// 保存所有数据，组合文件
		/// 所有的通道保存一个文件
        /// </summary>
        protected override int SaveData(long dataCount, StrList fns = null)
        {
            return SaveToText(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        private int SaveToText(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int res = 0;
            int nStep = 100 / m_SignalCount;

            Signal F = m_Signals[0];

            //文件头写入
            int nFileCount;
            int recordCount;
            // GetInfo is given the first signal, the channel count and the total count, and it
            // fills in the block count and the records per block used by the loop below.
            GetInfo(F, m_Signals.Count, dataCount, out nFileCount, out recordCount);
            StreamWriter stream = null;

            try
            {
                StatPosition[] aPos = new StatPosition[0];
                KeyValueList[] info = new KeyValueList[m_Signals.Count];
                for (int i = 0; i < m_Signals.Count; ++i)
                {
                    info[i] = new KeyValueList();
                }

                // 先将每个通道保存上次数据的截至位置
                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                // Every channel starts at the sample that matches the start time at the first
                // signal's rate, for example 1000 Hz and a start of 2.5 s give position 2500.
                long dataStartPos = (long)(F.GetSampleFreq() * m_StartTime);
                m_Signals.ForEach(delegate(Signal signal) 
                {
                    // Dictionary.Add throws on a repeated serial number, and the catch below then
                    // turns that into result 3.
                    lastPoses.Add(signal.GetSerialNumber(), dataStartPos);
                });

                // The header is written once, before any block, and the name is reported through
                // fns only after the stream exists.
                stream = BuildAscHeader(m_FileName, F, m_InstantIndex);
                if (fns != null) fns.Add(m_FileName);

                // Each pass handles one block of records, and every block goes to the same stream.
                for (int nFile = 1; nFile <= nFileCount; nFile++)
                {
                    // On cancel the partly written file is closed and removed before returning 4,
                    // so no truncated export is left behind.
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        //关闭文件
                        CloseStream(stream);
                        File.Delete(m_FileName);
                        return 4;
                    }
					//导出数据
                    List<double> yDes = new List<double>();
                    double[] xDesData = null;
                    double[] yDesData = null;
                    // maxCount starts at zero, so the first channel that returns data supplies the
                    // X column, and a longer channel replaces it.
                    long maxCount = 0;
                    double[] maxXData = new double[maxCount];
                    List<long> recordCounts = new List<long>();

                    for (int i = 0; i < m_Signals.Count; i++)
                    {
                        Signal F1 = m_Signals[i];
                        var temp = info[i];
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            CloseStream(stream);
                            File.Delete(m_FileName);
                            return 4;
                        }
                        long readCount;
                        if (!F1.IsBlcokSerial())
                        {
                            // Time and stat channels read full blocks and only the last block
                            // reads the remainder, for example 2500 records in blocks of 1000 give
                            // a last read of 500. Block-serial channels request the whole count at
                            // once.
                            if (nFile == nFileCount) readCount = dataCount % recordCount;
                            else readCount = recordCount;
                        }
                        else
                            readCount = dataCount;
                        
                        long dataPos = lastPoses[F1.GetSerialNumber()];

                        // dataPos goes in by ref and the moved value is stored back after the
                        // call, so the next block of this channel continues where this one
                        // stopped.
                        long nGetData = PickData(F1, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref dataPos, readCount, out yDesData, out xDesData);
                        // Counts are added in channel order, empty channels included, because
                        // FillData pairs them with the concatenated values.
                        recordCounts.Add(nGetData);
                        if (nGetData > maxCount)
                        {
                            maxCount = nGetData;
                            maxXData = xDesData;
                        }

                        lastPoses[F1.GetSerialNumber()] = dataPos;

                        // The empty check has to come before Average, which throws on an empty
                        // sequence. Each empty channel-block pair raises res by one.
                        if (yDesData.Length == 0)
                        {
                            res++; continue;
                        }

                        temp.Add(new KeyValue
                        {
                            Key = yDesData.Length.ToString(),
                            Value = yDesData.Average().ToString()
                        });

                        if (aPos.Length > i)
                        {
                            StatPosition aP = aPos[i];
                            //处理每一个数据的统计信息，最大值最小值，均值，均方，均方根等
                            SetMaxMin(yDesData, xDesData, ref aP, null);
                        }

                        // Channel values are appended one after another, so yDes holds channel 0's
                        // block, then channel 1's block, and so on.
                        yDes.AddRange(yDesData);
                    }

                    // Without source output the blocks are still read so that positions and counts
                    // move on, but nothing is written and the progress bar is not updated.
                    if (bOutPutSourceData)
                    {
                        double[] yAllDesData;
                        // FillData takes the concatenated values, the longest block length and
                        // each channel's count, and returns the single array that is written
                        // together with maxCount and the channel count.
                        FillData(yDes, maxCount, recordCounts, out yAllDesData);

                        yDes = null;
                        if (yAllDesData.Length > 0)
                        {
                            //检查文件大小
                            if (CheckFileSizeLimit(ref stream))
                            {
                                // A size-limit stop ends the whole export with 10.
                                return 10;
                            }

                            WriteData2File(stream, yAllDesData, maxXData, null, maxCount, m_SignalCount, F);
                            yAllDesData = null;
                            xDesData = null;
                        }
                        // The bar shows the share of blocks finished before this one, for example
                        // block 3 of 4 shows 50.
                        ProgressBarUtil.DisplayProcessBar((int)(((nFile - 1) / (double)nFileCount) * 100), MultiLanguage.GetText(4086));//导出数据
                    }
                }

                //写统计数据
                for (int i = 0; i < m_Signals.Count; i++)
                {
                    if (aPos.Length > i)
                    {
                        GetStatValue(ref aPos[i], m_Signals[i], info[i], nFileCount, dataCount, recordCount);
                        //将最大值，最小值... 写到文件中
                        WriteBackStatValue(stream, m_Signals[i], aPos[i], false);
                    }
                }

                // The hardware config file is read only after the data is written. When
                // IsSingleExtraTrig is 1, a blank line and an END line close the file.
                ObdeVio.CommonIniFile pDataFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                bool isSingleExtraTrig = pDataFile.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;
                if (isSingleExtraTrig)
                {
                   stream.WriteLine("");
                   stream.WriteLine("END");
                }

                //关闭文件
                CloseStream(stream);

                // res counts empty channel-block pairs, so 2 is returned only when all of them
                // were empty, for example 6 of 6 with 3 channels and 2 blocks. Partial emptiness
                // still returns 0.
                if (res == (m_SignalCount * nFileCount))
                {
                    res = 2;
                }
                else
                {
                    res = 0;
                }
                return res;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace, the stream is closed, and 3 is
                // returned.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                CloseStream(stream);
                return 3;
            }
        }

    }
}
