/*
 * Defines the Valrolor export file kinds that use a single folder and, for store and snap, a
 * single file per run instead of one per survey index. ZeroFile and HandZeroFile only supply a
 * file type and a folder; their create and fill methods do nothing. StoreFile carries the full
 * workflow: create the data header, fill signal data from an offset, and write the time file.
 * SnapFile, HandStoreFile and HandSnapFile reuse that workflow and change only the folder, the
 * file name, and which event types GetPairCount treats as points or ranges. Events in the
 * inherited m_lstSampleEvent are used from the front: one for a point, and two for any other type.
 */
using System.Collections.Generic;
using System.IO;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// Valrolor Zero File Class
    /// </summary>
    class ZeroFile : IValrolorFile
    {
        public ZeroFile(string rootPath)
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
                return ValrolorFileType.ValrolorZero;
            }
        }

        /// <summary>
        /// 根据路径得到数据文件夹
        /// </summary>
        /// <param name="rootPath">路径</param>
        /// <returns>存储数据的文件夹路径</returns>
        protected override string GetDataPath(string rootPath)
        {
            return Path.Combine(rootPath, ValrolorFolderName, NodeDefine.ZEROFOLDERNAME);
        }

        /// <summary>
        /// 根据事件类型得到配对数
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <returns>数量</returns>
        protected override int GetPairCount(int eventType)
        {
            return 0;
        }

        /// <summary>
        /// Creates no file, adds no progress entry and fires no finish event.
        /// </summary>
        public override void CraeteDataFileHeader(List<Signal> lstSignal, ref PercentItem wpfPercent)
        {
        }

        public override void AddSignalData(bool isExist, Signal signal, string filePath, long dataOffset)
        {
        }
        public override void CreateTimeFile(List<TimeValue> lstTimeValue, ref PercentItem WpfPercent)
        {
        }
    }

    /// <summary>
    /// Valrolor HandZero File Class
    /// </summary>
    class HandZeroFile : ZeroFile
    {
        public HandZeroFile(string rootPath)
            : base(rootPath)
        {

        }

        /// <summary>
        /// 根据路径得到数据文件夹
        /// </summary>
        /// <param name="rootPath">路径</param>
        /// <returns>存储数据的文件夹路径</returns>
        protected override string GetDataPath(string rootPath)
        {
            // Uses the same zero folder name as ZeroFile, but under the hand folder instead of the
            // Valrolor folder.
            return Path.Combine(rootPath, ValrolorHandFolderName, NodeDefine.ZEROFOLDERNAME);
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.HandZero;
            }
        }
    }
    /// <summary>
    /// Valrolor Store File Class: all store events of a run go into one file (Store + FileSuffix).
    /// written beside the Zero classes; the event types are those of Algorithm.SampleEvent.
    /// </summary>
    class StoreFile : IValrolorFile
    {
        public StoreFile(string rootPath)
            : base(rootPath)
        {

        }

        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.ValrolorStore;
            }
        }

        protected override string GetDataPath(string rootPath)
        {
            // The same constant names this folder and, through FileName, the file inside it, so
            // the data file is STOREFILENAME + FileSuffix inside a folder also called
            // STOREFILENAME.
            return Path.Combine(rootPath, ValrolorFolderName, NodeDefine.STOREFILENAME);
        }

        /// <summary>
        /// 存盘事件 (VALROLOR_STORE_EVENT) 是起止成对的区间
        /// </summary>
        protected override int GetPairCount(int eventType)
        {
            // Store events come in start/end pairs. Other types return 0, which the walking loops
            // also treat as a pair because they only test for 1.
            if (eventType == SampleEvent.VALROLOR_STORE_EVENT)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// SnapFile overrides this so the same path and time-file code produces a snap file.
        /// HandStoreFile and HandSnapFile inherit the name from their base class.
        /// </summary>
        protected virtual string FileName
        {
            get { return NodeDefine.STOREFILENAME; }
        }

        private string GetFilePath()
        {
            // AddSignalData only accepts a path equal to this string.
            return Path.Combine(m_DataPath, FileName + FileSuffix);
        }

        /// <summary>
        /// Writes one data file for all events of the run. When there are no events or a cancel is
        /// pending, only the finish event fires and no progress entry is added.
        /// </summary>
        public override void CraeteDataFileHeader(List<Signal> lstSignal, ref PercentItem wpfPercent)
        {
            if (m_lstSampleEvent.Count == 0 || m_IsCancle)
            {
                this.FireDataFileFinishEvent();
                return;
            }
            string filePath = GetFilePath();
            FileTipInfo fileTip = new FileTipInfo(Path.GetFileName(filePath), 0f);
            wpfPercent.m_DataFileTipInfo.m_lstFileTipInfo.Add(fileTip);
            // An existing file is left untouched but is still marked complete below.
            if (!File.Exists(filePath))
            {
                if (!Directory.Exists(m_DataPath))
                {
                    Directory.CreateDirectory(m_DataPath);
                }
                // Passes a new list, so changes made to the list by the header writer leave
                // m_lstSampleEvent as it was. The stream is closed at once because AddSignalData
                // reopens the file.
                FileStream fs = CreateDataFileStream(filePath, new List<SampleEvent>(m_lstSampleEvent), lstSignal);
                fs.Close();
                fs.Dispose();
            }
            fileTip.m_Percent = 100f;
            this.CalPercentAndFireShowTip(wpfPercent);
            this.FireDataFileFinishEvent();
        }

        /// <summary>
        /// Writes this signal's samples into the single data file, starting at dataOffset and
        /// walking a copy of all events. Exceptions are swallowed, and the stream is disposed in
        /// finally.
        /// </summary>
        public override void AddSignalData(bool isExist, Signal signal, string filePath, long dataOffset)
        {
            // Any path other than this object's own data file is ignored.
            if (!File.Exists(filePath) || filePath != GetFilePath())
            {
                return;
            }
            FileStream fs = IValrolorFile.OpenFile(filePath);
            if (fs == null)
            {
                return;
            }
            fs.Seek(dataOffset, SeekOrigin.Begin);
            try
            {
                List<SampleEvent> lstSampleEvent = new List<SampleEvent>(m_lstSampleEvent);
                while (lstSampleEvent.Count > 0)
                {
                    SampleEvent curSample = lstSampleEvent[0];
                    if (GetPairCount(curSample.m_nEventType) == 1)
                    {
                        WritePointData(signal, fs, curSample.m_nEventPos);
                        // Worked example: [store at 100, store at 250] writes one range from 100
                        // to 250, and RemoveRange then empties the list.
                        lstSampleEvent.RemoveAt(0);
                    }
                    else
                    {
                        SampleEvent nextSample = lstSampleEvent[1];
                        WriteAreaData(signal, fs, curSample.m_nEventPos, nextSample.m_nEventPos);
                        lstSampleEvent.RemoveRange(0, 2);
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

        /// <summary>
        /// Writes the single time file from lstTimeValue unless it already exists. A cancel or an
        /// exception deletes the partly written file.
        /// </summary>
        public override void CreateTimeFile(List<TimeValue> lstTimeValue, ref PercentItem wpfPercent)
        {
            if (m_lstSampleEvent.Count == 0 || m_IsCancle)
            {
                this.FireTimeFileFinishEvent();
                return;
            }
            string timeFilePath = Path.Combine(m_DataPath, FileName + TimeFileSuffix);
            // Starts at 100 percent, like the other time-file entries.
            FileTipInfo fileTip = new FileTipInfo(Path.GetFileName(timeFilePath), 100f);
            wpfPercent.m_TimeFileTipInfo.m_lstFileTipInfo.Add(fileTip);
            if (!File.Exists(timeFilePath))
            {
                if (!Directory.Exists(m_DataPath))
                {
                    Directory.CreateDirectory(m_DataPath);
                }
                FileStream fs = null;
                try
                {
                    fs = IValrolorFile.CreateTimeFile(timeFilePath);
                    List<SampleEvent> lstSampleEvent = new List<SampleEvent>(m_lstSampleEvent);
                    // Cancellation is checked before each event, so it stops between writes and
                    // never in the middle of one.
                    while (lstSampleEvent.Count > 0 && !m_IsCancle)
                    {
                        SampleEvent curSample = lstSampleEvent[0];
                        if (GetPairCount(curSample.m_nEventType) == 1)
                        {
                            IValrolorFile.WritePointTimeData(curSample.m_nEventPos, fs, lstTimeValue);
                            lstSampleEvent.RemoveAt(0);
                        }
                        else
                        {
                            // A range start with no end stops the walk, and the file keeps what
                            // was written before it.
                            if (lstSampleEvent.Count < 2)
                            {
                                break;
                            }
                            SampleEvent nextSample = lstSampleEvent[1];
                            IValrolorFile.WriteAreaTimeData(curSample.m_nEventPos, nextSample.m_nEventPos, fs, lstTimeValue);
                            lstSampleEvent.RemoveRange(0, 2);
                        }
                    }
                    // A cancelled file is closed and deleted. The progress update and finish event
                    // below still run.
                    if (m_IsCancle)
                    {
                        IValrolorFile.DisposeFileStream(fs);
                        fs = null;
                        File.Delete(timeFilePath);
                    }
                }
                catch
                {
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
            // Reached whether the file already existed, was written, was cancelled or failed.
            this.CalPercentAndFireShowTip(wpfPercent);
            this.FireTimeFileFinishEvent();
        }
    }

    /// <summary>
    /// Valrolor Snap File Class: snap points, continue ranges and continue-jump points in one file.
    /// </summary>
    class SnapFile : StoreFile
    {
        public SnapFile(string rootPath)
            : base(rootPath)
        {

        }

        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.ValrolorSnap;
            }
        }

        /// <summary>
        /// Snap data lives in its own folder named SNAPFILENAME, and FileName gives the file inside
        /// it the same name.
        /// </summary>
        protected override string GetDataPath(string rootPath)
        {
            return Path.Combine(rootPath, ValrolorFolderName, NodeDefine.SNAPFILENAME);
        }

        protected override string FileName
        {
            get { return NodeDefine.SNAPFILENAME; }
        }

        protected override int GetPairCount(int eventType)
        {
            // Trigger and continue-jump events are single points, and continue events come as
            // start/end pairs. For example, [trig at 5, continue at 10, continue at 40, jump at
            // 60] writes a point at 5, a range from 10 to 40 and a point at 60.
            if (eventType == SampleEvent.VALROLOR_TRIG_EVENT || eventType == SampleEvent.VALROLOR_CONTINUE_JUMP_EVENT)
            {
                return 1;
            }
            else if (eventType == SampleEvent.VALROLOR_CONTINUE_EVENT)
            {
                return 2;
            }
            return 0;
        }
    }

    /// <summary>
    /// Valrolor HandStore File Class
    /// </summary>
    class HandStoreFile : StoreFile
    {
        public HandStoreFile(string rootPath)
            : base(rootPath)
        {

        }

        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.HandStore;
            }
        }

        protected override string GetDataPath(string rootPath)
        {
            // Keeps the store file name inherited from StoreFile, but places it under the hand
            // folder.
            return Path.Combine(rootPath, ValrolorHandFolderName, NodeDefine.STOREFILENAME);
        }

        protected override int GetPairCount(int eventType)
        {
            // Only hand store events count here, and they count as pairs.
            if (eventType == SampleEvent.HAND_VALROLOR_STORE_EVENT)
            {
                return 2;
            }
            return 0;
        }
    }

    /// <summary>
    /// Valrolor HandSnap File Class
    /// </summary>
    class HandSnapFile : SnapFile
    {
        public HandSnapFile(string rootPath)
            : base(rootPath)
        {

        }

        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.HandSnap;
            }
        }

        protected override string GetDataPath(string rootPath)
        {
            // Inherits SnapFile's FileName, so the file name matches the Valrolor snap file but
            // sits in the hand folder.
            return Path.Combine(rootPath, ValrolorHandFolderName, NodeDefine.SNAPFILENAME);
        }

        protected override int GetPairCount(int eventType)
        {
            // Hand versions of the SnapFile rules: trigger and continue-jump events are points,
            // and continue events are ranges.
            if (eventType == SampleEvent.HAND_VALROLOR_TRIG_EVENT || eventType == SampleEvent.HAND_VALROLOR_CONTINUE_JUMP_EVENT)
            {
                return 1;
            }
            else if (eventType == SampleEvent.HAND_VALROLOR_CONTINUE_EVENT)
            {
                return 2;
            }
            return 0;
        }
    }
}
