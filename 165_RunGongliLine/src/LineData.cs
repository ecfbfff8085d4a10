/*
 * Turns a stream of raw speed samples into per-block speed and cumulative mileage records, stores
 * them in a binary .mil file, and reads that file back to look records up by index or by mileage.
 * During recording, SetRealTimeData slices incoming samples into fixed-size blocks on a queue.
 * CalsVtoDThread runs on its own thread with this instance as argument; it scales each block by
 * the factor from CalcSpeedCoef, averages it and appends one record to m_lstMileage.
 * SaveMileageFile writes those records out every 128 records and on CloseFile. During playback the
 * same m_lstMileage serves as a cached window of file records, with m_nMileageFileSeek marking the
 * absolute index just past its end. CalcSpeedCoef must run after m_bIsGpsSpeed, m_strSpeedUnit and
 * m_dbWheelDiameter are set, and OpenMillageFile must be called first, or SaveMileageFile discards
 * the records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using ObdeVio;
using Common;

namespace RunGongliLine
{
    /// <summary>
    /// 数据缓存
    /// 读取和导出数据文件
    /// </summary>
    public class LineData
    {
        /// <summary>
        /// 里程速度
        /// GPS - 时速
        /// 编码器 - rpm
        /// </summary>
        public double m_dbRunSpeed;

        /// <summary>
        /// One record of the .mil file: two doubles with default sequential layout, so
        /// Marshal.SizeOf gives 16 bytes and the field order is the byte order on disk. Record i
        /// comes from the i-th block of samples, and the reading methods use i as the time
        /// position.
        /// </summary>
        private struct MileageDataAve
        {
            /// <summary>
            /// 平均速度
            /// </summary>
            public double dbAveSpeed;
            /// <summary>
            /// 里程值
            /// </summary>
            public double dbMileageValue;
        }

        /// <summary>
        /// One block of m_nDataBlockSize raw samples, queued by SetRealTimeData and consumed whole
        /// by CalsVtoDThread.
        /// </summary>
        private struct realTimeSpeedData
        {
            public List<double> m_lstSpeedDataOnce;
        }

        /// <summary>
        /// Held by SetRealTimeData while enqueuing blocks, and by CalsVtoDThread while dequeuing a
        /// block and adding or saving records.
        /// </summary>
        private object m_lock = new object();
        private bool m_IsAnalysis = true;
        private IMainController m_IMainController;

        /// <summary>
        /// Samples from earlier calls that do not yet fill a block; after each SetRealTimeData call
        /// it holds fewer than m_nDataBlockSize items, as long as the block size is unchanged.
        /// </summary>
        private List<double> m_dbDataBuffer = new List<double>();

        /// <summary>
        /// 所有数据
        /// </summary>
        private Queue<realTimeSpeedData> m_realTimeDataQueue = new Queue<realTimeSpeedData>();

        /// <summary>
        /// 里程计算数据集
        /// </summary>
        private List<MileageDataAve> m_lstMileage = new List<MileageDataAve>();

        /// <summary>
        /// CalcSpeedCoef recognises "m/s" for GPS and "rpm" or "Hz" for the encoder; any other
        /// value leaves a factor of 1.
        /// </summary>
        public string m_strSpeedUnit = "km/h";
        /// <summary>
        /// During recording, the kilometres travelled since CalsVtoDThread started plus the value
        /// this field held at that moment; during playback, the mileage of the record last looked
        /// up.
        /// </summary>
        public double m_dbRunMileage;
        /// <summary>
        /// Offset added to m_dbRunMileage in every saved record; SetKeepSampleParam sets it to the
        /// last mileage in an existing file so a new run continues from there.
        /// </summary>
        public double m_dbInitMileage;
        /// <summary>
        /// Divided by 1000 in CalcSpeedCoef, which gives metres when the value is set in
        /// millimetres.
        /// </summary>
        public double m_dbWheelDiameter = 20; //轮轴直径
        /// <summary>
        /// Every raw sample is multiplied by this in CalsVtoDThread to give km/h.
        /// </summary>
        protected double m_dbSpeedCoef = 1;//速度转换系数
        /// <summary>
        /// Loop condition of CalsVtoDThread; it must be true before the thread starts, and setting
        /// it false ends the loop and clears the queue.
        /// </summary>
        public bool m_bThreadRun;

        /// <summary>
        /// GPS or AXLE
        /// </summary>
        public bool m_bIsGpsSpeed;

        /// <summary>
        /// 每秒钟数据点个数
        /// </summary>
        private int m_nDataBlockSize = 1024;
        /// <summary>
        /// Holds nRunSec from the last GetMileageData lookup; a later request whose time lies
        /// within 1 of it returns early.
        /// </summary>
        private int m_LastMileageTime = 0;
        private double m_LastMileageValue = 0;

        /// <summary>
        /// Absolute file index just past the last record in the m_lstMileage cache, so the cache
        /// covers indexes m_nMileageFileSeek - m_lstMileage.Count up to m_nMileageFileSeek - 1.
        /// </summary>
        private int m_nMileageFileSeek = 0;
        /// <summary>
        /// Location of the .mil file read back by GetDataPostionSec, GetMileageData,
        /// GetRangeMileageData and ModifyMinMaxBoundary; set by SetMileagePathName.
        /// </summary>
        private string m_strMileagePath = null;
        private string m_strMileageName = null;
        private string m_strFileSuffix = ".mil";

        /// <summary>
        /// 数据库桩点文件导出类
        /// </summary>
        protected LineDataOperator m_DataOperator = new LineDataOperator();
        /// <summary>
        /// 文件操作是否正确
        /// </summary>
        protected bool m_bFileOpen = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LineData()
        {
            // Records start at byte 0; GetMileageData and GetRangeMileageData compute offsets as
            // index times record size with no header, which matches this size.
            m_DataOperator.SetFileHeadSize(0);
        }
        /// <summary>
        /// 设置相关参数
        /// </summary>
        /// <param name="_IsAnalysis">是否离线计算</param>
        /// <param name="_IMainController">主控接口</param>
        public void SetParam(bool _IsAnalysis, IMainController _IMainController)
        {
            m_IsAnalysis = _IsAnalysis;
            m_IMainController = _IMainController;
        }

        /// <summary>
        /// 设置每秒钟数据点的个数
        /// </summary>
        /// <param name="nRealTimeCount">每秒钟数据点的个数</param>
        public void SetRealTimeCountPerSec(int nRealTimeCount)
        {
            m_nDataBlockSize = nRealTimeCount;

            // A change of block size discards buffered samples, queued blocks and unsaved records,
            // so every later record is built from blocks of the new size.
            m_dbDataBuffer.Clear();
            m_lstMileage.Clear();
            m_realTimeDataQueue.Clear();
        }
        /// <summary>
        /// 设置累计里程
        /// </summary>
        /// <param name="dbMileage">累计里程</param>
        public void SetInitMileage(double dbMileage)
        {
            m_dbInitMileage = dbMileage;
        }

        /// <summary>
        /// 计算速度转换系数
        /// </summary>
        public void CalcSpeedCoef()
        {
            // Reset first, so a unit not matched below leaves samples unscaled.
            m_dbSpeedCoef = 1;
            if (m_bIsGpsSpeed)//GPS
            {
                // Metres per second become km/h with 3.6, e.g. 10 m/s reads as 36 km/h.
                if (m_strSpeedUnit.Equals("m/s"))
                {
                    m_dbSpeedCoef = 3.6;
                }
            }
            else//编码器
            {
                if (m_strSpeedUnit.Equals("rpm"))
                {
                    // Revolutions per minute times the wheel circumference in metres gives metres
                    // per minute, and /60 with *3.6 turns that into km/h; with the default 20 the
                    // factor is about 0.00377, so 1000 rpm reads as 3.77 km/h.
                    m_dbSpeedCoef = Math.PI * (m_dbWheelDiameter / 1000) * 3.6 / 60;
                }
                else if (m_strSpeedUnit.Equals("Hz"))
                {
                    // Revolutions per second times the circumference gives m/s, and 3.6 converts
                    // to km/h; with 20 the factor is about 0.226, so 10 Hz reads as 2.26 km/h.
                    m_dbSpeedCoef = Math.PI * (m_dbWheelDiameter / 1000) * 3.6;
                }
            }
        }

        /// <summary>
        /// 设置实时数据
        /// </summary>
        /// <param name="dbRealTimeData">实时数据数组</param>
        public void SetRealTimeData(double[] dbRealTimeData)
        {
            // A null array, or a block size of 0 (division by zero), throws into the empty catch,
            // and the call returns without effect.
            try
            {
                // Whole blocks available from buffered plus new samples. Example with block size
                // 1024: 300 buffered and 1000 new give 1 block, made of the 300 buffered and the
                // first 724 new samples, and the last 276 are buffered for the next call.
                int nPakCount = (dbRealTimeData.Length + m_dbDataBuffer.Count) / m_nDataBlockSize;

                int nSeek = 0;
                if (nPakCount > 0)
                {
                    lock (m_lock)
                    {
                        for (int ii = 0; ii < nPakCount; ii++)
                        {
                            realTimeSpeedData onceSpeedData = new realTimeSpeedData();
                            onceSpeedData.m_lstSpeedDataOnce = new List<double>();

                            // Only the first block of a call takes fewer new samples; once the
                            // buffer is cleared, later blocks take a full m_nDataBlockSize each.
                            int nCopyCount = m_nDataBlockSize - m_dbDataBuffer.Count;
                            if (m_dbDataBuffer.Count > 0)
                            {
                                onceSpeedData.m_lstSpeedDataOnce.AddRange(m_dbDataBuffer);
                                m_dbDataBuffer.Clear();
                            }
                            for (int tt = 0; tt < nCopyCount; tt++)
                            {
                                onceSpeedData.m_lstSpeedDataOnce.Add(dbRealTimeData[nSeek + tt]);
                            }
                            nSeek += nCopyCount;

                            m_realTimeDataQueue.Enqueue(onceSpeedData);
                        }
                    }
                }
                // Trailing samples that do not fill a block wait in m_dbDataBuffer; this append
                // runs outside the lock.
                int nBufferNum = dbRealTimeData.Length - nSeek;
                for (int tt = 0; tt < nBufferNum; tt++)
                {
                    m_dbDataBuffer.Add(dbRealTimeData[nSeek + tt]);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 获取数据文件路径
        /// </summary>
        /// <returns>文件路径</returns>
        public string GetDataFilePath()
        {
            return m_DataOperator.DataFilePath;
        }


        /// <summary>
        /// 设置里程保存文件路径和文件名
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="strName">文件名</param>
        public void SetMileagePathName(string strPath, string strName)
        {
            m_strMileagePath = strPath;
            m_strMileageName = strName;
        }
        /// <summary>
        /// Continues cumulative mileage from an existing .mil file: the mileage of its last record
        /// becomes m_dbInitMileage, and the value is left as is when GetLastMileageData reports
        /// failure.
        /// </summary>
        public void SetKeepSampleParam(string strPath, string strName)
        {
            MileageDataAve mileageData = new MileageDataAve();
            if (!GetLastMileageData(strPath, strName, ref mileageData))
            {
                return;
            }
            m_dbInitMileage = mileageData.dbMileageValue;
        }
        /// <summary>
        /// Reads only the final 16-byte record by seeking to the header size plus (count - 1)
        /// record sizes; the file is opened with bCreate false.
        /// </summary>
        private bool GetLastMileageData(string strPath, string strName, ref MileageDataAve mileageData)
        {
            try
            {
                if (!m_DataOperator.OpenFile(strPath, strName, m_strFileSuffix, false))
                {
                    return false;
                }
                long lFileLength = m_DataOperator.FileLength();
                // Example: with a header size of 0 and a 160-byte file there are 10 records, and
                // the last is read at offset 144; an empty file returns false.
                long lDataLength = lFileLength - GetFileHeadSize();
                if (lDataLength <= 0)
                {
                    return false;
                }
                int nMileageSize = Marshal.SizeOf(typeof(MileageDataAve));

                long lLastMileageNum = lDataLength / nMileageSize;
                long lfileseek = GetFileHeadSize() + (lLastMileageNum - 1) * nMileageSize;
                int nDataLength = nMileageSize;

                // The bytes pass through unmanaged memory so Marshal.PtrToStructure can rebuild
                // the struct; the block is freed after use.
                IntPtr mileagePtr = Marshal.AllocHGlobal(nMileageSize);
                byte[] dataBuffer = new byte[nMileageSize];
                int nReadSize = m_DataOperator.ReadFileData(lfileseek, nDataLength, dataBuffer, 0);
                if (nReadSize > 0)
                {
                    Marshal.Copy(dataBuffer, 0, mileagePtr, nMileageSize);
                    mileageData = (MileageDataAve)Marshal.PtrToStructure(mileagePtr, typeof(MileageDataAve));
                }
                Marshal.FreeHGlobal(mileagePtr);
                m_DataOperator.CloseFile();

            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取文件头的大小
        /// </summary>
        /// <returns>获取文件头的大小</returns>
        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }
        /// <summary>
        /// 关闭mil文件
        /// </summary>
        public void CloseFile()
        {
            // Records not yet written by CalsVtoDThread's 128-record saves are written before the
            // file is closed.
            if (m_lstMileage.Count > 0)
            {
                SaveMileageFile();
            }
            m_DataOperator.CloseFile();
        }
        /// <summary>
        /// 创建当前文件
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="strName">文件名</param>
        public void OpenMillageFile(string strPath, string strName, bool bCreate = true)
        {
            m_bFileOpen = false;
            // A null or empty name returns with m_bFileOpen false, so SaveMileageFile will discard
            // records instead of writing them.
            if (strName == null || strName == string.Empty)
            {
                return;
            }
            if (!m_DataOperator.OpenFile(strPath, strName, m_strFileSuffix, bCreate))
            {
                string strError = "Open ";
                if (bCreate)
                {
                    strError = "Create ";
                }
                // Failures are only logged, through a localized format that takes the verb and the
                // file path.
                strError = string.Format(MultiLanguage.GetText(3618), strError, m_DataOperator.DataFilePath);
                Utility.WriteLog(strError, Utility.LogLevel.Error);
            }
            m_bFileOpen = true;
        }
        /// <summary>
        /// 保存里程文件
        /// </summary>
        public void SaveMileageFile()
        {
            try
            {
                // Each record is marshalled into its own 16-byte slice of one buffer, so the whole
                // batch goes to the file in a single SaveFileData call.
                if (m_bFileOpen == true)
                {
                    int nMileageSize = Marshal.SizeOf(typeof(MileageDataAve));

                    IntPtr mileagePtr = Marshal.AllocHGlobal(nMileageSize);

                    byte[] DataBuffer = new byte[nMileageSize * m_lstMileage.Count];

                    for (int ii = 0; ii < m_lstMileage.Count; ii++)
                    {
                        Marshal.StructureToPtr(m_lstMileage[ii], mileagePtr, true);
                        byte[] OpData = new byte[nMileageSize];
                        Marshal.Copy(mileagePtr, OpData, 0, nMileageSize);
                        OpData.CopyTo(DataBuffer, ii * nMileageSize);
                    }
                    Marshal.FreeHGlobal(mileagePtr);
                    m_DataOperator.SaveFileData(nMileageSize * m_lstMileage.Count, DataBuffer);
                }
                // The list is cleared whether or not a file is open, so without an open file the
                // records are discarded.
                m_lstMileage.Clear();
            }
            catch
            { }
        }

        /// <summary>
        /// 读取、计算线程
        /// </summary>
        /// <param name="obj">线程参数Object</param>
        public static void CalsVtoDThread(object obj)
        {
            // Expects a LineData as its argument, matching a ParameterizedThreadStart entry point;
            // the mileage held at start becomes the base that this run's distance is added to.
            LineData lineData = obj as LineData;
            lineData.m_dbRunSpeed = 0;
            double dbCurMileage = lineData.m_dbRunMileage;
            double dbMileage = 0;
            // Runs until m_bThreadRun is cleared, polling every 10 ms while the queue is empty.
            while (lineData.m_bThreadRun)
            {
                if (lineData.m_realTimeDataQueue.Count < 1)
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
                lock (lineData.m_lock)
                {
                    Trace.WriteLine("DataQueue Count = " + lineData.m_realTimeDataQueue.Count);
                    realTimeSpeedData realData = lineData.m_realTimeDataQueue.Dequeue();
                    int nAveNum = realData.m_lstSpeedDataOnce.Count;
                    double dbAveSpeed = 0;
                    double dbSumMileage = 0;
                    double dbfSpeed = 0;
                    // Each sample is scaled to km/h; dividing by 3.6 gives m/s, and dividing by
                    // the sample count averages it, so with one block per second the sum is the
                    // metres covered in that second. Example: 1024 samples at 36 km/h add 10/1024
                    // each, 10 m in all, which adds 0.01 km after the division by 1000 below.
                    foreach (double dbData in realData.m_lstSpeedDataOnce)
                    {
                        double dbSpeed = dbData;
                        dbfSpeed = dbSpeed * lineData.m_dbSpeedCoef;
                        dbAveSpeed += dbfSpeed;
                        dbSumMileage += ((dbfSpeed / 3.6) / nAveNum);
                    }
                    dbAveSpeed /= nAveNum;
                    dbMileage += dbSumMileage / 1000;

                    lineData.m_dbRunSpeed = dbAveSpeed;
                    lineData.m_dbRunMileage = dbCurMileage + dbMileage;
                    MileageDataAve mileageAve;
                    mileageAve.dbAveSpeed = dbAveSpeed;
                    // Each record stores the block's average speed and the running mileage shifted
                    // by m_dbInitMileage, so saved values continue from a resumed file.
                    mileageAve.dbMileageValue = lineData.m_dbRunMileage + lineData.m_dbInitMileage;
                    lineData.m_lstMileage.Add(mileageAve);
                    Trace.WriteLine("ListMileage Count = " + lineData.m_lstMileage.Count);
                    // Records go to the file in batches of 128, while the lock is still held.
                    if (lineData.m_lstMileage.Count >= 128)
                    {
                        lineData.SaveMileageFile();
                    }
                }
                System.Threading.Thread.Sleep(10);
            }
            // Blocks left on the queue when the loop stops are dropped without producing records.
            lineData.m_realTimeDataQueue.Clear();
        }
        /// <summary>
        /// 根据指定的里程值查找最近里程值位置
        /// </summary>
        /// <param name="nSeek">查找的起始位置</param>
        /// <param name="dbMileageValue">给出的里程值</param>
        /// <param name="nDataPos">里程值所在位置</param>
        /// <returns>是否找到里程</returns>
        private bool FindNearestMileage(int nSeek, double dbMileageValue, ref int nDataPos)
        {
            // Walks the cached records on the assumption that mileage grows along the list, so the
            // distance to the target falls and then rises; the first rise stops the scan, and the
            // previous record is the nearest. Positions are absolute, with nSeek being the file
            // index of the first cached record. Example with nSeek 100, records 0.0, 0.1, 0.2 and
            // target 0.12: distances 0.12, 0.02 and 0.08 give position 101 and true. If no rise
            // occurs, the result is false and nDataPos holds the last record's index.
            bool bFind = false;
            int nSum = m_lstMileage.Count;
            double dbMin = dbMileageValue;
            for (int ii = 0; ii < nSum; ii++)
            {
                double dbDistance = Math.Abs((m_lstMileage[ii].dbMileageValue - dbMileageValue));
                if (dbDistance <= dbMin)
                {
                    nDataPos = nSeek + ii;
                    dbMin = dbDistance;
                }
                else
                {
                    nDataPos = nSeek + ii - 1;
                     bFind = true;
                    break;
                }
            }
            return bFind;
        }
        /// <summary>
        /// 根据某里程值查找数据点位置点秒
        /// </summary>
        /// <param name="dbTotalMileage">里程值</param>
        /// <returns>数据点位置(秒)</returns>
        public int GetDataPostionSec(double dbTotalMileage)
        {
            try
            {
                if (m_strMileageName == null || m_strMileageName == string.Empty)
                {
                    return 0;
                }
                int nDataPos = 0;
                // The cache is reloaded when it is empty, or when the target lies outside the
                // mileage range that runs from its first record up to, but not including, its
                // last.
                int count = m_lstMileage.Count;
                bool bLoad = false;
                if (count <= 0)//未加载数据
                {
                    bLoad = true;
                }
                else if (dbTotalMileage >= m_lstMileage[count - 1].dbMileageValue
                    || dbTotalMileage < m_lstMileage[0].dbMileageValue)
                {
                    bLoad = true;
                }

                bool bFind = false;
                if (bLoad == true)
                {
                    // Reloading scans the file from the start in chunks. Each chunk replaces the
                    // cache, and m_nMileageFileSeek advances by the records in it, so at each
                    // search the cache begins at absolute index m_nMileageFileSeek.
                    if (!m_DataOperator.OpenFile(m_strMileagePath, m_strMileageName, m_strFileSuffix, false))
                    {
                        string strError = "Open ";
                        strError = string.Format(MultiLanguage.GetText(3618), strError, m_DataOperator.DataFilePath);
                        Utility.WriteLog(strError, Utility.LogLevel.Error);
                        return 0;
                    }
                    int nMileageSize = Marshal.SizeOf(typeof(MileageDataAve));
                    IntPtr mileagePtr = Marshal.AllocHGlobal(nMileageSize);
                    byte[] DataBuffer = new byte[nMileageSize * 12800];
                    m_nMileageFileSeek = 0;
                    int nSeek = 0;
                    while (!bFind)
                    {
                        int nReadSize = m_DataOperator.ReadFileData(nSeek, 12800, DataBuffer, 0);
                        // End of file stops the scan with bFind still false.
                        if(nReadSize <= 0)
                        {
                            break;
                        }
                        m_lstMileage.Clear();
                        int nMileageSum = nReadSize / nMileageSize;
                        for (int ii = 0; ii < nMileageSum; ii++)
                        {
                            MileageDataAve mileageData = new MileageDataAve();
                            Marshal.Copy(DataBuffer, ii * nMileageSize, mileagePtr, nMileageSize);

                            mileageData = (MileageDataAve)Marshal.PtrToStructure(mileagePtr, typeof(MileageDataAve));

                            m_lstMileage.Add(mileageData);
                        }
                        bFind = FindNearestMileage(m_nMileageFileSeek, dbTotalMileage, ref nDataPos);
                        nSeek += (nMileageSum * nMileageSize);
                        m_nMileageFileSeek += nMileageSum;
                    }
                    Marshal.FreeHGlobal(mileagePtr);
                    m_DataOperator.CloseFile();
                }
                else
                {
                    // Index of the first cached record, from the window rule m_nMileageFileSeek -
                    // Count.
                    int nSeek = m_nMileageFileSeek - (m_lstMileage.Count);
                    bFind = FindNearestMileage(nSeek, dbTotalMileage, ref nDataPos);
                }
                if (bFind)
                {
                    // nDataPos is an absolute file index; it is converted to an index within the
                    // cached window before use.
                    int nIndex = nDataPos - (m_nMileageFileSeek - m_lstMileage.Count);
                    // A position just before the window (index -1) falls outside this range, so
                    // speed and mileage keep their old values while the position is still
                    // returned.
                    if (nIndex >= 0 && nIndex < m_lstMileage.Count)
                    {
                        m_dbRunSpeed = m_lstMileage[nIndex].dbAveSpeed;
                        m_dbRunMileage = m_lstMileage[nIndex].dbMileageValue;
                    }
                    return nDataPos;
                }
                else
                {
                    if(m_lstMileage.Count > 0)
                    {
                        // When no nearer record is found, the index of the last cached record is
                        // returned.
                        return m_nMileageFileSeek - 1;
                    }
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// 获取某时间点的的里程值
        /// </summary>
        /// <param name="dbTotalRunSec">运行的时间点(秒)</param>
        public void GetMileageData(double dbTotalRunSec)
        {
            try
            {
                // Requests for a time of 0 or less, or within 1 of the value stored by the
                // previous lookup, return without any change.
                if (dbTotalRunSec <= 0 || Math.Abs(dbTotalRunSec - m_LastMileageTime) < 1)
                {
                    return;
                }
                if (m_strMileageName == null || m_strMileageName == string.Empty)
                {
                    return;
                }
                // Time t maps to record index round(t) - 1, using Convert.ToInt32's
                // round-half-to-even: 5.4 gives index 4, and 2.5 rounds to 2 and gives index 1.
                int nRunSec = Convert.ToInt32(dbTotalRunSec) - 1;
                if(nRunSec < 0)
                {
                    return;
                }
                int count = m_lstMileage.Count;
                bool bLoad = false;
                if (count <= 0)//未加载数据
                {
                    bLoad = true;
                }
                else if (nRunSec >= m_nMileageFileSeek || nRunSec < m_nMileageFileSeek - count)
                {
                    bLoad = true;
                }
                if (bLoad == true)
                {
                    if (!m_DataOperator.OpenFile(m_strMileagePath, m_strMileageName, m_strFileSuffix, false))
                    {
                        string strError = "Open ";
                        strError = string.Format(MultiLanguage.GetText(3618), strError, m_DataOperator.DataFilePath);
                        Utility.WriteLog(strError, Utility.LogLevel.Error);
                        return;
                    }
                    m_lstMileage.Clear();
                    int nMileageSize = Marshal.SizeOf(typeof(MileageDataAve));
                    byte[] DataBuffer = new byte[nMileageSize * 12800];
                    // The new window starts at the requested record, found at its index times the
                    // 16-byte record size.
                    int seek = nRunSec * nMileageSize;

                    int nReadSize = m_DataOperator.ReadFileData(seek, 12800, DataBuffer, 0);
                    // Past the end of the file nothing is read and the cache stays cleared, so the
                    // previous speed and mileage remain.
                    if(nReadSize <= 0)//读取文件结束
                    {
                        m_DataOperator.CloseFile();
                        return;
                    }
                    int nMileageSum = nReadSize / nMileageSize;
                    IntPtr mileagePtr = Marshal.AllocHGlobal(nMileageSize);
                    for (int ii = 0; ii < nMileageSum; ii++)
                    {
                        MileageDataAve mileageData = new MileageDataAve();
                        Marshal.Copy(DataBuffer, ii * nMileageSize, mileagePtr, nMileageSize);

                        mileageData = (MileageDataAve)Marshal.PtrToStructure(mileagePtr, typeof(MileageDataAve));

                        m_lstMileage.Add(mileageData);
                    }
                    Marshal.FreeHGlobal(mileagePtr);
                    m_DataOperator.CloseFile();
                    // The window now covers indexes nRunSec to nRunSec + nMileageSum - 1.
                    m_nMileageFileSeek = nRunSec + nMileageSum;
                }
                int nSeek = m_nMileageFileSeek - m_lstMileage.Count;
                
                // Either a reload started the window at nRunSec, giving position 0, or nRunSec was
                // already inside it, so the position stays below the cache count.
                int nPostion = nRunSec - nSeek;
                if(nPostion < 0)
                {
                    nPostion = 0;
                }
                m_LastMileageValue = m_lstMileage[nPostion].dbMileageValue;
                m_LastMileageTime = nRunSec;
                m_dbRunSpeed = m_lstMileage[nPostion].dbAveSpeed;

                // At index 0 the offset m_dbInitMileage is reset to 0; in both branches the run
                // mileage becomes the stored value, which already includes the offset used when
                // recording.
                if (m_LastMileageTime == 0)
                {
                    m_dbInitMileage = 0;
                    m_dbRunMileage = m_LastMileageValue;
                }
                else
                {
                    m_dbRunMileage = m_LastMileageValue;
                }
            }
            catch
            { }

        }
        /// <summary>
        /// 模糊定位根据数据位置确定最佳显示范围
        /// </summary>
        /// <param name="dbCurPos">中心点</param>
        /// <param name="dbMin">实际显示范围最小值</param>
        /// <param name="dbMax">实际显示范围最大值</param>
        public void ModifyMinMaxBoundary(double dbCurPos, ref double dbMin, ref double dbMax)
        {
            // Asks for a window 10 wide centred on dbCurPos, then keeps it between 0 and the
            // record count. Examples with 100 records: centre 3 gives 0..10, centre 98 gives
            // 90..100, and centre 50 stays 45..55. With 6 records and centre 7, the range becomes
            // 0..6.
            dbMin = dbCurPos - 5;
            dbMax = dbCurPos + 5;

            // The record count comes from the whole file length divided by the 16-byte record
            // size, with no header subtracted.
            long lFileLength = m_DataOperator.GetFileLength(m_strMileagePath, m_strMileageName, m_strFileSuffix);
            long lDataLength = lFileLength;

            int nMileageSize = Marshal.SizeOf(typeof(MileageDataAve));
            int nLastMileageNum = Convert.ToInt32(lDataLength / nMileageSize);
            if(dbMin < 0)
            {
                dbMin = 0;
                dbMax = 10;
            }
            else if (dbMax > nLastMileageNum && nLastMileageNum >= 10)
            {
                dbMax = nLastMileageNum;
                dbMin = nLastMileageNum - 10;
            }
            else if (nLastMileageNum < 10)
            {
                dbMin = 0;
                dbMax = nLastMileageNum;
            }
            return;
        }
        /// <summary>
        /// 获取运行剖面图内的里程信息
        /// </summary>
        /// <param name="dataArea">子标记报警线数据</param>
        /// <param name="dbStartPos">剖面图起始里程值</param>
        /// <param name="dbEndPos">剖面图终止例程值</param>
        /// <param name="lstMileage">显示区域内的里程列表</param>
        public bool GetRangeMileageData(DATA_AREA dataArea, double dbStartPos, double dbEndPos,
            ref List<MileageInfo> lstMileage)
        {
            try
            {
                if (m_strMileageName == null || m_strMileageName == string.Empty)
                {
                    return false;
                }
                if (!m_DataOperator.OpenFile(m_strMileagePath, m_strMileageName, m_strFileSuffix, false))
                {
                    string strError = "Open ";
                    strError = string.Format(MultiLanguage.GetText(3618), strError, m_DataOperator.DataFilePath);
                    Utility.WriteLog(strError, Utility.LogLevel.Error);
                    return false;
                }
                // Scans the file from the start in chunks and relies on mileage growing with
                // position: records below dbStartPos are skipped, and the first above dbEndPos
                // ends the scan.
                int nMileageSize = Marshal.SizeOf(typeof(MileageDataAve));
                IntPtr mileagePtr = Marshal.AllocHGlobal(nMileageSize);
                byte[] DataBuffer = new byte[nMileageSize * 12800];
                MileageDataAve mileageData = new MileageDataAve();
                MileageInfo mileage = new MileageInfo();
                int seek = 0;
                int nPos = 0;
                while (true)
                {
                    int nReadSize = m_DataOperator.ReadFileData(seek, 12800, DataBuffer, 0);
                    if (nReadSize <= 0)//读取文件结束
                    {
                        break;
                    }
                    int nMileageSum = nReadSize / nMileageSize;
                    bool bEnd = false;
                    for (int ii = 0; ii < nMileageSum; ii++)
                    {
                        Marshal.Copy(DataBuffer, ii * nMileageSize, mileagePtr, nMileageSize);
                        mileageData = (MileageDataAve)Marshal.PtrToStructure(mileagePtr, typeof(MileageDataAve));
                        // nPos counts records from 1, so the record at file index i gets the time
                        // span i + 1 to i + 2, and index 0 becomes 1 to 2.
                        nPos++;
                        if (mileageData.dbMileageValue < dbStartPos)
                        {
                            continue;
                        }
                        else if (mileageData.dbMileageValue > dbEndPos)
                        {
                            bEnd = true;
                            break;
                        }

                        mileage.dbTimeStart = (nPos);
                        mileage.dbTimeEnd = nPos + 1;
                        // Only records whose span starts at or after dataArea.dbStartTime and ends
                        // strictly before dataArea.dbEndTime are kept.
                        if (dataArea.dbStartTime <= mileage.dbTimeStart
                            && mileage.dbTimeEnd < dataArea.dbEndTime)
                        {
                            mileage.dbSpeed = mileageData.dbAveSpeed;
                            mileage.dbMileage = mileageData.dbMileageValue;
                            // MileageInfo is a struct, so Add stores a copy, and reusing mileage
                            // for the next record leaves earlier entries unchanged.
                            lstMileage.Add(mileage);
                        }
                    }
                    if (bEnd)
                    {
                        break;
                    }
                    seek += (nMileageSum * nMileageSize);
                }
                Marshal.FreeHGlobal(mileagePtr);
                m_DataOperator.CloseFile();
            }
            catch
            {
                return false;
            }
            // The result depends on the list's total count, so entries already in the caller's
            // list also make it true.
            if (lstMileage.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
