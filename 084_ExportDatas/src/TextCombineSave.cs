/*
 * Writes the selected signals into one text file, reading them block by block. SaveData sends .asc
 * targets to AscExport with semicolon separators. Signals of type 32 go to SaveCanText, which
 * groups them by message name and writes each group with a CAN header. All other signals go to
 * SaveToText. Both text paths use the same loop: in each block, every signal is read from where it
 * stopped last time, FillData merges the values and WriteData2File writes them. Afterwards the
 * per-block statistics are written back into header positions.
 */
using ObdeVio;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ExportDatas
{
    internal class TextCombineSave:TextSave
    {
        public TextCombineSave()
        {
        }
        
        protected override int SaveData(long dataCount, StrList fns = null)
        {
            // The extension is compared ignoring case, so ".ASC" also takes the ASC path.
            if (m_FileExt.Equals(".asc", StringComparison.CurrentCultureIgnoreCase))
            {
                return SaveAsAsc();
            }
            else
            {
                // Only the first signal's type decides which path the whole list takes.
                if (this.m_Signals[0].GetSignalType() == 32)
                {
                    return SaveCanText(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
                }
                return SaveToText(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
            }
            
        }
        /// <summary>
        /// Returns 0, ER_NoData, ER_Cancel, ER_FileSizeExceedLimit or ER_UnKow. An exception
        /// returns at once, so any remaining groups are not written.
        /// </summary>
        private int SaveCanText(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            // Groups keep the order in which their signals appear in m_Signals.
            Dictionary<string, List<Algorithm.Signal>> signalsDict = new Dictionary<string, List<Algorithm.Signal>>();
            foreach (Algorithm.Signal s in m_Signals)
            {
                string strMsgName = s.StrMessageName();
                if (!signalsDict.Keys.Contains(strMsgName))
                {
                    signalsDict.Add(strMsgName, new List<Algorithm.Signal>());
                }
                signalsDict[strMsgName].Add(s);
            }

            int resultCode = 0;

            foreach (KeyValuePair<string, List<Algorithm.Signal>> pair in signalsDict)
            {
                if (pair.Value.Count == 0)
                {
                    continue;
                }

                List<Algorithm.Signal> signalGroup = pair.Value;
                Algorithm.Signal mFirst = pair.Value[0];
                int count = pair.Value.Count;
                int step = 100 / count;
                int noData = 0;
                int blockCount; int dataPerBlock; 
                // GetInfo splits dataCount into blockCount blocks of dataPerBlock samples, based
                // on the group's first signal and its size.
                GetInfo(mFirst, signalGroup.Count, dataCount, out blockCount, out dataPerBlock);
                StreamWriter sw = null;
                try
                {
                    StatPosition[] statPositions = new StatPosition[0];
                    // One list per signal collects each block's sample count and average, and
                    // GetStatValue combines them later.
                    KeyValueList[] noCanFrameList = new KeyValueList[signalGroup.Count];
                    for (int xx = 0; xx < signalGroup.Count; xx++)
                    {
                        noCanFrameList[xx] = new KeyValueList();
                    }

                    // Read positions are keyed by serial number and all start at the first
                    // signal's window start sample. A duplicate serial number makes Add throw,
                    // which ends in ER_UnKow.
                    Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                    long dataStartPos = (long)(mFirst.GetSampleFreq() * m_StartTime);
                    signalGroup.ForEach((F) => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });

                    // statPositions records the header slots that WriteBackStatValue fills after
                    // all blocks are read.
                    sw = BuildCANHeader(m_FileName, signalGroup, m_InstantIndex, false, out statPositions);
                    // fns receives the target file name so the caller can list the files written.
                    if (fns != null) {
                        fns.Add(m_FileName);
                    }
                    
                    KeyValueList curNoCanFrameList = null;

                    for (int partNumber = 1; partNumber <= blockCount; partNumber++)
                    {
                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            CloseStream(sw);
                            File.Delete(m_FileName);
                            return (int)Algorithm.ExportResult.ER_Cancel;
                        }

                        List<double> oneDataList = new List<double>();

                        double[] xData = null;
                        double[] yData = null;
                        long maxDataLength = 0;
                        // realXData starts empty. It is then replaced by the second out array of
                        // whichever signal returned the most samples, and that array supplies the
                        // time column for the rows.
                        double[] realXData = new double[maxDataLength];

                        List<long> readDataLengths = new List<long>();

                        for(int xx=0; xx<signalGroup.Count; xx++)
                        {
                            Algorithm.Signal signal = signalGroup[xx];
                            curNoCanFrameList = noCanFrameList[xx];

                            if (ProgressBarUtil.m_IsExportCanceled)
                            {
                                CloseStream(sw);
                                File.Delete(m_FileName);
                                return (int)Algorithm.ExportResult.ER_Cancel;
                            }

                            long readDataLength = 0;
                            // For a non-block-serial first signal, the last block reads the
                            // remainder. For example, with dataCount 250001, dataPerBlock 100000
                            // and 3 blocks, the reads are 100000, 100000 and 50001. Block-serial
                            // data reads the full dataCount in every block.
                            if (!mFirst.IsBlcokSerial())
                            {
                                if (partNumber == blockCount)
                                {
                                    readDataLength = dataCount % dataPerBlock;
                                }
                                else
                                {
                                    readDataLength = dataPerBlock;
                                }
                            }
                            else
                            {
                                readDataLength = dataCount;
                            }

                            long lastPos = lastPoses[signal.GetSerialNumber()];
                            long realDataLength = PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref lastPos, readDataLength, out xData, out yData);

                            readDataLengths.Add(realDataLength);
                            if (realDataLength > maxDataLength)
                            {
                                maxDataLength = realDataLength;
                                realXData = yData;
                            }
                            lastPoses[signal.GetSerialNumber()] = lastPos;

                            // noData counts the signal reads, one per signal per block, that
                            // returned no samples.
                            if (xData.Length == 0)
                            {
                                noData++;
                                continue;
                            }
                            else
                            {
                                // The key is the sample count of this block and the value is its
                                // average, both as text.
                                curNoCanFrameList.Add(new KeyValue() { Key = xData.Length.ToString(), Value = xData.Average().ToString() });
                                if (statPositions.Length > xx)
                                {
                                    StatPosition st = statPositions[xx];
                                    SetMaxMin(xData, yData, ref st);
                                }
                                // Values are appended signal after signal, and readDataLengths
                                // tells FillData where each signal's part ends.
                                oneDataList.AddRange(xData);
                            }
                        }//for end

                        // With source-data output off, blocks are still read so the statistics are
                        // collected, but no rows are written and the progress bar is not updated.
                        if (bOutPutSourceData)
                        {
                            double[] fullData;
                            FillData(oneDataList, maxDataLength, readDataLengths, out fullData);
                            oneDataList = null;
                            if (fullData.Length > 0)
                            {
                                // Stops the export with ER_FileSizeExceedLimit when
                                // CheckFileSizeLimit reports true.
                                if (this.CheckFileSizeLimit(ref sw))
                                {
                                    return (int)Algorithm.ExportResult.ER_FileSizeExceedLimit;
                                }

                                // count, the number of signals in the group, is passed as the
                                // column count.
                                WriteData2File(sw, fullData, realXData, null, maxDataLength, count, mFirst);
                                fullData = null;
                                yData = null;
                            }//if end

                            // Progress counts the blocks finished before this one, so block 2 of 4
                            // shows 25.
                            ProgressBarUtil.DisplayProcessBar((int)((partNumber - 1) / (double)blockCount * 100.0), MultiLanguage.GetText(IDS.IDS_Exporting));
                        }
                    }//for end                   

                    for (int index = 0; index < signalGroup.Count; index++)
                    {
                        if (statPositions.Length > index)
                        {
                            // Combines each signal's per-block entries into final statistics and
                            // writes them into that signal's header slot.
                            GetStatValue(ref statPositions[index], signalGroup[index], noCanFrameList[index], blockCount, dataCount, dataPerBlock);
                            WriteBackStatValue(sw, signalGroup[index], statPositions[index], false);
                        }
                    }

                    ObdeVio.CommonIniFile commonFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                    // When the hardware configuration has IsSingleExtraTrig = 1 under
                    // SystemParameter, a blank line and END close the file.
                    bool bExtraTrigSign = commonFile.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;
                    if (bExtraTrigSign)
                    {
                        sw.WriteLine("");
                        sw.WriteLine("END");
                    }
                    CloseStream(sw);

                    // True only when every signal in every block returned nothing. resultCode is
                    // never reset, so a later group with data keeps ER_NoData.
                    if (noData == count * blockCount)
                    {
                        resultCode = (int)Algorithm.ExportResult.ER_NoData;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    CloseStream(sw);
                    return (int)Algorithm.ExportResult.ER_UnKow;
                }
            }//for end
            return resultCode;
        }

        /// <summary>
        /// Runs the same block loop over all signals, with a header built from the first signal
        /// alone. Unlike the CAN path, it checks block-serial mode per signal. Returns ER_OK or
        /// ER_NoData, or the cancel, size-limit and exception codes.
        /// </summary>
        private int SaveToText(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int noData = 0;

            Algorithm.Signal mFirst = m_Signals[0];
            int step = 100 / m_SignalCount;

            int blockCount; int dataPerBlock; 
            GetInfo(mFirst, m_Signals.Count, dataCount, out blockCount, out dataPerBlock);
            StreamWriter sw = null;
            try
            {
                StatPosition[] statPositions = new StatPosition[0];
                KeyValueList[] noCanFrameList = new KeyValueList[m_Signals.Count];
                for (int xx = 0; xx < m_Signals.Count; xx++)
                {
                    noCanFrameList[xx] = new KeyValueList();
                }

                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                long dataStartPos = (long)(mFirst.GetSampleFreq() * m_StartTime);
                m_Signals.ForEach((F) => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });

                sw = BuildTextHeader(m_FileName, mFirst, m_InstantIndex, false, out statPositions);
                if (fns != null)
                {
                    fns.Add(m_FileName);
                }
                KeyValueList curNoCanFrameList = null;

                for (int partNumber = 1; partNumber <= blockCount; partNumber++)
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        CloseStream(sw);
                        File.Delete(m_FileName);
                        return (int)Algorithm.ExportResult.ER_Cancel;
                    }

                    List<double> oneDataList = new List<double>();

                    double[] xData = null;
                    double[] yData = null;
                    long maxDataLength = 0;
                    double[] realXData = new double[maxDataLength];
                    List<long> readDataLengths = new List<long>();

                    for (int xx = 0; xx < m_Signals.Count; xx++)
                    {
                        Algorithm.Signal signal = m_Signals[xx];
                        curNoCanFrameList = noCanFrameList[xx];

                        if (ProgressBarUtil.m_IsExportCanceled)
                        {
                            CloseStream(sw);
                            File.Delete(m_FileName);
                            return (int)Algorithm.ExportResult.ER_Cancel;
                        }
                    
                        long readDataLength = 0;
                        if (!signal.IsBlcokSerial())
                        {
                            if (partNumber == blockCount)
                            {
                                readDataLength = dataCount % dataPerBlock;
                            }
                            else
                            {
                                readDataLength = dataPerBlock;
                            }
                        }
                        else
                        {
                            readDataLength = dataCount;
                        }

                            long lastPos = lastPoses[signal.GetSerialNumber()];
                            long realDataLength =PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref lastPos, readDataLength, out xData, out yData);
                            readDataLengths.Add(realDataLength);
                            if (realDataLength > maxDataLength)
                            {
                                maxDataLength = realDataLength;
                                realXData = yData;
                            }
                        
                            lastPoses[signal.GetSerialNumber()] = lastPos;
                        if (xData.Length == 0)
                        {
                            noData++;
                            continue;
                        }
                        else
                        {
                            curNoCanFrameList.Add(new KeyValue() { Key = xData.Length.ToString(), Value = xData.Average().ToString() });
                            if (statPositions.Length > xx)
                            {
                                StatPosition st = statPositions[xx];
                                SetMaxMin(xData, yData, ref st);
                            }

                            oneDataList.AddRange(xData);
                        }
                    }//for end

                    if (bOutPutSourceData)
                    {
                        double[] fullData;
                        FillData(oneDataList, maxDataLength, readDataLengths, out fullData);

                        oneDataList = null;
                        if (fullData.Length > 0)
                        {
                            if (this.CheckFileSizeLimit(ref sw))
                            {
                                return (int)Algorithm.ExportResult.ER_FileSizeExceedLimit;
                            }
                            WriteData2File(sw, fullData, realXData, null, maxDataLength, m_SignalCount, mFirst);
                            fullData = null;
                            yData = null;
                        }
                        ProgressBarUtil.DisplayProcessBar((int)((partNumber - 1) / (double)blockCount * 100.0), MultiLanguage.GetText(IDS.IDS_Exporting));
                    }
                }//for end                   

                for (int xx = 0; xx < m_Signals.Count; xx++)
                {
                    if (statPositions.Length > xx)
                    {
                        GetStatValue(ref statPositions[xx], m_Signals[xx], noCanFrameList[xx], blockCount, dataCount, dataPerBlock);
                        WriteBackStatValue(sw, m_Signals[xx], statPositions[xx], false);
                    }
                }
                ObdeVio.CommonIniFile commonFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                bool bExtraTrigSign = commonFile.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;
                if (bExtraTrigSign)
                {
                    sw.WriteLine("");
                    sw.WriteLine("END");
                }
                CloseStream(sw);

                // Every signal was empty in every block.
                if (noData == m_SignalCount * blockCount)
                {
                    noData = (int)Algorithm.ExportResult.ER_NoData;
                }
                else
                {
                    noData = (int)Algorithm.ExportResult.ER_OK;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                CloseStream(sw);
                return (int)Algorithm.ExportResult.ER_UnKow;
            }
            return noData;
        }
        /// <summary>
        /// Sets semicolon formats and the separator on the shared m_DataExport, copies this
        /// extension to it, and runs the ASC export. Those settings remain on m_DataExport
        /// afterwards, and the written file names are gathered in d.
        /// </summary>
        protected int SaveAsAsc()
        {
            int noData = 0;
            AscExport ascExport = new AscExport();
            m_DataExport.m_Fmt = "{0};";
            m_DataExport.m_Fmt2 = "{0};";
            m_DataExport.m_Separator = ";";
            StrList d = new StrList();
            m_DataExport.m_FileExt = this.m_FileExt;
            noData = ascExport.SaveAsAsc(m_DataExport, d);

            return noData;
        }
    }
}
