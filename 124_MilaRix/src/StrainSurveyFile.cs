/*
 * Writes strain-survey export files: one data file and one time file for each distinct
 * m_SurveyIndex found in the inherited m_lstSampleEvent. GetSampleEvent groups the events by that
 * index, and each group keeps its events in their original order. Every public method rebuilds
 * this grouping and walks it. CraeteDataFileHeader creates any missing data files, AddSignalData
 * then fills the one file that matches a given path from a byte offset, and CreateTimeFile writes
 * the matching time files. Within each group, events are used from the front: a point event takes
 * one entry, and any other type takes that entry and the next one as a range.
 */
using System.Collections.Generic;
using System.IO;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// Valrolor StrainSurvey File Class
    /// </summary>
    class StrainSurveyFile : IValrolorFile
    {
        /// <summary>
        /// Joins the survey name and the index in file and time-file names. For example, index 3
        /// gives STRAINSURVEYFILENAME + "_3" + the suffix.
        /// </summary>
        private const string FILESPLIT = "_";
        public StrainSurveyFile(string rootPath)
            : base(rootPath)
        {

        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.ValrolorStrainSurvey;
            }
        }

        /// <summary>
        /// 根据路径得到数据文件夹
        /// </summary>
        /// <param name="rootPath">路径</param>
        /// <returns>存储数据的文件夹路径</returns>
        protected override string GetDataPath(string rootPath)
        {
            return Path.Combine(rootPath, ValrolorFolderName, NodeDefine.STRAINSURVEYFOLDERNAME);
        }

        /// <summary>
        /// 根据事件类型得到配对数
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <returns>数量</returns>
        protected override int GetPairCount(int eventType)
        {
            // Event types 7 and 12 are single points (1), type 8 gives 2, and every other type
            // gives 0. The walking loops only test for 1, so a type that returns 0 is treated like
            // a range and uses up two events.
            if (eventType == 7)
            {
                return 1;
            }
            else if (eventType == 8)
            {
                return 2;
            }
            else if (eventType == 12)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 得到m_SurveyIndex不重复的数量
        /// </summary>
        /// <returns>文件个数</returns>
        public override int GetDealFileCount()
        {
            // Counts the distinct survey indexes, which is the number of data files
            // CraeteDataFileHeader walks. For example, events with indexes 1, 1 and 4 give 2.
            return GetSampleEvent().Count;
        }

        /// <summary>
        /// 根据m_SurveyIndex的值得到存储文件名
        /// </summary>
        /// <param name="surveyIndex">surveyIndex</param>
        /// <returns>文件路径</returns>
        private string GetFilePathBySurveyIndex(int surveyIndex)
        {
            // AddSignalData compares this exact string with the caller's path, so the caller must
            // build its path the same way for a match.
            string filePath = Path.Combine(m_DataPath, NodeDefine.STRAINSURVEYFILENAME + FILESPLIT + surveyIndex.ToString() + FileSuffix);
            return filePath;
        }

        /// <summary>
        /// Creates the header of each missing data file. A file that already exists is kept as it
        /// is and only reported at 100 percent.
        /// </summary>
        public override void CraeteDataFileHeader(List<Signal> lstSignal, ref PercentItem wpfPercent)
        {
            Dictionary<int, List<SampleEvent>> dicOneToMore = GetSampleEvent();
            foreach (int surveyIndex in dicOneToMore.Keys)
            {
                // Cancellation is checked once per group, before its file is touched. Leaving the
                // loop still fires the finish event below.
                if (m_IsCancle)
                {
                    break;
                }
                string filePath = GetFilePathBySurveyIndex(surveyIndex);
                // Each group adds its own progress entry, which starts at 0 and is set to 100 once
                // the file exists.
                FileTipInfo FileTip = new FileTipInfo(Path.GetFileName(filePath), 0f);
                wpfPercent.m_DataFileTipInfo.m_lstFileTipInfo.Add(FileTip);
                if (File.Exists(filePath))
                {
                    FileTip.m_Percent = 100f;
                    this.CalPercentAndFireShowTip(wpfPercent);
                    continue;
                }
                string createPath = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(createPath))
                {
                    Directory.CreateDirectory(createPath);
                }
                List<SampleEvent> lstSampleEvent = new List<SampleEvent>(dicOneToMore[surveyIndex]);
                // The header is built from this group's events and the signal list. The stream is
                // closed at once because AddSignalData reopens the file later to add data.
                FileStream fs = CreateDataFileStream(filePath, lstSampleEvent, lstSignal);
                fs.Close();
                fs.Dispose();
                FileTip.m_Percent = 100f;
                this.CalPercentAndFireShowTip(wpfPercent);
            }
            this.FireDataFileFinishEvent();
        }

        /// <summary>
        /// Fills only the data file whose path equals clickFilePath. Starting at dataOffset, it
        /// writes this signal's samples at one position for each point event, or over a span for
        /// each pair of events. An exception while writing is swallowed, and the stream is still
        /// disposed in finally.
        /// </summary>
        public override void AddSignalData(bool isExist, Signal signal, string clickFilePath, long dataOffset)
        {
            Dictionary<int, List<SampleEvent>> dicOneToMore = GetSampleEvent();
            foreach (int surveyIndex in dicOneToMore.Keys)
            {
                string filePath = GetFilePathBySurveyIndex(surveyIndex);
                // Paths are compared as plain strings, so a path that differs in casing or
                // separators from the one GetFilePathBySurveyIndex builds matches no group.
                if (!File.Exists(filePath) || filePath != clickFilePath)
                {
                    continue;
                }
                List<SampleEvent> lstSampleEvent = new List<SampleEvent>(dicOneToMore[surveyIndex]);
                FileStream fs = IValrolorFile.OpenFile(filePath);
                if (fs == null)
                {
                    continue;
                }
                fs.Seek(dataOffset, SeekOrigin.Begin);
                try
                {
                    // Walks a copy, so the grouped list stays unchanged. For example, [type 7 at
                    // 10, type 8 at 20, type 8 at 30] writes a point at 10 and then one range from
                    // 20 to 30.
                    List<SampleEvent> lstTempSampleEvent = new List<SampleEvent>(lstSampleEvent);
                    while (lstTempSampleEvent.Count > 0)
                    {
                        SampleEvent curSample = lstTempSampleEvent[0];
                        int eventType = curSample.m_nEventType;
                        int pairCount = GetPairCount(eventType);
                        if (pairCount == 1)
                        {
                            WritePointData(signal, fs, curSample.m_nEventPos);
                            lstTempSampleEvent.Remove(curSample);
                        }
                        else
                        {
                            // A non-point event is the start, and the event after it is the end of
                            // the range.
                            SampleEvent nextSample = lstTempSampleEvent[1];
                            WriteAreaData(signal, fs, curSample.m_nEventPos, nextSample.m_nEventPos);
                            lstTempSampleEvent.Remove(curSample);
                            lstTempSampleEvent.Remove(nextSample);
                        }
                    }
                }
                catch
                {

                }
                finally
                {
                    IValrolorFile.DisposeFileStream(fs);
                }
            }
        }

        /// <summary>
        /// 得到按key分类后的SampleEvent
        /// </summary>
        /// <returns>按key分类后的SampleEvent</returns>
        private Dictionary<int, List<SampleEvent>> GetSampleEvent()
        {
            // Maps each survey index to its events. Each list keeps the order the events have in
            // m_lstSampleEvent, and the pairing of start and end events depends on that order.
            Dictionary<int, List<SampleEvent>> dicOneToMore = new Dictionary<int, List<SampleEvent>>();
            foreach (SampleEvent sample in m_lstSampleEvent)
            {
                int surveyIndex = sample.m_SurveyIndex;
                if (dicOneToMore.ContainsKey(surveyIndex))
                {
                    dicOneToMore[surveyIndex].Add(sample);
                }
                else
                {
                    List<SampleEvent> lstSurveyIndex = new List<SampleEvent>();
                    lstSurveyIndex.Add(sample);
                    dicOneToMore.Add(surveyIndex, lstSurveyIndex);
                }
            }
            return dicOneToMore;
        }

        /// <summary>
        /// Writes one time file per survey index from lstTimeValue and skips any that already
        /// exist. A file that is cancelled or fails partway is deleted, so no partial time file is
        /// left behind.
        /// </summary>
        public override void CreateTimeFile(List<TimeValue> lstTimeValue, ref PercentItem wpfPercent)
        {
            string timePath = m_DataPath;
            if (!Directory.Exists(timePath))
            {
                Directory.CreateDirectory(timePath);
            }
            Dictionary<int, List<SampleEvent>> dicOneToMore = GetSampleEvent();
            foreach (int surveyIndex in dicOneToMore.Keys)
            {
                string timeFilePath = Path.Combine(timePath, NodeDefine.STRAINSURVEYFILENAME + FILESPLIT + surveyIndex.ToString() + TimeFileSuffix);
                // Unlike the data-file entries, each time-file entry starts at 100 percent.
                FileTipInfo fileTip = new FileTipInfo(Path.GetFileName(timeFilePath), 100f);
                wpfPercent.m_TimeFileTipInfo.m_lstFileTipInfo.Add(fileTip);

                if (File.Exists(timeFilePath))
                {
                    this.CalPercentAndFireShowTip(wpfPercent);
                    continue;
                }
                // This is checked after the existence test, so existing time files are still
                // reported after a cancel. The loop stops before it creates a new file.
                if (m_IsCancle)
                {
                    break;
                }
                FileStream fs = null;
                try
                {
                    fs = IValrolorFile.CreateTimeFile(timeFilePath);
                    List<SampleEvent> lstSampleEvent = new List<SampleEvent>(dicOneToMore[surveyIndex]);
                    // Cancelling here closes and removes a time file that is only partly written,
                    // so the next run writes it again.
                    while (lstSampleEvent.Count > 0)
                    {
                        if (m_IsCancle)
                        {
                            break;
                        }
                        SampleEvent curSample = lstSampleEvent[0];
                        int eventType = curSample.m_nEventType;
                        int pairCount = GetPairCount(eventType);
                        if (pairCount == 1)
                        {
                            IValrolorFile.WritePointTimeData(curSample.m_nEventPos, fs, lstTimeValue);
                            lstSampleEvent.Remove(curSample);
                        }
                        else
                        {
                            // A range starter with no partner ends the file, as in the data count.
                            if (lstSampleEvent.Count < 2)
                            {
                                break;
                            }
                            SampleEvent nextSample = lstSampleEvent[1];
                            IValrolorFile.WriteAreaTimeData(curSample.m_nEventPos, nextSample.m_nEventPos, fs, lstTimeValue);
                            lstSampleEvent.Remove(curSample);
                            lstSampleEvent.Remove(nextSample);
                        }
                    }
                    // A cancel in the inner loop ends here: the stream is closed and set to null
                    // before the file is deleted, so the finally block has nothing left to
                    // dispose.
                    if (m_IsCancle)
                    {
                        IValrolorFile.DisposeFileStream(fs);
                        fs = null;
                        File.Delete(timeFilePath);
                        break;
                    }
                    this.CalPercentAndFireShowTip(wpfPercent);
                }
                catch
                {
                    // Any exception removes the partly written file. fs is set to null here and in
                    // the cancel branch, so finally only disposes a stream that the normal path
                    // left open.
                    IValrolorFile.DisposeFileStream(fs);
                    fs = null;
                    if (File.Exists(timeFilePath))
                    {
                        File.Delete(timeFilePath);
                    }
                }
                finally
                {
                    IValrolorFile.DisposeFileStream(fs);
                }
            }
            // Fired after every kind of loop exit: normal end, skip, break or cancel.
            this.FireTimeFileFinishEvent();
        }

    }
}
