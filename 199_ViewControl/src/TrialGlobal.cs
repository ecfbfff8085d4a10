/*
 * Drives the trial chart view, with its top table, bottom record table and curve area, in either
 * analysis or online mode. LoadUI is the central rebuild: it detaches signal events, may read the
 * layout text file, gathers signals and channels, rebuilds the DataMgr, re-attaches events and
 * reloads the tables. The layout file holds the virtual-channel section and parameter header,
 * which the record methods treat as the first eight lines, followed by one record per line until
 * the first empty line. Adding, inserting and deleting records rewrite the file through a "_bak"
 * copy that then replaces the original. Page size, refresh rate and the layout folder are read
 * once in the static constructor, and Init must run after m_IsAnalysis and the controller are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using System.Windows.Media;
using Algorithm;
using Channel;
using System.IO;
using Common;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// trial chat界面的入口
    /// </summary>
    public class TrialGlobal
    {
        private const int InValidPageIndex = -1;
        /// <summary>
        /// 布局文件名
        /// </summary>
        private const string LayOutTextFileName = "StaticChat.txt";
        private const string XML_ROOT = "StaticChat";
        private const string XML_BOTTOMTABLE = "BottomTable";
        private const string XML_TOPTABLE = "TopTable";
        private const string XML_RECORDS = "Records";
        private const string XML_RECORD = "Record";
        /// <summary>
        /// UI控件
        /// </summary>
        public TrialView m_StaticView;
        /// <summary>
        /// UI控件
        /// </summary>
        public MainPanel m_MainPanel;
        /// <summary>
        /// 虚拟通道管理
        /// </summary>
        private VirChnGroup m_VirChnGroup;
        /// <summary>
        /// 稳定时间管理
        /// </summary>
        private StableTimeGroup m_StableTimeGroup;
        /// <summary>
        /// 底部表格最大行数
        /// </summary>
        public static readonly int MaxRowCount;
        /// <summary>
        /// 支持显示的Signal类型
        /// </summary>
        public List<int> SupportSignalType;
        /// <summary>
        /// 表格每秒刷新频率
        /// </summary>
        public static readonly int RefreshCountPerSecond;
        /// <summary>
        /// TrialCaht布局的根目录
        /// </summary>
        public static readonly string LayOutFileRootFolder;
        /// <summary>
        /// 在线/数据分析的controller
        /// </summary>
        public IMainController m_MainController;
        /// <summary>
        /// Used only in analysis mode by LoadUI to restore the yellow-line position; when it is
        /// null the position is not restored.
        /// </summary>
        public IDataPreview m_DataPreView;
        /// <summary>
        /// 该界面是用于数据分析 还是用于在线
        /// </summary>
        public bool m_IsAnalysis;
        /// <summary>
        /// 布局参数
        /// </summary>
        private TrialParam m_TrialParam;
        /// <summary>
        /// 数据管理--负责显示的值
        /// </summary>
        private DataMgr m_DataMgr;
        /// <summary>
        /// 修改底部表格的名称
        /// </summary>
        /// <param name="experimentName"></param>
        public void ChangeBottomTableExperimentName(string experimentName)
        {
            // Keeping the name in the parameters as well matters because every LoadUI passes
            // m_TrialParam.ExperimentName back to the bottom table.
            m_TrialParam.ExperimentName = experimentName;
            m_MainPanel.GetBottomTable().SetExperimentName(experimentName);
        }
        /// <summary>
        /// 索引信号事件注销
        /// </summary>
        private void UnRegisterSignalEvent()
        {
            // Must run while m_DataMgr still holds the old signals; once it is rebuilt, the old
            // signals could no longer be reached to remove these handlers.
            List<Signal> lst = m_DataMgr.GetAllSignal();
            for (int i = 0; i < lst.Count; i++)
            {
                lst[i].EventStatusChanged -= TrialGlobal_EventStatusChanged;
                lst[i].EventDelSignal -= TrialGlobal_EventDelSignal;
            }
        }
        /// <summary>
        /// 索引信号事件注册
        /// </summary>
        private void RegisterSignalEvent()
        {
            // Called after InitDataMgr so the handlers attach to the newly gathered signals.
            List<Signal> lst = m_DataMgr.GetAllSignal();
            for (int i = 0; i < lst.Count; i++)
            {
                lst[i].EventStatusChanged += TrialGlobal_EventStatusChanged;
                lst[i].EventDelSignal += TrialGlobal_EventDelSignal;
            }
        }
        /// <summary>
        /// 加载界面
        /// </summary>
        public void LoadUI(bool isNeedLoadRealTimeLayOut=false, string realTimeLayOutPath="")
        {
            //注销注册事件
            UnRegisterSignalEvent();
            //加载布局
            bool isNeedLoadLayOut = false;
            // Analysis mode always reads the run's layout file; online mode reads only when the
            // caller asks, and then from the given path.
            if (m_IsAnalysis)
            {
                isNeedLoadLayOut = true;
            }
            else
            {
                isNeedLoadLayOut = isNeedLoadRealTimeLayOut;
            }
            // These defaults stand when no layout is read: zero records and an empty page.
            int recordCount = 0;
            List<string> lstRecord = new List<string>();
            if (isNeedLoadLayOut)
            {
                // On failure LoadLayOut clears the virtual algorithms and resets the parameters
                // itself, so the rebuild below goes on with defaults.
                LoadLayOut(realTimeLayOutPath, ref recordCount, ref lstRecord);
            }
            //重新构建数据管理
            List<Signal> lstSignal;
            List<HardChannel> lstHardChannel;
            // Signals are gathered after the layout load because the virtual signals come from
            // m_VirChnGroup, which LoadLayOut has just filled.
            GetChannelsAndSignals(out lstSignal, out lstHardChannel);
            List<Signal> lstBottomSignal;
            List<int> lstDot;
            m_TrialParam.GetBottomTableSignal(out lstBottomSignal, out lstDot);
            InitDataMgr(lstHardChannel, lstSignal, lstBottomSignal, lstDot);
            //注册事件
            RegisterSignalEvent();
            //重新加载
            m_MainPanel.GetTopTable().InitUI(m_DataMgr.GetTopTableSignals());
            // lstRecord holds only the last page, while recordCount is the total, so the table can
            // work out the page count.
            m_MainPanel.GetBottomTable().LoadLayOut(lstRecord, m_TrialParam.GetBottomTableSignal(),recordCount, m_TrialParam.ExperimentName);
            //重置曲线区域
            m_StaticView.ResetParam();
            // After the curve area is reset, the cursor is pushed back into the new wrappers from
            // the preview's instant index and yellow-line position.
            if (m_IsAnalysis && m_DataPreView!=null)
            {
                //加载黄线位置
                PreviewInfo info = m_DataPreView.GetTimeArea();
                int instantIndex = info.InstantIndex;
                double minTime = info.StartTime;
                double maxTime = info.EndTime;
                double yellowLinePos = m_DataPreView.GetYellowLinePos();
                ChangeYellowPos(instantIndex, yellowLinePos);
            }
            //是否更改界面的状态背景色
            CheckIsStoringData();
        }
        /// <summary>
        /// 停止底部表格的定时器
        /// </summary>
        public void StopBottomTableDingShiTimer()
        {
            m_MainPanel.GetBottomTable().StopTimer();
        }
        /// <summary>
        /// 检查是否正在采样数据，并作出界面的改变
        /// </summary>
        public void CheckIsStoringData()
        {
            //是否采样数据
            bool isStoring = false;
            // Storing means sampling that is not scope sampling; with no controller it counts as
            // not storing.
            if (m_MainController != null && m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                isStoring = true;
            }
            SetIsStoringData(isStoring);
        }
        /// <summary>
        /// 设置界面是否正在采样数据
        /// </summary>
        /// <param name="isStoring"></param>
        public void SetIsStoringData(bool isStoring)
        {
            BottomTable bottomTable = m_MainPanel.GetBottomTable();
            // Dispatcher.Invoke runs each update synchronously on the thread that owns the bottom
            // table, so this method can be called from a worker thread.
            bottomTable.Dispatcher.Invoke(new Action(() =>
            {
                bottomTable.SetIsStoringData(isStoring);
            }));
	        bottomTable.Dispatcher.Invoke(new Action(() =>
	        {
		        m_StaticView.SetIsStoringData(isStoring);
	        }));
        }
        /// <summary>
        /// 设置风格
        /// </summary>
        /// <param name="styleParamter"></param>
        public void SetStyleParam(StyleParamter styleParamter)
        {
            System.Drawing.Color background = styleParamter.ClrChartPanel;
            // The System.Drawing color is copied channel by channel into a WPF color, and one
            // brush is shared by both tables.
            Color backgroundMedia = Color.FromArgb(background.A, background.R, background.G, background.B);
            Brush brush = new SolidColorBrush(backgroundMedia);
            m_MainPanel.GetTopTable().Background = brush;
            m_MainPanel.GetBottomTable().Background = brush;
        }
        /// <summary>
        /// 加载布局:记录布局和计算通道布局
        /// </summary>
        private bool LoadLayOut(string realTimeLayOutPath, ref int totalCount, ref List<string> lstRecord)
        {
            //获取布局文件路径
            bool bSucc;
            string filePath;
            ILookupSignal iLookupSignal =null;
            // Analysis mode reads the file in the active run's directory and resolves signals
            // against the active run; online mode uses the given path and the online query.
            if (m_IsAnalysis)
            {
                bSucc = GetLayOutFilePath(out filePath);
                iLookupSignal = m_MainController.GetIProject().GetActiveIRun();
            }
            else
            {
                bSucc = true;
                filePath = realTimeLayOutPath;
                iLookupSignal = m_MainController.GetOnlineQuery();
            }
            // On any failure the method returns false without touching totalCount or lstRecord,
            // after clearing the virtual algorithms and resetting the parameters.
            if (bSucc == false || File.Exists(filePath) == false  || iLookupSignal==null )
            {
                m_VirChnGroup.ClearAllAlgorithm();
                m_TrialParam.Reset();
                return false;
            }
            //加载虚拟通道
            StreamReader sr = new StreamReader(filePath);
            m_VirChnGroup.LoadLayOut(sr, iLookupSignal);
            // The stable-time and virtual signals are passed in so the header can refer to signals
            // that do not come from the lookup source.
            m_TrialParam.LoadHeader(sr, iLookupSignal, m_StableTimeGroup.GetStableTimeSignal(), m_VirChnGroup.GetAllVirSignal());
            totalCount = GetRecordCount(sr);
            sr.Close();
            sr.Dispose();
            if (totalCount > 0)
            {
                // This is the index of the last page. With MaxRowCount 200, 450 records give
                // (449)/200 = 2, the page holding records 400 to 449, and exactly 200 records give
                // page 0.
                int pageIndex = (totalCount - 1) / TrialGlobal.MaxRowCount;
                // The file is opened again here because ReadRecord starts from the top and skips
                // the eight header lines itself.
                lstRecord = this.ReadRecord(filePath, pageIndex);
            }
            return true;
        }
        /// <summary>
        /// 保存实时布局
        /// </summary>
        /// <param name="realTimeLayOutPat"></param>
        public void SaveRealTimeLayOut(string realTimeLayOutPat)
        {
            // The file is overwritten with only the header in real-time form, so any records that
            // followed are dropped.
            WriteFileHeader(realTimeLayOutPat, true);
        }
        /// <summary>
        /// 删除布局文件：包括虚拟通道布局和记录布局
        /// </summary>
        public void DeleteLayOutFile()
        {
            string filePath;
            bool bSucc = GetLayOutFilePath(out filePath);
            if (bSucc == false)
            {
                return;
            }
            // Only the active run's layout file is removed; File.Delete does not throw when the
            // file is already absent.
            File.Delete(filePath);
        }

        /// <summary>
        /// 删除所有记录
        /// </summary>
        public void DeleteAllRecords()
        {
            string filePath;
            bool bSucc = GetLayOutFilePath(out filePath);
            if (bSucc == false || File.Exists(filePath)==false)
            {
                return;
            }
            // Copying only the eight header lines to the backup and then swapping it in drops
            // every record but keeps the virtual-channel and parameter layout.
            string backupFilePath = GetBackupFilePath(filePath);
            StreamWriter swBackUp = new StreamWriter(backupFilePath, false);
            StreamReader sr = new StreamReader(filePath);
            //读取布局头
            for (int i = 0; i < 8; i++)
            {
                string strTemp = sr.ReadLine();
                swBackUp.WriteLine(strTemp);
            }
            sr.Close();
            sr.Dispose();
            swBackUp.Close();
            swBackUp.Dispose();
            // The original is deleted before the move because File.Move fails when the target
            // already exists.
            File.Delete(filePath);
            File.Move(backupFilePath, filePath);
        }

        /// <summary>
        /// 删除选中的记录
        /// </summary>
        /// <param name="lstTimeBinary"></param>
        public void DeleteRecords(List<long> lstTimeBinary)
        {
            string filePath;
            bool bSucc = GetLayOutFilePath(out filePath);
            if (bSucc == false || File.Exists(filePath)==false)
            {
                return;
            }
            string backupFilePath = GetBackupFilePath(filePath);
            StreamWriter swBackUp = new StreamWriter(backupFilePath, false);
            StreamReader sr = new StreamReader(filePath);
            for (int i = 0; i < 8; i++) //去除布局头
            {
                string strTemp = sr.ReadLine();
                swBackUp.WriteLine(strTemp);
            }
            // Records are read until the first empty line, and any line after one is not copied.
            // The fifth '|' field is the record's time key; a key that fails to parse becomes 0.
            string line = sr.ReadLine();
            while (string.IsNullOrEmpty(line) == false)
            {
                string[] arrParam = line.Split('|');
                long timeBinary;
                long.TryParse(arrParam[4], out timeBinary);
                if (lstTimeBinary.Contains(timeBinary)==false)
                {
                	swBackUp.WriteLine(line);
                }
                line = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();
            swBackUp.Close();
            swBackUp.Dispose();
            File.Delete(filePath);
            File.Move(backupFilePath, filePath);
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="wpfRecord"></param>
        /// <param name="isChaRu"></param>
        /// <param name="chaRuPosition"></param>
        public void AddRecord(WpfRecord wpfRecord, bool isChaRu, long chaRuPosition)
        {
            string filePath;
            bool bSucc = GetLayOutFilePath(out filePath);
            if (bSucc == false)
            {
                return;
            }
            // A missing file first gets a full header in non-real-time form, so the eight-line
            // header exists before any record is written.
            if (File.Exists(filePath)==false)
            {
                WriteFileHeader(filePath, false);
            }
            // Every line is copied, and the new record is written right after each line whose key
            // equals chaRuPosition. Keys 10, 20, 30 inserted at 20 give 10, 20, new, 30; if no key
            // matches, the new record is not written at all.
            if (isChaRu) //是插入则决定小于等于chaRuPosition的生成新文件
            {
                string backupFilePath = GetBackupFilePath(filePath);
                StreamWriter swBackUp = new StreamWriter(backupFilePath, false);
                StreamReader sr = new StreamReader(filePath);
                for (int i = 0; i < 8; i++)//读取布局头
                {
                    string strTemp = sr.ReadLine();
                    swBackUp.WriteLine(strTemp);
                }
                string line = sr.ReadLine();
                while (string.IsNullOrEmpty(line) == false)
                {
                    swBackUp.WriteLine(line);
                    string[] arrParam = line.Split('|');
                    long timeBinary;
                    long.TryParse(arrParam[4], out timeBinary);
                    if (timeBinary==chaRuPosition)
                    {
                        //保存的是插入位置的上一个记录
                        wpfRecord.SaveLayOut(swBackUp);
                    }
                    line = sr.ReadLine();
                }
                sr.Close();
                sr.Dispose();
                swBackUp.Close();
                swBackUp.Dispose();
                File.Delete(filePath);
                File.Move(backupFilePath, filePath);
            }
            else//否则追加到文件中尾
            {
                // Appending puts the record after the last existing line.
                StreamWriter sw = new StreamWriter(filePath, true);
                wpfRecord.SaveLayOut(sw);
                sw.Close();
                sw.Dispose();
            }
        }

        /// <summary>
        /// The backup sits next to the file with "_bak" before the extension, so StaticChat.txt
        /// becomes StaticChat_bak.txt; any earlier backup is overwritten.
        /// </summary>
        private string GetBackupFilePath(string filePath)
        {
            //产生临时文件
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string backupFilePath = Path.Combine(Path.GetDirectoryName(filePath), fileName + "_bak" + Path.GetExtension(filePath));
            return backupFilePath;
        }
        /// <summary>
        /// 获取布局文件的路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool GetLayOutFilePath(out string filePath)
        {
            // Succeeds only when a project exists, the active run has a non-empty RunPath and that
            // path's directory exists; it does not check that the layout file itself exists. On
            // failure filePath is empty.
            IProject iProject = m_MainController.GetIProject();
            bool bSucc = false;
            filePath = "";
            if (iProject != null)
            {
                //获取当前RUN的目录
                RunInfo runInfo = iProject.GetActiveRunInfo();
                string runPath = runInfo.RunPath;
                if (string.IsNullOrEmpty(runPath) == false)
                {
                    string runDir = Path.GetDirectoryName(runPath);
                    if (Directory.Exists(runDir))
                    {
                        filePath = Path.Combine(runDir, LayOutTextFileName);
                        bSucc = true;
                    }
                }
            }
            return bSucc;
        }

        private string GetRealTimeFilePath()
        {
            // Uses the same file name as the run layout, but in the configuration directory.
            return Path.Combine(ObdeVio.Utility.CfgDir,LayOutTextFileName);
        }
        /// <summary>
        /// 写布局头部
        /// </summary>
        /// <param name="filePath"></param>
        private void WriteFileHeader(string filePath,bool isSaveRealTimeLayOut)
        {
            // Overwrites the whole file. The virtual-channel section is written before the
            // parameter header, the order LoadLayOut reads them back in.
            StreamWriter sw = new StreamWriter(filePath, false);
            //保存虚拟通道布局和稳定时间布局
            m_VirChnGroup.SaveLayOut(sw, isSaveRealTimeLayOut);
            //自身参数布局
            m_TrialParam.SaveHeader(sw, isSaveRealTimeLayOut);
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// 读取记录数据
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="pageIndex">页索引，从0开始算起，<0为了方便让调用者重置</param>
        /// <returns></returns>
        public List<string> ReadRecord(string filePath, int pageIndex)
        {
            // A missing file gives an empty page rather than an error.
            if (File.Exists(filePath) == false)
            {
                return new List<string>();
            }
            StreamReader sr = new StreamReader(filePath);
            for (int i = 0; i < 8; i++) //去除布局头
            {
                sr.ReadLine();
            }
            // The range is half-open: page 2 with MaxRowCount 200 covers records 400 to 599. A
            // negative page gives an empty list, because the end index is 0 or less.
            int startIndex = pageIndex * MaxRowCount;
            int endIndex = (pageIndex + 1) * MaxRowCount;
            List<string> resultLst = ReadRecord(startIndex, endIndex, sr);
            sr.Close();
            sr.Dispose();
            return resultLst;
        }

        public List<string> ReadRecord(int pageIndex)
        {
            string filePath;
            bool bSucc = GetLayOutFilePath(out filePath);
            if (bSucc == false)
            {
                return new List<string>();
            }
            return ReadRecord(filePath, pageIndex);
        }

        /// <summary>
        /// The window is by count: startIndex 5 and count 3 return records 5, 6 and 7.
        /// </summary>
        public List<string> ReadRecord(int startIndex, int count)
        {
            string filePath;
            bool bSucc = GetLayOutFilePath(out filePath);
            if (bSucc == false || File.Exists(filePath) == false)
            {
                return new List<string>();
            }
            StreamReader sr = new StreamReader(filePath);
            for (int i = 0; i < 8; i++) //去除布局头
            {
                sr.ReadLine();
            }
            int endIndex = startIndex + count;
            List<string> resultLst = ReadRecord(startIndex, endIndex, sr);
            sr.Close();
            sr.Dispose();
            return resultLst;
        }

        /// <summary>
        /// Records are numbered from 0 after the header. The loop keeps lines in [startIndex,
        /// endIndex) and stops at endIndex, at the first empty line or at the end of the file, so
        /// lines after endIndex are never read.
        /// </summary>
        private List<string> ReadRecord(int startIndex, int endIndex, StreamReader sr)
        {
            List<string> resultLst = new List<string>();
            string line = sr.ReadLine();
            int count = 0;
            while (string.IsNullOrEmpty(line) == false)
            {
                if (count >= startIndex && count < endIndex)
                {
                    resultLst.Add(line);
                }
                line = sr.ReadLine();
                count++;
                if (count >= endIndex)
                {
                    break;
                }
            }
            return resultLst;
        }

        /// <summary>
        /// The caller must have read past the header already; counting stops at the first empty
        /// line, the same end the record readers use.
        /// </summary>
        private int GetRecordCount(StreamReader sr)
        {
            string line = sr.ReadLine();
            int count = 0;
            while (string.IsNullOrEmpty(line) == false)
            {
                line = sr.ReadLine();
                count++;
            }
            return count;
        }
        /// <summary>
        /// 获取虚拟通道管理对象，供外面编辑虚拟通道用
        /// </summary>
        /// <returns></returns>
        public VirChnGroup GetVirChnGroup()
        {
            // Returns the live group, so edits take effect on the next LoadUI.
            return m_VirChnGroup;
        }

        /// <summary>
        /// 获取稳定时间管理对象，供外面编辑稳定时间用
        /// </summary>
        /// <returns></returns>
        public StableTimeGroup GetStableTimeGroup()
        {
            return m_StableTimeGroup;
        }
        /// <summary>
        /// 清除备份的数据
        /// </summary>
        public void ClearBufferData()
        {
            // Clears cached values in both groups; callers do this before a reload.
            m_VirChnGroup.ResetBuffer();
            m_StableTimeGroup.ResetBuffer();
        }
        /// <summary>
        /// 获取输入信息
        /// </summary>
        /// <param name="notConsiderSignal">不需要考虑的信息</param>
        /// <returns></returns>
        public List<Signal> GetVirChannelInputSingal(Signal notConsiderSignal)
        {
            // Candidates are the real signals of supported types from the active run (analysis) or
            // the online query, followed by every virtual signal except the one being edited.
            List<Signal> lstSignal = new List<Signal>();
            ILookupSignal iLookUpSignal = null;
            if (m_IsAnalysis)
            {
                IProject iProject = m_MainController.GetIProject();
                iLookUpSignal = iProject.GetActiveIRun();
            }
            else
            {
                iLookUpSignal = m_MainController.GetOnlineQuery();
            }
            if (iLookUpSignal!=null)
            {
                List<int> lstSignalType = new List<int>();
                lstSignalType.AddRange(SupportSignalType);
                iLookUpSignal.FindSignal(lstSignalType, ref lstSignal, true, false);
            }
            //再加所有的虚拟信号
            List<Signal> lstVirSignal = this.m_VirChnGroup.GetAllVirSignal();
            // Removal is by reference, so a null or absent signal leaves the list unchanged and a
            // virtual channel cannot list itself as an input.
            lstVirSignal.Remove(notConsiderSignal);//去除自身
            lstSignal.AddRange(lstVirSignal);
            return lstSignal;
        }
        static TrialGlobal()
        {
            // Page size comes from the text table, and an empty entry gives 200.
            string strMaxRowCount = ObdeVio.MultiLanguage.GetText(41778);
            if (string.IsNullOrEmpty(strMaxRowCount))
            {
                strMaxRowCount = "200";
            }
            MaxRowCount = ObdeVio.ExtFun.ToInt(strMaxRowCount);
            //
            int refreshCount = 1;
            strMaxRowCount = ObdeVio.MultiLanguage.GetText(41781);
            if (string.IsNullOrEmpty(strMaxRowCount) == false)
            {
                int.TryParse(strMaxRowCount,out refreshCount);
                if (refreshCount <= 0)
                {
                    refreshCount = 1;
                }
            }
            RefreshCountPerSecond = refreshCount;
            //
            LayOutFileRootFolder = Path.Combine(ObdeVio.Utility.ParamDir,"TrialChat");
            if (Directory.Exists(LayOutFileRootFolder)==false)
            {
                Directory.CreateDirectory(LayOutFileRootFolder);
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public TrialGlobal()
        {
            // m_DataMgr is not created here because its kind depends on m_IsAnalysis, which is set
            // after construction and read in Init.
            m_MainPanel = new MainPanel();
            m_VirChnGroup = new VirChnGroup();
            m_StableTimeGroup = new StableTimeGroup();
            m_TrialParam = new TrialParam();
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        public void Init()
        {
            if (this.m_DataMgr == null)
            {
                // Created only once, so later Init calls reuse the existing manager even if
                // m_IsAnalysis has changed since.
                m_DataMgr = DataMgr.CreateDataMgr(!m_IsAnalysis);
            }
            // The bottom table gets this object before LoadUI so it can call back for records
            // during its layout load.
            m_MainPanel.GetBottomTable().SetParam(this);
            LoadUI();
            //
            if (m_IsAnalysis)
            {
                // Only analysis mode follows switches of the active run.
                m_MainController.GetIProject().ActiveRunChanged += m_Project_ActiveRunChanged;
            }
        }

        private void TrialGlobal_EventDelSignal(object sender, SignalEventArgs e)
        {
            Signal lookSignal = e.datachangesignal;
            this.CheckSignal(lookSignal);
        }

        private void TrialGlobal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            Signal lookSignal = e.datachangesignal;
            //判断状态是否为虚拟的
            if (lookSignal.IsSignalStatusON() == false)
            {
                CheckSignal(lookSignal);
            }
        }
        private void CheckSignal(Signal signal)
        {
            // The online refresh timer is paused while the virtual group and parameters drop the
            // signal, and restarted afterwards.
            if (m_DataMgr is OnlineDataMgr)
            {
                (m_DataMgr as OnlineDataMgr).StopTimer();
            }
            this.m_VirChnGroup.CheckSignal(signal);
            this.m_TrialParam.RemoveSignal(signal);
            if (m_DataMgr is OnlineDataMgr)
            {
                (m_DataMgr as OnlineDataMgr).StartTimer();
            }
        }

        private void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            // Run changes are ignored while data is being stored; otherwise cached values are
            // cleared and the view is rebuilt for the new run.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return;
            }
            //清除缓存数据
            ClearBufferData();
            //重新加载界面布局
            LoadUI();
        }

        public TrialParam GetTrialParam()
        {
            return m_TrialParam;
        }

        public void GetDisplaySignalName(ref List<string> lstSignalName)
        {
            // 获取支持的通道/信号及信号名进行显示
            List<Signal> lstSignal;
            List<HardChannel> lstHardChannel;
            GetChannelsAndSignals(out lstSignal, out lstHardChannel);

            // The caller's list is cleared and refilled in the same order that LoadUI gathers
            // signals.
            lstSignalName.Clear();
            foreach (Signal signal in lstSignal)
            {
                lstSignalName.Add(signal.GetName());
            }
        }
        /// <summary>
        /// 获取通道和信号
        /// </summary>
        /// <param name="lstSignal"></param>
        public void GetChannelsAndSignals(out List<Signal> lstSignal,out List<HardChannel> lstHardChannel)
        {
            lstSignal = new List<Signal>();
            lstHardChannel = new List<HardChannel>();
            // Analysis mode takes supported signals from the active run with no hardware channels;
            // the nulls keep both lists index-aligned, as DataMgr.InitSignals requires.
            if (m_IsAnalysis)
            {
                // 获取可回访模拟通道
                IProject iProject = m_MainController.GetIProject();
                iProject.FindActiveRunSignal(SupportSignalType, ref lstSignal,true, false);
                for (int i = 0; i < lstSignal.Count; i++)
                {
                    lstHardChannel.Add(null);
                }
            }
            else
            {
                // 当前显示模拟波道
                int analogSignalType = 1;
                if (SupportSignalType.Contains(analogSignalType))
                {
                    // Online analog signals come from the displayed analog channels. Only channels
                    // that map to a signal that is on are kept, each paired with its channel.
                    List<HardChannel> lstChannel = m_MainController.GetOnLineGroupChannelManage().GetShowAnalogChannels();
                    AnalysisTime analysisTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
                    foreach (HardChannel channel in lstChannel)
                    {
                        Signal signal = analysisTime.GetSignalBaseHardChannel(channel);
                        if (signal != null && signal.IsSignalStatusON())
                        {
                            lstSignal.Add(signal);
                            lstHardChannel.Add(channel);
                        }
                    }
                }
                // OnLine
                List<int> lstSignalType = new List<int>(SupportSignalType);
                // The analog type is removed from the query because analog signals were already
                // gathered from channels above.
                lstSignalType.Remove(analogSignalType);
                IOnLineQuery iOnlineQuery = m_MainController.GetOnlineQuery();
                List<Signal> lstNoAnalogSignal = new List<Signal>();
                iOnlineQuery.FindSignal(lstSignalType, ref lstNoAnalogSignal, true, false);
                foreach (Signal item in lstNoAnalogSignal)
                {
                    lstSignal.Add(item);
                    lstHardChannel.Add(null);
                }
            }

            // 添加虚拟通道
            List<Signal> lstVirSignal = m_VirChnGroup.GetAllVirSignal();
            foreach (var item in lstVirSignal)
            {
                lstSignal.Add(item);
                lstHardChannel.Add(null);
            }

            // 添加稳定时间通道
            lstSignal.Add(m_StableTimeGroup.GetStableTimeSignal());
            lstHardChannel.Add(null);
        }

        public void Dispose()
        {
            UnRegisterSignalEvent();
            // The controller must still be set here; the run-change handler is detached only when
            // a project exists.
            IProject iProject = m_MainController.GetIProject();
            if (iProject != null)
            {
                iProject.ActiveRunChanged -= m_Project_ActiveRunChanged;
            }
            m_MainPanel.Dispose();
            if (m_DataMgr != null)
            {
                m_DataMgr.Dispose();
            }
        }

        /// <summary>
        /// 初始化数据管理
        /// </summary>
        private void InitDataMgr(List<HardChannel> lstHardChannel, List<Signal> lstSignal, List<Signal> lstSetDigitalSignal, List<int> lstDot)
        {
            // 刷新列表控件
            if (m_DataMgr is OnlineDataMgr)
            {
                (m_DataMgr as OnlineDataMgr).StopTimer();
            }

            m_DataMgr.InitSignals(lstHardChannel, lstSignal, m_VirChnGroup);
            // Must follow InitSignals, because precision is matched against the newly built
            // wrappers.
            m_DataMgr.SetDigitalCount(lstSetDigitalSignal, lstDot);

            if (m_DataMgr is OnlineDataMgr)
            {
                (m_DataMgr as OnlineDataMgr).StartTimer();
            }
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshData()
        {
            this.m_DataMgr.RefreshData();
        }
        /// <summary>
        /// 改变黄线的位置
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="yellowLinePos"></param>
        public void ChangeYellowPos(int instantIndex, double yellowLinePos)
        {
            // Only the analysis manager has a cursor; in online mode nothing happens.
            if (m_DataMgr is AnalysisDataMgr)
            {
                AnalysisDataMgr analysisMgr = m_DataMgr as AnalysisDataMgr;
                analysisMgr.SetPos(instantIndex, yellowLinePos);
                analysisMgr.RefreshData();
            }
        }
        /// <summary>
        /// 获取当前的位置
        /// </summary>
        /// <returns></returns>
        public long GetCurrentPos()
        {
            // The position is taken from the first common wrapper in gathering order, and is 0
            // when there is none or no manager yet.
            long pos = 0;
            if (m_DataMgr != null)
            {
                List<WpfSignal> lstCommon;
                List<WpfVirSignal> lstVir;
                List<WpfStableTimeSignal> lstStableTime;
                m_DataMgr.GetSortSignal(out lstCommon, out lstVir, out lstStableTime);
                if (lstCommon != null && lstCommon.Count>0)
                {
                    pos = lstCommon[0].Pos;
                }
            }
            return pos;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="lstSingal"></param>
        /// <returns></returns>
        public string[] GetValues(List<Signal> lstSingal)
        {
            // Never returns null; with no manager the result is an empty array.
            string[] values = null;
            if (m_DataMgr != null)
            {
                values = m_DataMgr.GetSignalValue(lstSingal);
            }
            if (values == null)
            {
                values = new string[0];
            }

            return values;
        }

        /// <summary>
        /// 设置底部表格信号 
        /// </summary>
        /// <param name="lstNewBottomSignal"></param>
        /// <param name="lstNewDot"></param>
        public void SetBottomTableSignal(List<Signal> lstNewBottomSignal,List<int> lstNewDot)
        {
            //清除缓存数据
            ClearBufferData();
            // The new signals and precisions go into the parameters before LoadUI, which reads
            // them back through GetBottomTableSignal.
            m_TrialParam.FillBottomTableSignal(lstNewBottomSignal, lstNewDot);
            //重新加载界面布局
            LoadUI();
        }
    }
}
