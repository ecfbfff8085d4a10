/*
 * Base class for algorithms that compute destination signals from a list of source signals. It
 * subscribes to each source signal's change events and copies the changes (name text, unit,
 * measure type, sample parameters, start time, frequency, coordinate range) onto every destination
 * signal, then works out again whether the destinations are valid. SaveAlgorithm writes the type,
 * the version, one element per source and one per destination. LoadDHAlgorithm builds the
 * destinations but only records source serial numbers and types, so one of the Repalce… methods
 * must run afterwards to resolve them into Signal objects. Clone and ReplaceSourceSignalAfterClone
 * work as a pair, using a dictionary keyed by the old serial numbers. PrepareSample and StopSample
 * turn processing on and off around a sampling run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// Subclasses supply CreateSignal and override the empty hooks (CreateOrOpenFile,
    /// InitAttriAndHeader, SaveFileHeader, CalRange and others). The base class keeps the two
    /// signal lists, the event wiring and the persistence format.
    /// </summary>
    public abstract class DHAlgorithm
    {
        /// <summary>
        /// Element and attribute names of the saved XML. SaveAlgorithm writes AlgType and
        /// AlgVersion as attributes and SourceSignal and DesSignal as child elements, and
        /// LoadDHAlgorithm matches child elements by these same names.
        /// </summary>
        public const string XML_ALG_TYPE = "AlgType";
        protected const string XML_FILENAME = "FileName";
        protected const string XML_FILESUFFIX = "FileSuffix";
        protected const string XML_ALG_DESSIGNAL = "DesSignal";
        protected const string XML_ALG_SOURCESIGNAL = "SourceSignal";

        const string XML_ALG_VERSION = "AlgVersion";
        /// <summary>
        /// Handed to every destination signal by InitSignal through SetDHQuery and used by
        /// GetSignalTypeName. Clone copies it from the original rather than from passParam.
        /// </summary>
        public DHQuery m_AlgorithmQuery;   //用于查找算法
        /// <summary>
        /// Passed to each destination signal by InitSignal through SetQuery. Clone takes it from
        /// passParam.query.
        /// </summary>
        public IQuery m_Query;    //用于查找通道组
        public ILookupSignal m_OnlineSignalQuery;
        /// <summary>
        /// Consulted only by IsProcess, and only when the algorithm is online and m_IsProcess is
        /// false. It must be set before IsProcess runs in that state.
        /// </summary>
        public IProject m_Project;

        /// <summary>
        /// SetCollect stores these and also pushes them to the destination signals that already
        /// exist. InitSignal hands them to signals created later.
        /// </summary>
        protected CDataCollect m_SampleDataCollect;   //用于实时数据的获取
        protected EventCollect m_EventCollect;

        //用于加载时记录混合算法的源信号
        protected List<string> m_loadSourceNumbers;
        /// <summary>
        /// Parallel to m_loadSourceNumbers: entry i of each list describes the same source signal.
        /// LoadDHAlgorithm fills both lists, and the Repalce… methods consume them and clear them.
        /// </summary>
        protected List<int> m_LoadSourceTypes;

        //算法目的信号指针
        protected List<Signal> m_DesSignals;

        //算法目信号指针
        protected List<Signal> m_SourceSignals;

        /// <summary>
        /// Written to the XML by SaveAlgorithm. LinkAssicate refuses to link two algorithms whose
        /// values differ.
        /// </summary>
        protected int m_AlgorithmType; //算法类型
        /// <summary>
        /// Starts empty in the constructor, so IsExistSignalType returns false until entries are
        /// added.
        /// </summary>
        protected List<int> m_ExistSignalTypes;

        //算法目标文件路径
        protected string m_AlgDir;

        //算法的关联算法
        protected DHAlgorithm m_AssicateAlgorithm = null;  //关联算法

        //父组.在创建算法时一定要获得其正常的父组
        public Group m_ParentGroup;

        //用于数据计算的类
        protected ProcessData m_ProcessData;

        /// <summary>
        /// Read by IsProcess, IsNeedCal and GetSaveDataAlgorithm. AddDesSignal, InitSignal and
        /// SetOnLineStatus copy it onto the signals. Clone forces it to false on the copy.
        /// </summary>
        protected bool m_IsOnLineStatus;

        //算法的版本设置
        protected int m_AlgVersion = 0;

        //当为目标算法源算法不存储数据
        protected bool m_IsSaveData = true;

        //在线计算有效
        protected bool m_IsProcess = false;

        //是否是高速采集
        protected bool m_IsHighSpeedSample = false;

        //创建算法
        public abstract Signal CreateSignal(int signalType);

        //写数据用的缓冲
        protected byte[] m_TmpData = null;
        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers affect this algorithm
        /// directly.
        /// </summary>
        public List<Signal> DesSignals
        {
            get
            {
                return m_DesSignals;
            }
        }

        public List<Signal> SourceSignals
        {
            get
            {
                return m_SourceSignals;
            }
        }

        //首录的属性
        protected string m_FileName;
        protected string m_FileSuffix;
        /// <summary>
        /// Created in the constructor with a file head size of 4096. CloseFile closes its file and
        /// DelAllFile deletes it.
        /// </summary>
        protected SourceDataOperator m_DataOperator;
        
        //获取计算的算法类型
        public int GetAlgorithmType() { return m_AlgorithmType; }

        /// <summary>
        /// Every list is created here, so each loop in the class is safe to run with zero signals.
        /// m_TmpData stays null until ConvertfloatTobyte or StopSample sets it.
        /// </summary>
        public DHAlgorithm()
        {
            m_DesSignals = new List<Signal>();
            m_SourceSignals = new List<Signal>();

            m_LoadSourceTypes = new List<int>();
            m_loadSourceNumbers = new List<string>();

           
            m_DataOperator = new SourceDataOperator();
            m_DataOperator.SetFileHeadSize(4096);

            m_ProcessData = new ProcessData();
            m_ExistSignalTypes = new List<int>();
            m_IsOnLineStatus = false;
            m_AlgVersion = 0;
            m_IsSaveData = true;
            m_IsProcess = false;
            m_IsHighSpeedSample = false;
        }

        /////////////////////////////////////////////
        //在线&离线置为有效
        protected bool IsProcess()
        {
            // Online: returns true once PrepareSample has set m_IsProcess, and otherwise follows
            // the project's sampling state. Offline: depends only on m_IsProcess, which
            // PrepareSample sets and StopSample clears.
            if (m_IsOnLineStatus)
            {
                if (m_IsProcess) return true;
                return m_Project.IsSampling();
            }
            else
            {
                return m_IsProcess;
            }
        }

        //用于通道组创建后，算法的一些初始化
        public virtual bool InitAlgorithm()
        {
            // Resets every destination signal without touching its status. When called from Clone,
            // the new instance has no signals yet, so the call does nothing there.
            this.PrepareAlgModule(false, true);
            return true;
        }

        //设置数据和事件的收集器
        public void SetCollect(CDataCollect dataCollect, EventCollect eventCollect)
        {
            // Existing destination signals get the new collectors immediately. The fields are then
            // stored so that InitSignal can hand them to signals created later.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetCollect(dataCollect, eventCollect);
            }
            m_SampleDataCollect = dataCollect;
            m_EventCollect = eventCollect;
        }

        //设置目标文件的存储目录
        public void SetDir(String dir)
        {
            m_AlgDir = dir;
        }

        /// <summary>
        /// Destination signals close their own files first, then the shared source-data operator
        /// closes its file.
        /// </summary>
        public virtual void CloseFile()
        {
            //目标信号全部关闭
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].Close();
            }

            //源信号全部关闭打开的文件
            m_DataOperator.CloseFile();
        }

        //计算所需的总的计算数据长度
        public void SetCount(long count) 
        { 
            // The same total count goes to this algorithm's destinations and, when one is linked,
            // to every destination of the associated algorithm.
            for(int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetTotalDataCount(count);
            }
            if (m_AssicateAlgorithm != null)
            {
                for(int i = 0; i < m_AssicateAlgorithm.m_DesSignals.Count; i++)
                    m_AssicateAlgorithm.m_DesSignals[i].SetTotalDataCount(count);
            }
        }

        public bool IsExistSignalType(int signalType)
        {
            for (int i = 0; i < m_ExistSignalTypes.Count; i++)
            {
                if (m_ExistSignalTypes[i] == signalType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches by serial number, not by reference, so a placeholder Signal carrying the same
        /// serial number also counts. Event handlers use this check to ignore events from signals
        /// that are not in the source list.
        /// </summary>
        public bool IsExistSourceSignal(Signal signal)
        {
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].GetSerialNumber() == signal.GetSerialNumber())
                    return true;
            }
            return false;
        }

        public Signal FindSourceSignal(string serialNumber)
        {
            // Linear search that returns the first signal with an equal serial number, or null
            // when none matches. FindDesSignal below works the same way on the destination list.
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].GetSerialNumber() == serialNumber)
                {
                    return m_SourceSignals[i];
                }
            }

            return null;
        }

        public Signal FindDesSignal(string serialNumber)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSerialNumber() == serialNumber)
                {
                    return m_DesSignals[i];
                }
            }

            return null;
        }

        //采样数据变化、源信号通道特征变化
        public virtual void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
        }

        //用于所有采样
        public virtual void PrepareSample(Sample_Info sampleInfo)
        {
            // Copies the run flags, clears each destination's state and the processing data, and
            // then sets m_IsProcess. From this point IsProcess returns true whatever the project
            // reports.
            m_IsSaveData = sampleInfo.m_IsSaveData;
            m_IsHighSpeedSample = sampleInfo.m_IsHighSpeedSample;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].Reset();
            }
            m_ProcessData.Reset();
            m_IsProcess = true;
        }

        //用通过是有参加关联的算法清除关联算法
        public void ClearAssicate() {
            // Each destination drops its own link first, then the algorithm-level link is cleared,
            // so SetCount and GetSaveDataAlgorithm no longer reach the other algorithm.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].ClearAssicate();
            }

            m_AssicateAlgorithm = null;
        }

        //算法全部数据清除、用于运行中算法参加关联算法改变
        public void ClearData()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].ClearBufferData();
            }
        }

        /// <summary>
        /// Null is ignored. The signal takes the algorithm's online state before it is added. The
        /// validity check then runs over every destination, including the new one, so its valid
        /// state follows the current source signals.
        /// </summary>
        protected void AddDesSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.SetOnLineStatus(m_IsOnLineStatus);
                m_DesSignals.Add(signal);
                this.CheckAllSignalValid();
            }
        }

        protected void DelDesSignal(Signal signal)
        {
            if (signal != null)
            {
                // The signal is marked with state 3 and its delete event is fired before it is
                // removed from the list. DeleteAllDesSignal does the same for each signal before
                // clearing the list.
                signal.SetValid(3);
                signal.FireDelSignalEvent();
                m_DesSignals.Remove(signal);
            }
        }

        //删除全部的目标信号
        protected void DeleteAllDesSignal()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetValid(3);
                m_DesSignals[i].FireDelSignalEvent();
            }
            m_DesSignals.Clear();
        }


        //源信号
        protected void AddSourceSignal(Signal signal)
        {
            // There is no duplicate check. Adding a signal that is already present puts it in the
            // list a second time and subscribes its handlers a second time.
            if (signal!=null)
            {
                m_SourceSignals.Add(signal);
                AddSourceSignalEvent(signal);
            }
        }

        //注册源信号的改变事件
        protected void AddSourceSignalEvent(Signal signal)
        {
            // Attaches this instance's handlers to every change event the algorithm follows.
            // ClearSourceSignalEvent must detach the same set.
            if (signal == null) return;
            signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
            signal.EventValidChanged += new EventHandler<SignalEventArgs>(SignalValidChanged);

            signal.CoordinateChanged += new EventHandler<SignalEventArgs>(signal_CoordinateChanged);
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            signal.EventSampleParamChanged += new EventHandler<SignalEventArgs>(signal_EventSampleParamChanged);
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
            signal.EventMeasureTypeChanged += new EventHandler<SignalEventArgs>(signal_EventMeasureTypeChanged);
            signal.EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>(signal_EventAnalysisBlockSizeChanged);
            signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventUnitChanged);
            signal.ModalParamChanged += new EventHandler<SignalEventArgs>(signal_ModalParamChanged);
            signal.EventSampleTimeChanged += new EventHandler<SignalEventArgs>(signal_EventSampleTimeChanged);
            signal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(processSampleFreqChangedEvent);
        }
        //取消注册源信号的改变
        protected void ClearSourceSignalEvent(Signal signal)
        {
            // Detaches only while the signal is still in the source list, so callers must call
            // this before removing the signal. DeleteAllSourceSignal and DeleteSourceSignal do so.
            // Removing a newly built delegate works because C# delegates compare equal by target
            // and method.
            if (!this.m_SourceSignals.Contains(signal)) return;
            signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
            signal.EventValidChanged -= new EventHandler<SignalEventArgs>(SignalValidChanged);
            signal.CoordinateChanged -= new EventHandler<SignalEventArgs>(signal_CoordinateChanged);
            signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            signal.EventSampleParamChanged -= new EventHandler<SignalEventArgs>(signal_EventSampleParamChanged);
            signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
            signal.EventMeasureTypeChanged -= new EventHandler<SignalEventArgs>(signal_EventMeasureTypeChanged);
            signal.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>(signal_EventAnalysisBlockSizeChanged);
            signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventUnitChanged);
            signal.ModalParamChanged -= new EventHandler<SignalEventArgs>(signal_ModalParamChanged);
            signal.EventSampleTimeChanged -= new EventHandler<SignalEventArgs>(signal_EventSampleTimeChanged);
            signal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(processSampleFreqChangedEvent);
        }

        //源信号名称改变时更新目标信号名称
        protected virtual void signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // e.strData is treated as the old name text. In each destination name, its first
            // occurrence is replaced by the source signal's current name, and names that do not
            // contain it are left alone. Example: destination "FFT(CH1)", strData "CH1", new
            // source name "Acc1" gives "FFT(Acc1)".
            string strSource = e.strData;
            if (string.IsNullOrEmpty(strSource))
                return;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                string strDes = m_DesSignals[i].GetName();
                if (strDes.Length < strSource.Length)
                    continue;
                int nPos = strDes.IndexOf(strSource, 0);
                if (nPos == -1)
                    continue;

                string strFront = strDes.Substring(0, nPos);
                string strTail = strDes.Substring(nPos + strSource.Length);

                string strNewName = strFront + e.datachangesignal.GetName() + strTail;
                m_DesSignals[i].ChangeSignalName(strNewName);
            }
        }

        //状态的改变
        protected virtual void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
        }

        //目标信号的序列号改变
        protected virtual void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
        }

        //单位的改变事件
        protected virtual void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Only destinations whose unit equals e.strData receive the source's new unit.
            // Destinations that use a different unit keep it. string.Equals also accepts null on
            // either side.
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                string UnitName = m_DesSignals[i].GetUnit();
                if (string.Equals(e.strData, UnitName))
                {
                    m_DesSignals[i].SetUnit(e.datachangesignal.GetUnit());
                }
            }
        }

        //测量类型的改变事件
        protected virtual void signal_EventMeasureTypeChanged(object sender, SignalEventArgs e)
        {
            int oldMeteraType, measureType;

            // Both the source's meterage type and its measure type are read, and every destination
            // receives the pair.
            oldMeteraType = e.datachangesignal.GetMeterageType();
            measureType = e.datachangesignal.GetMeasureType();

            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetMeasureType(measureType, oldMeteraType);
            }
        }

        protected virtual void signal_ModalParamChanged(object sender, SignalEventArgs e)
        {
            // Copies the source's modal parameters to every destination. Unlike the
            // sample-parameter handlers, this one does not check that the sender is in the source
            // list.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetModalParam(e.datachangesignal.GetModalParam());
            }
        }

        //源信号采样参数改变 需要改变目标信号的采样参数
        protected virtual void signal_EventSampleParamChanged(object sender, SignalEventArgs e)
        {
            // Events from signals that are not current sources are ignored. The other parameters
            // are copied onto each destination, and FireSampleParamChange fires once per
            // destination after all of its setters have run.
            if (!IsExistSourceSignal(e.datachangesignal))
                return;
            int blockSize = e.datachangesignal.GetSampleBlockSize();
            int sampleMode = e.datachangesignal.GetSampleMode();
            int clockMode = e.datachangesignal.GetSampleClockMode();
            int trigMode = e.datachangesignal.GetTrigMode();
            int nPoint = e.datachangesignal.GetTrigDelayCount();
            bool bPostive = e.datachangesignal.IsPostiveDelay();
            int nGroupID = e.datachangesignal.GetChannelGroupID();
            int nChannelID = e.datachangesignal.GetChannelID();
            int nMachineID = e.datachangesignal.GetMachineID();
            int nMacChnID = e.datachangesignal.GetMacChnID();
            int nCellID = e.datachangesignal.GetMacCellID();
            int nInstrumentType = e.datachangesignal.GetInstrumentType();
            int nInterfaceType = e.datachangesignal.GetInterfaceType();

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetSampleBlockSize(blockSize, false);
                m_DesSignals[i].SetSampleMode(sampleMode, false);
                m_DesSignals[i].SetClockMode(clockMode, false);
                m_DesSignals[i].SetTrigMode(trigMode, false);
                m_DesSignals[i].SetDelayPoints(nPoint, bPostive, false);
                m_DesSignals[i].SetMacAndChnID(nGroupID, nChannelID, nMachineID, nMacChnID, nCellID);
                m_DesSignals[i].SetIntrumentInfo(nInstrumentType, nInterfaceType);
                m_DesSignals[i].FireSampleParamChange();
            }
        }

        //源信号删除触发目标信号删除自己
        protected virtual void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // Passes the signal carried in the event arguments to the parent group's DelSignal.
            // Nothing happens when there is no parent group.
            if(null != m_ParentGroup)
                m_ParentGroup.DelSignal(e.datachangesignal);
        }

        //坐标改变的事件
        protected virtual void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null) return;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                // Only destinations set to take their scale automatically follow the source's max
                // and min coordinate values.
                if (!m_DesSignals[i].IsAutoGetScale()) continue;

                m_DesSignals[i].UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), e.datachangesignal.GetMinCoordValue());
            }
        }

        //分析块大小改变
        protected virtual void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
        }

        //采样时间改变
        private void signal_EventSampleTimeChanged(object sender, SignalEventArgs e)
        {
            if (!IsExistSourceSignal(e.datachangesignal))
                return;
            long time = 0;
            // Every destination takes the start time that the source reports for index 0.
            time = e.datachangesignal.GetStartSampleTime(0);

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetSampleTime(time);
            }
        }

        //采样频率改变
        protected virtual void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            if (!IsExistSourceSignal(arg.datachangesignal))
                return;

            // After every destination takes the new frequency, AllParamSignalFileReset rebuilds
            // the headers and creates new files in m_AlgDir. The validity check then runs, so
            // sources with differing frequencies make every destination invalid.
            float value = arg.datachangesignal.GetSampleFreq();
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetSampleFreq(value, 1);//改变目标信号的采样频率
            }
            AllParamSignalFileReset();
            CheckAllSignalValid();
        }

        protected bool IsNeedCal()
        {
            // Always true online. Offline it depends on the SSDHConstValue flag: true only when
            // that flag is false.
            return m_IsOnLineStatus || !SSDHConstValue.bObdeVio_ONLY_UIR;
        }

        //判断是否存在一个目标通道在线
        protected bool IsExistStatusOn()
        {
            bool bStatusOn = false;

            // Stops at the first destination whose status is on. Returns false when there are no
            // destinations.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].IsSignalStatusON())
                {
                    bStatusOn = true;
                    break;
                }
            }

            return bStatusOn;
        }

        //判断是否存在源通道
        protected bool IsExistSourceSignal()
        {
            if (m_SourceSignals.Count == 0)
            {
                return false;
            }
            return true;
        }

        protected void DeleteAllSourceSignal()
        {
            // Each signal is detached while it is still in the list, because
            // ClearSourceSignalEvent checks membership. The list is cleared only afterwards.
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                ClearSourceSignalEvent(m_SourceSignals[i]);
            }
            m_SourceSignals.Clear();
        }

        protected void DeleteSourceSignal(Signal signal)
        {
            // The Contains test does not depend on i. The first pass either detaches and removes
            // the signal and then breaks, or the test fails on every pass. List.Remove takes out
            // only the first occurrence.
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals.Contains(signal))
                {
                    ClearSourceSignalEvent(signal);
                    m_SourceSignals.Remove(signal);
                    break;
                }
            }
        }

        //删除算法中的所有信号
        public void DelAlgorithm()
        {
            // Sources are detached and dropped, destinations are marked and announced as deleted,
            // and then the files are closed and deleted.
            DeleteAllSourceSignal();
            DeleteAllDesSignal();
            DelAllFile();
        }

        //关闭文件
        public virtual void CloseAlgorithm()
        {
            this.CloseFile();
        }

        //删除文件
        public virtual void DelAllFile()
        {
            // Files are closed before the source-data file is deleted.
            this.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }

        //判断当前算法是否存在源数据改变
        protected virtual void SignalValidChanged(object sender, SignalEventArgs args)
        {
            // Ignores validity changes from signals that are not sources of this algorithm.
            if (!IsExistSourceSignal(args.datachangesignal))
                return;
            this.CheckAllSignalValid();
        }

        //验证当前算法所有源信号的采样频率是否一致
        protected bool IsAllSourceSignalFreqSame()
        {
            float sampleFreq = 0.0f;
            //如果源通道信号的采样率都是一样的评判这些通道是满足的
            if (m_SourceSignals.Count <= 1)
            {
                return true;
            }
            else
            {
                sampleFreq = m_SourceSignals[0].GetSampleFreq();
                for (int i = 1; i < m_SourceSignals.Count; i++)
                {
                    float tmp = Math.Abs(sampleFreq - m_SourceSignals[i].GetSampleFreq());
                    if (tmp > 1.0f)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        //验证当前算法所有的目标信号都是有效
        public virtual void CheckAllSignalValid()
        {
            // Every destination gets the same value: 0 when all sources are valid and their
            // frequencies match, otherwise 3. With no sources the result is 0.
            bool bSourceSignalValid = true;
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].IsSignalValid() == false)
                {
                    bSourceSignalValid = false;
                    break;
                }
            }

            if (!IsAllSourceSignalFreqSame())
            {
                bSourceSignalValid = false;
            }

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (bSourceSignalValid)
                {
                    m_DesSignals[i].SetValid(0);
                }
                else
                {
                    m_DesSignals[i].SetValid(3);
                }
            }
        }

        //初始化信号
        protected void InitSignal(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            // The collectors, online state, parent algorithm and both queries are set before
            // signal.InitSignal runs, so that call sees this algorithm's context.
            signal.SetCollect(m_SampleDataCollect, m_EventCollect);
            signal.SetOnLineStatus(m_IsOnLineStatus);
            signal.SetParentAlg(this);
            signal.SetQuery(this.m_Query);
            signal.SetDHQuery(this.m_AlgorithmQuery);

            signal.InitSignal();
        }

        //获取信号的类型名称
        public string GetSignalTypeName(int signalType)
        {
            // Requires m_AlgorithmQuery to be set; otherwise the call throws a
            // NullReferenceException.
            return this.m_AlgorithmQuery.GetSignalTypeName(signalType);
        }

        public virtual void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool isSaveFile)
        {
        }


        protected void CheckAndChangeFileHeadAndAttriSame()
        {
            // ChangeHeaderAttriSameParam is called for each destination. The header is saved once,
            // with flag 1, if any destination returns false from it while still storing data.
            bool bIsSame = true;//只要一个信号属性存储，则设置为不一样了
            for (int i = 0; i< DesSignals.Count; i++)
            {
                if (DesSignals[i].ChangeHeaderAttriSameParam())
                {
                    continue;
                }
                else if (!DesSignals[i].GetAttri().m_IsStoreData)
                {
                    continue;
                }
                bIsSame = false;
            }

            if (!bIsSame)
            {
                this.SaveFileHeader(1);//退出Item选择算法并退出的时候
            }
        }

        //保存文件头
        protected virtual void SaveFileHeader(int isCorectSaveFlag)
        {
        }

        //从文件中解析算法信息
        public virtual void LoadDHAlgorithm(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            // The directory and online state are set, and the pending source lists emptied, before
            // the child nodes are read. A DesSignal element needs a SignalType attribute and
            // creates its signal through CreateSignal. A SourceSignal element needs both
            // SignalType and SerialNumber and is only recorded, not resolved. Elements that lack
            // their attributes are skipped.
            int i;
            XmlNode childNode = null;
            XmlNode typeNode;
            Signal newpSignal = null;
            this.SetDir(directory);
            m_IsOnLineStatus = isOnLine;
            m_loadSourceNumbers.Clear();
            m_LoadSourceTypes.Clear();
            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                childNode = node.ChildNodes[i];
                string nodeName = childNode.Name;
                if (nodeName == null)
                {
                    continue;
                }
                if (string.Equals(nodeName, XML_ALG_DESSIGNAL))
                {
                    typeNode = childNode.Attributes["SignalType"];
                    if (typeNode == null)
                    {
                        continue;
                    }
                    int type = ObdeVio.ExtFun.ToInt(typeNode.InnerText);
                    newpSignal = this.CreateSignal(type);
                    if (newpSignal == null)
                    {
                        continue;
                    }
                    newpSignal.LoadSignal(childNode, directory, isNew, isOnLine);
                }
                else if (string.Equals(nodeName, XML_ALG_SOURCESIGNAL))
                {
                    XmlNode signalType = childNode.Attributes["SignalType"];
                    XmlNode signalSerial = childNode.Attributes["SerialNumber"];
                    if (signalType == null || signalSerial == null)
                    {
                        continue;
                    }
                    int type = ObdeVio.ExtFun.ToInt(signalType.InnerText);
                    string serial = signalSerial.InnerText;
                    m_loadSourceNumbers.Add(serial);
                    m_LoadSourceTypes.Add(type);
                }
            }

            // With both flags false, the base PrepareAlgModule does nothing. Sources are resolved
            // later by a Repalce… method.
            this.PrepareAlgModule(false, false);//加载或创建时不产生文件
            this.CreateOrOpenFile(directory, isNew);
        }

        /// <summary>
        /// isResetSignal resets each destination. isDelFileData sets status 1 on destinations that
        /// are not real-time. InitAlgorithm passes (false, true), loading passes (false, false) and
        /// AllParamSignalFileReset passes (true, true).
        /// </summary>
        protected virtual void PrepareAlgModule(bool isDelFileData = false, bool isResetSignal = true)
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (isResetSignal)
                {
                    DesSignals[i].Reset();
                }

                if (!isDelFileData)
                {
                    continue;
                }

                if (!DesSignals[i].IsRealTime())
                {
                    DesSignals[i].SetSignalStatus(1);
                }
            }
        }

        //用于算法信号算法产生文件
        protected virtual void CreateOrOpenFile(string directory, bool isCreate)
        {
        }

        //根据不同的算法初始化文件首录和元素
        protected virtual void InitAttriAndHeader(Signal signal)
        {
        }

        //用于所有采样、文件头因参数改变已经不对、根据目标信号的参数初始化算法信号参数(目前时间  采样频率)
        protected void AllParamSignalFileReset()
        {
            // Signals are reset and have their status set first. Each destination's attributes and
            // header are then initialised, and new files are created in m_AlgDir last.
            this.PrepareAlgModule(true, true);
            for (int i = 0; i < DesSignals.Count; i++)
            {
                InitAttriAndHeader(DesSignals[i]);//初始化三个属性信息
            }

            CreateOrOpenFile(m_AlgDir, true);//产生新文件
        }

        public virtual void SaveAlgorithm(XmlElement node)
        {
            // Sources are saved only as a SignalType and SerialNumber pair, the same attribute
            // names LoadDHAlgorithm reads back. Each destination writes its own content through
            // SaveSignal.
            string s = m_AlgorithmType.ToString();
            node.SetAttribute(XML_ALG_TYPE, s);

            s = m_AlgVersion.ToString();
            node.SetAttribute(XML_ALG_VERSION, s);

            for (int i = 0; i < this.SourceSignals.Count; i++)
            {
                XmlElement signal = node.OwnerDocument.CreateElement(XML_ALG_SOURCESIGNAL);
                node.AppendChild(signal);
                signal.SetAttribute("SignalType", SourceSignals[i].GetSignalType().ToString());
                signal.SetAttribute("SerialNumber", SourceSignals[i].GetSerialNumber());
            }

            for (int i = 0; i < DesSignals.Count; i++)
            {
                XmlElement childNode = node.OwnerDocument.CreateElement(XML_ALG_DESSIGNAL);
                node.AppendChild(childNode);
                DesSignals[i].SaveSignal(childNode);
            }
        }

        //copy algorithm
        public virtual DHAlgorithm Clone(Group cloneParentGroup, 
            PassParam passParam, string directory, bool isNew)
        {
            // Activator.CreateInstance needs a public parameterless constructor on the runtime
            // subclass. When passParam.isAssciate is set, the original (this) gets the clone as
            // its associated algorithm, not the other way round.
            DHAlgorithm cloneAlg = (DHAlgorithm)Activator.CreateInstance(this.GetType());

            cloneAlg.m_Query = passParam.query;
            cloneAlg.m_ParentGroup = cloneParentGroup;
            cloneAlg.m_SampleDataCollect = passParam.datacollect;
            cloneAlg.m_AlgorithmQuery = this.m_AlgorithmQuery;
            cloneAlg.m_EventCollect = passParam.eventcollect;

            cloneAlg.m_OnlineSignalQuery = m_OnlineSignalQuery;
            cloneAlg.m_Project = m_Project;
            if (passParam.isAssciate)
            {
                m_AssicateAlgorithm = cloneAlg;
            }
            cloneAlg.InitAlgorithm();
            cloneAlg.SetDir(directory);
            // The clone shares the original's source Signal objects and subscribes to their events
            // itself. ReplaceSourceSignalAfterClone can later swap them out.
            foreach (var signal in m_SourceSignals)
            {
                cloneAlg.AddSourceSignal(signal);
            }

            foreach (var m_DesSignal in m_DesSignals)
            {
                // Each destination is cloned, initialised and added. Its old serial number is
                // recorded in passParam.dictionary so that other clones can map their sources onto
                // the copy.
                Signal tmpSignal = m_DesSignal.Clone(passParam);
                cloneAlg.InitSignal(tmpSignal);
                cloneAlg.AddDesSignal(tmpSignal);
                passParam.dictionary[m_DesSignal.GetSerialNumber()] = tmpSignal;
            }

            cloneAlg.m_IsOnLineStatus = false;

            return cloneAlg;
        }

        public virtual void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {

            // A snapshot is taken because DeleteAllSourceSignal empties the list. Each source is
            // swapped for the dictionary entry with its serial number, or else for a placeholder
            // with the same serial number, type and an empty DataBuffer, keeping the original
            // order. Example: sources A and B with only A in the dictionary become A′ and a
            // placeholder B.
            List<Signal> list = m_SourceSignals.ToArray().ToList<Signal>();
            this.DeleteAllSourceSignal();
           
            for (int i = 0; i < list.Count; i++)
            {
                string serialNumber = list[i].GetSerialNumber();
                if (dictionary.Keys.Contains(serialNumber))
                {
                    this.AddSourceSignal(dictionary[serialNumber]);
                }
                else
                {
                    Signal signalTmp = new Signal();
                    signalTmp.SetSerialNumber(list[i].GetSerialNumber());
                    signalTmp.SetSignalType(list[i].GetSignalType());
                    if (signalTmp.GetDataBuffer() == null)
                        signalTmp.SetDataBuffer(new DataBuffer(0));

                    this.AddSourceSignal(signalTmp);
                }
            }

            list = null;
        }

        //是否需要将算法改变
        public virtual bool RepalceSourceSignalAfterOpenRun(ILookupSignal iFind)
        {

            bool bResult = true;
            string serialNumber;
            int sigtype;
            Signal pSourceSignal;

            // Sources are resolved only when both pending lists have the same length. Each
            // unresolved one becomes a placeholder and makes the result false. The lists are
            // cleared in every case, so a second call adds nothing. The result is true when every
            // source was found or nothing was pending.
            if (m_loadSourceNumbers.Count == m_LoadSourceTypes.Count)//重搭
            {
                for (int i = 0; i < this.m_loadSourceNumbers.Count; i++)
                {
                    serialNumber = m_loadSourceNumbers[i];
                    sigtype = m_LoadSourceTypes[i];
                    pSourceSignal = iFind.FindSignal(sigtype, serialNumber);
                    if (pSourceSignal == null)
                    {
                        bResult = false;
                        pSourceSignal = new Signal();
                        pSourceSignal.SetSerialNumber(serialNumber);
                        pSourceSignal.SetSignalType(sigtype);
                        if (pSourceSignal.GetDataBuffer() == null)
                            pSourceSignal.SetDataBuffer(new DataBuffer(0));
                    }
                    AddSourceSignal(pSourceSignal);
                }
            }
            this.m_loadSourceNumbers.Clear();
            this.m_LoadSourceTypes.Clear();
            
            
            this.CheckAndChangeFileHeadAndAttriSame();
            return bResult;
        }

        public virtual bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            bool bResult = true;
            string serialNumber;
            int sigtype;
            Signal pSourceSignal;

            if (m_loadSourceNumbers.Count == m_LoadSourceTypes.Count)//重搭
            {
                for (int i = 0; i < this.m_loadSourceNumbers.Count; i++)
                {
                    serialNumber = m_loadSourceNumbers[i];
                    sigtype = m_LoadSourceTypes[i];
                    // Same as RepalceSourceSignalAfterOpenRun, but the lookup goes through
                    // Signal.FindSignal with the source and destination time-analysis queries.
                    pSourceSignal = Signal.FindSignal(sigtype, serialNumber, iFind, sourceTimeAnalysis, desTimeAnalysis);
                    if (pSourceSignal == null)
                    {
                        bResult = false;
                        pSourceSignal = new Signal();
                        pSourceSignal.SetSerialNumber(serialNumber);
                        pSourceSignal.SetSignalType(sigtype);
                        if (pSourceSignal.GetDataBuffer() == null)
                            pSourceSignal.SetDataBuffer(new DataBuffer(0));
                    }
                    AddSourceSignal(pSourceSignal);
                }
            }

            this.m_loadSourceNumbers.Clear();
            this.m_LoadSourceTypes.Clear();

            
            this.CheckAndChangeFileHeadAndAttriSame();
            return bResult;
 
        }

        public virtual void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
        }

        //设置算法的所有目标信号的状态（用于打开文件）
        public void SetAllSignalValid(int isValid)
        {
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                m_DesSignals[i].SetValid(isValid);
            }
        }

        public virtual void StopSample()
        {
            // The flags return to their constructor defaults. m_TmpData becomes an empty array, so
            // the next ConvertfloatTobyte with a dataCount above 0 allocates a new buffer.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].StopSample();
            }

            m_IsProcess = false;

            m_IsHighSpeedSample = false;
            m_IsSaveData = true;
            this.m_TmpData = new byte[0];
        }

        //是否可以修改某些参数,找打参数需要修改,则放回true
        public bool IsModify() { return true; }

        //设置算法中所有的信号的状态
        public void SetAlgSignalStatus(int state)
        {
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetSignalStatus(state);
            }
        }

        //设置算法中所有的信号的在线状态
        public void SetOnLineStatus(bool isOnLineStatus)
        {
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetOnLineStatus(isOnLineStatus);
            }
            m_IsOnLineStatus = isOnLineStatus;
        }

        //判断源信号是否可以连接到算法
        public bool IsExistLinkSourceSignal(Signal sourceSignal)
        {
            // Refuses a signal that is already a source (compared by reference) or that any
            // existing source rejects through IsSignalCanSetSource. With no sources it returns
            // true.
            for (int i = 0; i < SourceSignals.Count; i++)
            {
                if (SourceSignals[i] == sourceSignal)
                {
                    return false;
                }
            }

            for (int i = 0; i < SourceSignals.Count; i++)
            {
                if (!SourceSignals[i].IsSignalCanSetSource(sourceSignal))
                {
                    return false;
                }
            }

            return true;
        }

        public virtual void ChangeMemoryBufferCount()
        {
            for (int i = 0, count = m_DesSignals.Count; i < count; ++i)
            {
                m_DesSignals[i].InitMemoryBufferCount();
            }
        }
        //计算开辟跳读算法所需要的缓存
        public int NeedJumpBufferCount()
        {

            // Sums each destination's requirement. With no destinations the result is 0.
            int needJumpBufferCount = 0;
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                needJumpBufferCount += DesSignals[i].NeedJumpBufferCount();
            }
            return needJumpBufferCount;
        }
        //结果统计需要开辟的缓存
        public int NeedStatBufferCount()
        {
            int needStatBufferCount = 0;
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                needStatBufferCount += this.DesSignals[i].NeedStatBufferCount();
            }
            return needStatBufferCount;
        }

        //计算开辟"算法计算需要的结果序列号"所需的缓存
        public virtual int NeedSerialBufferCount()
        {
            int needSerialBufferCount = 0;
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                needSerialBufferCount += DesSignals[i].NeedSerialBufferCount();
            }
            return needSerialBufferCount;
        }

        //计算开辟一个块所需要的缓存大小
        public virtual int NeedOneBlockBufferSize(ref int needBufferSize)
        {
            int needBufferCount = 0;
            for (int i = 0; i < this.DesSignals.Count; ++i)
            {
                // The same ref variable goes to every destination in turn, so each signal sees,
                // and may change, the value left by the one before it.
                needBufferCount += this.DesSignals[i].NeedOneBlockBufferSize(ref needBufferSize);
            }
            return needBufferCount;
        }

        //用于超大文件操作计算、超大文件计算
        public virtual int GetFileOperatorCount()
        {
            return 0;
        }

        //设置采样时间
        public void SetSampleTime(long sampleTime)
        {
           
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetSampleTime(sampleTime);
            }
        }

        //计算分析需要连续数据
        public virtual void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        //设置文件头
        public void SetHeader(SignalHeader signalHead)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetHeader(signalHead);
            }
        }


        //用于检验一个信号是否属于当前的算法
        public bool IsExistDesSignal(Signal signal)
        {
            // Membership is decided by serial number. Throws if either serial number is null or
            // the argument is null.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSerialNumber().Equals(signal.GetSerialNumber()))
                {
                    return true;
                }
            }

            return false;
        }

        //设置是否自动获取最大最小值
        public virtual void ChangeGetCoordStatus(Signal signal, bool isAutoGetScale)
        {
            // Only signals belonging to this algorithm have their flag changed, on the passed
            // object itself. Turning auto-scale on copies the first source's max and min when a
            // source exists. Turning it off keeps the current values.
            if (IsExistDesSignal(signal))
            {
                signal.GetAttri().m_IsAutoGetScale = isAutoGetScale;
            }
            else
                return;
            //若选择自动选最值功能，且源通道存在，将源通道最值赋予该目标信号
            if (!isAutoGetScale) return;
            if (SourceSignals.Count == 0) return;
            signal.ChangeMaxMinValue(SourceSignals[0].GetMaxCoordValue(), SourceSignals[0].GetMinCoordValue());
        }

        //子类必须重载计算的函数
        public virtual void CalRange(int instatntIndex, double startTime, double endTime, double pos)
        {
        }

        public virtual void StopCal()
        {
        }

        //将数据转换为字符缓冲
        protected byte[] ConvertfloatTobyte(float[] data, int dataCount, int offset = 0)
        {
            // The buffer is reused when it is already large enough, so the returned array may be
            // longer than dataCount*4 bytes and is overwritten by the next call. The offset counts
            // floats. Example: dataCount 256 and offset 10 copy bytes 40 to 1063 of data into
            // bytes 0 to 1023.
            if (m_TmpData != null && this.m_TmpData.Length >= dataCount * 4)
            {
            }
            else
            {
                m_TmpData = new byte[dataCount * 4];
            }

            Buffer.BlockCopy(data, offset * 4, m_TmpData, 0, dataCount * 4);
            return m_TmpData;
        }

        protected DHAlgorithm GetSaveDataAlgorithm(bool isIgnoreSaveDataStatus = false)
        {
            // Returns null when saving is off, unless the ignore flag is set. Otherwise it returns
            // the associated algorithm, or this when offline with no association. Online with no
            // association it returns null.
            if (!isIgnoreSaveDataStatus && !m_IsSaveData)
                return null;

            DHAlgorithm alg = m_AssicateAlgorithm;
            if (!m_IsOnLineStatus && alg == null)
                alg = this;

            return alg;
        }
        //获取算符的当前块大小
        public int GetInstantBlockSize()
        {
            // Uses the first destination's block size, or 1024 when there are no destinations.
            // GetHardInstantBlockSize and the two frequency getters follow the same pattern, with
            // 1000 as their default.
            int nInstanceBlockSize = 1024;
            if (DesSignals.Count > 0)
            {
                nInstanceBlockSize = DesSignals[0].GetSampleBlockSize();
            }
            return nInstanceBlockSize;
        }//获取算符的当前块大小

        public int GetHardInstantBlockSize()
        {
            int nInstanceBlockSize = 1024;
            if (DesSignals.Count > 0)
            {
                nInstanceBlockSize = DesSignals[0].GetHardSampleBlockSize();
            }
            return nInstanceBlockSize;
        }

        //获取算符的采样频率
        public float GetSampleFreq()
        {
            if (DesSignals.Count > 0)
            {
                return DesSignals[0].GetSampleFreq();
            }
            else
            {
                return 1000;
            }
        }

        public float GetHardSampleFreq()
        {
            if (DesSignals.Count > 0)
            {
                return DesSignals[0].GetHardSampleFreq();
            }
            else
            {
                return 1000;
            }
        }

        public virtual bool SetParamValue(string paramID, object value)
        {
            return false;
        }

        //获取算法中参数的值
        public virtual bool GetParamValue(string paramName, object paramobj, out object valueobj)
        {
            valueobj = null;
            return false;
        }

        //通过连接源信号获取目标信号
        public virtual List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // The base version ignores its arguments and returns the live destination list.
            return DesSignals;
        }

        //是否和另外一个算法是相同的
        public virtual bool IsSameParam(DHAlgorithm alg)
        {
            // Sources are compared by name, position by position. Destinations are compared only
            // by count.
            if (alg.m_SourceSignals.Count != m_SourceSignals.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < alg.m_SourceSignals.Count; i++)
                {
                    if (alg.m_SourceSignals[i].GetName() != m_SourceSignals[i].GetName())
                    {
                        return false;
                    }
                }
            }

            if (alg.m_DesSignals.Count != m_DesSignals.Count)
            {
                return false;
            }

            return true;
        }

        //通过数据进行计算
        public virtual long CalResultByReadFileData(int instatntIndex, long startPos, long dataCount, object obj, ref float[] data)
        {
            return 0;
        }
        //通过数据进行计算
        public virtual long CalResultByReadFileData(int instatntIndex, long startPos, long dataCount, object obj, ref double[] data)
        {
            return 0;
        }


        //设置是否需要连接，相应功能的算法
        public bool LinkAssicate(DHAlgorithm alg)
        {
            // Requires equal algorithm types, equal destination counts and a successful
            // LinkAssicate for each pair of destinations in order. If a pair fails, the method
            // returns false without setting m_AssicateAlgorithm, and pairs linked before it stay
            // as they are.
            if (alg.m_AlgorithmType != m_AlgorithmType) return false;
            if (m_DesSignals.Count != alg.m_DesSignals.Count) return false;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (!m_DesSignals[i].LinkAssicate(alg.m_DesSignals[i])) return false;
            }

            m_AssicateAlgorithm = alg;

            return true;
        }

        //获取对应的父分析
        public Analysis GetParentAnalysis()
        {
            // Returns null when there is no parent group; otherwise the parent group supplies the
            // analysis.
            if (m_ParentGroup == null)
                return null;
            return m_ParentGroup.GetParentAnalysis();
        }


        //虚函数和界面相关

        //用于算符处理后操作
        public virtual void SwitchMenu(string menuName)
        {
        }

        //用于开关某个菜单
        public virtual void SwitchModule(string moduleType)
        {
        }

    }
}
