/*
 * Loads sensor channel parameters for test runs and answers lookups of one channel by run serial
 * number and signal. HeatFlowParamFileMgr keeps one ParamFileAndThread per run serial number. Each
 * one wraps a HeatFlowParamHelper, a background thread and the run, and receives temperature and
 * pressure lists through the helper's ReadCompleate event. A single run is read on the caller's
 * thread and reported to DataCal at once. A list of runs starts one thread per new run, and a
 * one-second timer polls until all report data, then notifies DataCal on its dispatcher. SetParam
 * must precede any read, and Dispose stops everything when the view closes.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using MSOffice;
using System.Linq;
using System.IO;
using FenbeVel;
using ObdeVio;
namespace HeatFlowAnalysis
{
    using Common;
    using Algorithm;
    using System.Timers;

    public partial class HeatFlowParamFileMgr
    {
        #region 私有成员


        /// <summary>
        /// Supplies the tip callbacks for each new helper. It stays null until SetParam, so a read
        /// before SetParam fails.
        /// </summary>
        private IMainController m_IMainController;

        /// <summary>
        /// 用来读取文件
        /// </summary>
        private List<ParamFileAndThread> lstParamFileAndThread =
           new List<ParamFileAndThread>();

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
        /// completion handler marshals to DataCal's dispatcher.
        /// </summary>
        private Timer m_Timer = new Timer();

        private DataCal m_DataCal;
        #endregion

        public HeatFlowParamFileMgr()
        {
            // Polls once per second. Only the list form of Read starts the timer.
            m_Timer.Interval = 1 * 1000;
            m_Timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
        }

        public void SetParam(IMainController _IMainController, DataCal _DataCal)
        {
            m_IMainController = _IMainController;
            m_DataCal = _DataCal;
        }

        /// <summary>
        /// 如果存在read线程则不启动
        /// 如果文件不存在则提示
        /// </summary>
        /// <returns></returns>
        public void Read(RunInfo runInfo)
        {
            // A run already in the list, matched by serial number, is not read again. DataCal is
            // still told the run is ready, so calling again pushes the entry's current data.
            bool isExist = IsExistRunInfo(runInfo);
            if (!isExist)
            {
                ParamFileAndThread paramFileAndThread=AddParamFileAndThread(runInfo);
                // Reads on the calling thread with isMultiThread false. The entry's own thread is
                // created but never started on this path.
                paramFileAndThread.Read(false);
            }

            if (null != m_DataCal)
            {
                m_DataCal.SetParamInfoAfterReadCompleate(new List<RunInfo>() { runInfo });
            }
        }

        private bool IsExistRunInfo(RunInfo runInfo)
        {
            bool isExist = false;

            foreach (ParamFileAndThread info in lstParamFileAndThread)
            {
                if (info.GetRunInfo().RunSerialNumber == runInfo.RunSerialNumber)
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }

        public void Read(List<RunInfo> lstInfo)
        {
            // Any helper still running blocks a new batch, which shows an error message instead of
            // being queued.
            if (IsHaveActiveThread())
            {
                FenbeVel.WpfUtil.WinMsgBox(
                      18134,
                      FenbeVel.DHMsgBoxIcon.Error);
                return;
            }

            if (lstInfo == null || lstInfo.Count == 0)
            {
                return;
            }
            int nCount = lstInfo.Count;

            // Runs already listed are skipped, including duplicates later in lstInfo, so only new
            // entries get threads.
            for (int i = 0; i < nCount; i++)
            {
                RunInfo info = lstInfo[i];
                bool isExist = IsExistRunInfo(info);
                if (!isExist)
                {
                    ParamFileAndThread paramFileAndThread = AddParamFileAndThread(info);
                    paramFileAndThread.StartThread();
                }
            }

            // The timer starts even when every run was already listed. Once each entry has data,
            // the handler reports all listed runs, not only this batch.
            m_Timer.Start();
        }


        /// <summary>
        /// 为一个历程建参数读取对象及其线程(线程体为ReadRun)，加入列表
        /// </summary>
        private ParamFileAndThread AddParamFileAndThread(RunInfo runInfo)
        {
            // The thread is a background thread, so it does not keep the process alive. It is
            // stored but not started here; the caller either starts it or reads synchronously.
            ParamFileAndThread paramFileAndThread = new ParamFileAndThread();
            HeatFlowParamHelper helper = new HeatFlowParamHelper(m_IMainController.ShowTip, m_IMainController.HideTip, Channel.IniCfgQuery.SecondAmpMeasureType);
            Thread thread = new Thread(new ParameterizedThreadStart(ReadRun));
            thread.IsBackground = true;
            paramFileAndThread.Add(helper, thread, runInfo);
            lstParamFileAndThread.Add(paramFileAndThread);
            return paramFileAndThread;
        }

        /// <summary>
        /// Shared by every ReadRun call, so background reads of different runs happen one after
        /// another rather than in parallel, even though each run has its own thread.
        /// </summary>
        private object obj = new object();
        private void ReadRun(object paramAndThread)
        {
            lock (obj)
            {
                // The thread argument is the entry itself, passed by StartThread.
                if (!(paramAndThread is ParamFileAndThread))
                {
                    return;
                }

                ParamFileAndThread paramAndThread1 = paramAndThread as ParamFileAndThread;
                paramAndThread1.Read(true);
            }
        }

        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // An empty or all-null list means there is nothing to wait for, so polling stops.
            if (null == lstParamFileAndThread
                || lstParamFileAndThread.Count == 0)
            {
                m_Timer.Stop();
                return;
            }

            bool isAllNull = lstParamFileAndThread.Count(
                F => null != F) == 0;
            if (isAllNull)
            {
                m_Timer.Stop();
                return;
            }

            // The first entry without data ends this tick's scan, and the next tick rescans from
            // the start. lstRunInfo is only used once every non-null entry has data, and at that
            // point it holds all their runs.
            bool isAllFinished = true;
            List<Algorithm.RunInfo> lstRunInfo = new List<Algorithm.RunInfo>();
            foreach (ParamFileAndThread info in lstParamFileAndThread)
            {
                if (null != info)
                {
                    lstRunInfo.Add(info.GetRunInfo());
                    if (!info.IsGetData())
                    {
                        isAllFinished = false;
                        break;
                    }
                }
            }

            if (isAllFinished)
            {
                // Stopped first so that later ticks do not notify again for the same batch.
                m_Timer.Stop();
                // Invoke blocks this pool thread until DataCal has handled the list on its own
                // thread.
                m_DataCal.Dispatcher.Invoke(new Action(() =>
                {
                    if (null != m_DataCal)
                    {
                        m_DataCal.SetParamInfoAfterReadCompleate(lstRunInfo);
                    }
                }));
            }
        }

        public bool IsHaveActiveThread()
        {
            // True when any entry's helper reports an active thread. Entries without a helper
            // count as idle.
            bool isActive = false;
            if (null != lstParamFileAndThread
                && lstParamFileAndThread.Count > 0)
            {
                foreach (ParamFileAndThread info in lstParamFileAndThread)
                {
                    if ((null != info)
                        && (info.IsActive()))
                    {
                        isActive = true;
                        break;
                    }
                }
            }

            return isActive;
        }


        /// <summary>
        /// 获取传感器信息
        /// </summary>
        /// <param name="runSerialNum"></param>
        /// <param name="_SensorData"></param>
        /// <param name="_TemperatureSensorData"></param>
        /// <param name="_PressSensorData"></param>
        public void GetRunSensorData(string runSerialNum,
            out List<MeasureTempChanInfo> _SensorData,
            out List<MeasureTempChanInfo> _TemperatureSensorData,
            out List<MeasureTempChanInfo> _PressSensorData)
        {
            // The out lists are never null: fresh empty lists are returned when no entry matches.
            // When one matches, the entry's own lists are returned, not copies. Changes made by
            // callers show up in the entry, and a later read of that run empties them in place.
            _SensorData = new List<MeasureTempChanInfo>();
            _TemperatureSensorData = new List<MeasureTempChanInfo>();
            _PressSensorData = new List<MeasureTempChanInfo>();

            if (lstParamFileAndThread != null
                && lstParamFileAndThread.Count > 0)
            {
                // The first entry with the serial number wins; IsExistRunInfo keeps serial numbers
                // unique in the list.
                var lstParam = lstParamFileAndThread.Where(s => s != null
                    && s.GetRunInfo().RunSerialNumber == runSerialNum).FirstOrDefault();
                if (lstParam != null)
                {
                    lstParam.GetData(out _SensorData,
                        out _TemperatureSensorData,
                        out _PressSensorData);
                }
            }
        }


        /// <summary>
        /// 根据阵ID和信号所拥有的测量阵列ID来查找传感器信息
        /// </summary>
        /// <param name="runSerialNum"></param>
        /// <param name="timesignal"></param>
        /// <returns></returns>
        public MeasureTempChanInfo FindChannelInfo(string runSerialNum, Signal timesignal)
        {
            // Heat is tested before pressure, and a measure type that is neither yields null.
            int mode = timesignal.GetMeasureType();
            if (CursorInfoManage.IsHeat(mode))
            {
                return FindHeatChannelInfo(runSerialNum, timesignal);
            }
            else if (CursorInfoManage.IsPress(mode))
            {
                return FindPressChannelInfo(runSerialNum, timesignal);
            }

            return null;
        }

        public MeasureTempChanInfo FindHeatChannelInfo(string runSerialNum, Signal timesignal)
        {
            List<MeasureTempChanInfo> _SensorData;
            List<MeasureTempChanInfo> _TemperatureSensorData;
            List<MeasureTempChanInfo> _PressSensorData;
            GetRunSensorData(runSerialNum,
                out _SensorData,
                out _TemperatureSensorData,
                out _PressSensorData);

            // Searches only the temperature list. The lookup is keyed by whether the signal is of
            // type SEC2AMP, plus its machine ID and machine-channel ID. An unknown run gives an
            // empty list to search.
            MeasureTempChanInfo info = _TemperatureSensorData.GetFeachInfo(
                timesignal.GetSignalType() == HeatFlowSignalType.SEC2AMP,
                timesignal.GetMachineID(), timesignal.GetMacChnID());
            return info;
        }

        public MeasureTempChanInfo FindPressChannelInfo(string runSerialNum, Signal timesignal)
        {
            List<MeasureTempChanInfo> _SensorData;
            List<MeasureTempChanInfo> _TemperatureSensorData;
            List<MeasureTempChanInfo> _PressSensorData;
            GetRunSensorData(runSerialNum,
                out _SensorData,
                out _TemperatureSensorData,
                out _PressSensorData);
            // Same lookup as FindHeatChannelInfo, run against the pressure list.
            MeasureTempChanInfo info = _PressSensorData.GetFeachInfo(
                timesignal.GetSignalType() == HeatFlowSignalType.SEC2AMP,
                timesignal.GetMachineID(), timesignal.GetMacChnID());
            return info;
        }


        /// <summary>
        /// 在视图关闭时使用
        /// </summary>
        public void Dispose()
        {
            // Each entry stops its helper, ends its thread and detaches its handler before the
            // list is cleared. A later Read creates fresh entries.
            foreach (ParamFileAndThread info in lstParamFileAndThread)
            {
                if (null != info)
                {
                    info.Dispose();
                }
            }

            if (null != m_Timer)
            {
                m_Timer.Stop();
            }
            lstParamFileAndThread.Clear();
        }

    }

    /// <summary>
    /// Handles one run's parameter read. The helper does the reading, the thread runs ReadRun for
    /// this entry, and GetExcelData stores the helper's results and marks the entry done.
    /// </summary>
    class ParamFileAndThread
    {
        private HeatFlowParamHelper m_HeatFlowParamHelper;

        /// <summary>
        /// 类型为读取类型全系数读取线程
        /// </summary>
        private System.Threading.Thread m_Thread;

        private Algorithm.RunInfo m_RunInfo;

        public void Add(HeatFlowParamHelper _HeatFlowParamHelper,
            System.Threading.Thread _Thread, Algorithm.RunInfo _RunInfo)
        {
            m_HeatFlowParamHelper = _HeatFlowParamHelper;
            m_Thread = _Thread;
            m_RunInfo = _RunInfo;

            // Completed reads reach this entry only through this subscription, which Dispose
            // removes.
            m_HeatFlowParamHelper.ReadCompleate +=
                new Action<List<MeasureTempChanInfo>, List<MeasureTempChanInfo>>(GetExcelData);
        }


        /// <summary>
        /// 传感器信息
        /// </summary>
        private List<MeasureTempChanInfo> SensorData = new List<MeasureTempChanInfo>();
        /// <summary>
        /// 温度传感器信息
        /// </summary>
        private List<MeasureTempChanInfo> TemperatureSensorData = new List<MeasureTempChanInfo>();
        /// <summary>
        /// 压力传感器信息
        /// </summary>
        private List<MeasureTempChanInfo> PressSensorData = new List<MeasureTempChanInfo>();

        private void GetExcelData(
            List<MeasureTempChanInfo> lstTemInfo,
            List<MeasureTempChanInfo> lstPressInfo)
        {
            // The helper's lists are kept by reference. A null list becomes an empty one, so
            // GetData and the lookups never see null.
            TemperatureSensorData = lstTemInfo;
            PressSensorData = lstPressInfo;

            if (null == PressSensorData)
            {
                PressSensorData = new List<MeasureTempChanInfo>();
            }

            if (null == TemperatureSensorData)
            {
                TemperatureSensorData = new List<MeasureTempChanInfo>();
            }

            // SensorData is appended to rather than replaced, which is why Read clears it first.
            // Without that, each completion would add the lists again.
            SensorData.AddRange(TemperatureSensorData);
            SensorData.AddRange(PressSensorData);
            // Setting this flag is what lets the manager's timer treat the entry as finished.
            m_IsGetData = true;
        }

        public Algorithm.RunInfo GetRunInfo()
        {
            return m_RunInfo;
        }

        private object obj = new object();

        public void Read(bool isMultiThread)
        {
            // Serializes reads of this entry. The three lists are emptied before anything else
            // happens.
            lock (obj)
            {
                SensorData.Clear();
                TemperatureSensorData.Clear();
                PressSensorData.Clear();

                if (null == m_HeatFlowParamHelper)
                {
                    // Without a helper, the flag is left as it is and nothing is read.
                    return;
                }

                m_IsGetData = false;

                string strPath = m_RunInfo.RunPath;
                // A missing run file completes at once with empty lists, so the entry counts as
                // finished and polling does not wait on it.
                if (String.IsNullOrEmpty(strPath) ||
                    !File.Exists(strPath))
                {
                    GetExcelData(new List<MeasureTempChanInfo>(),
                       new List<MeasureTempChanInfo>());
                    return;
                }

                // The run file's folder is the text before the last backslash: a\b\run.dat gives
                // a\b.
                string folderName = strPath.Substring(0, strPath.LastIndexOf('\\'));

                string[] strFileNames;
                bool isExist = HeatFlowParamHelper.IsAllExist(folderName,
                    out strFileNames);
                if (isExist)
                {
                    // Earlier helper threads are stopped before a new read. Results arrive later
                    // through ReadCompleate into GetExcelData.
                    m_HeatFlowParamHelper.StopThreads();
                    m_HeatFlowParamHelper.Read(strFileNames, isMultiThread);
                }
                else
                {
                    // Missing parameter files also complete with empty data. A warning then names
                    // the folder's last segment: b for a\b.
                    GetExcelData(new List<MeasureTempChanInfo>(),
                       new List<MeasureTempChanInfo>());
                    // Invoke waits until the warning's delegate returns on the UI thread, so this
                    // entry's lock is held until then.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        string strName = System.IO.Path.GetFileNameWithoutExtension(folderName);
                        WpfUtil.WinMsgBox(
                        String.Format(MultiLanguage.GetText(18126), strName
                        ),
                        DHMsgBoxIcon.Warning
                        );
                    }));
                }
            }
        }

        /// <summary>
        /// False while a read is in progress, and true once GetExcelData has run.
        /// </summary>
        private bool m_IsGetData = false;

        public void GetData(out List<MeasureTempChanInfo> _SensorData,
            out List<MeasureTempChanInfo> _TemperatureSensorData,
            out List<MeasureTempChanInfo> _PressSensorData)
        {
            _SensorData = SensorData;
            _TemperatureSensorData = TemperatureSensorData;
            _PressSensorData = PressSensorData;

            if (null == _SensorData)
            {
                _SensorData = new List<MeasureTempChanInfo>();
            }

            if (null == _TemperatureSensorData)
            {
                _TemperatureSensorData = new List<MeasureTempChanInfo>();
            }

            if (null == _PressSensorData)
            {
                _PressSensorData = new List<MeasureTempChanInfo>();
            }
        }

        public bool IsGetData()
        {
            return m_IsGetData;
        }

        /// <summary>
        /// Reflects the helper's threads, not m_Thread.
        /// </summary>
        public bool IsActive()
        {
            bool isActive = true;
            if (null == m_HeatFlowParamHelper)
            {
                isActive = false;
            }
            else
            {
                isActive = m_HeatFlowParamHelper.IsHaveActiveThread;
            }

            return isActive;
        }

        /// <summary>
        /// Passes this entry to ReadRun. A Thread can be started only once, so a second call
        /// throws.
        /// </summary>
        public void StartThread()
        {
            m_Thread.Start(this);
        }

        /// <summary>
        /// 在视图关闭时使用
        /// </summary>
        public void Dispose()
        {
            // Stops the helper's work first, then ends the reader thread if it is still running.
            // It then detaches the handler, so a late completion cannot update this entry.
            if (null != m_HeatFlowParamHelper)
            {
                m_HeatFlowParamHelper.StopThreads();
            }

            if (null != m_Thread &&
                m_Thread.IsAlive)
            {
                m_Thread.Abort();
            }

            if (null != m_HeatFlowParamHelper)
            {
                m_HeatFlowParamHelper.ReadCompleate -=
                    new Action<List<MeasureTempChanInfo>, List<MeasureTempChanInfo>>(GetExcelData);
            }
        }

    }
}
