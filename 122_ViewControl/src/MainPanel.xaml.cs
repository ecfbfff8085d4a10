/*
 * Drives a 3D mesh animation of operating deflection shapes from measured signals, with an FFT
 * chart hosted below the mesh. `SetupAnimation` builds test points and interpolation expressions.
 * Then each `RefreshData` call, triggered by an anchor change or an FFT cursor move, appends one
 * frame of per-node x/y/z values to `anData`. The mesh controller's `DataQueueEmptyed` event pulls
 * frames from `anData` into its animation queue. Values come either from raw time-domain samples
 * or from amplitude/phase at the chart cursor turned into a 25-step cosine cycle. The project, the
 * events binder and `InitFFTManager` must be set up before refreshing, because the value manager
 * and mesh controller are used without null checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Display;
using DHModel3D;
using ZalneBex;
using DHMedia;
using JalneTec.Wpf3D.Controls;
using JalneTec.Wpf3D.Core;
using FenbeVel;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    [ComVisible(false)]
    public partial class MainPanel : UserControl
    {
        #region 私有变量
        /// <summary>
        /// FFT计算线程管理器
        /// </summary>
        private FFTManager m_FFTManager;
        /// <summary>
        /// FFT值管理
        /// </summary>
        private FFTValueMgr m_FFTValueMgr;
        /// <summary>
        /// 数据值的显示形式(时域，频域)
        /// </summary>
        private DispalyMode m_DispalyMode;
        /// <summary>
        /// 添加FFT参数界面方法
        /// </summary>
        public Action<Grid> AddFFTParamGrid;
        /// <summary>
        /// FFT控制
        /// </summary>
        public BaseControl m_FFTControl;
        /// <summary>
        /// 数据点放置索引
        /// </summary>
        private int m_DataIndex;

        private object OBJ = new object();
        #endregion

        #region 属性

        /// <summary>
        /// 是否为离线分析
        /// </summary>
        public bool IsAnalysis;

        private string fileName;

        private IProject project;
        private string modelPath = "";

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// 是否为Word生成
        /// </summary>
        public bool IsForWord { get; set; }

        /// <summary>
        ///     项目，如果是打开模型，需要赋值项目相关信息
        /// </summary>
        public IProject Project
        {
            get { return project; }
            set
            {
                if (value == null) return;
                project = value;

                if (project.IsOpenProject())
                {
                    //如果有模型文件存在，取文件名
                    if (string.IsNullOrEmpty(fileName))
                    {
                        // Model files live in a per-project folder whose name comes from localized
                        // text 4438; the folder is created on demand so the file search below
                        // never fails on a missing directory.
                        modelPath = Path.Combine(project.GetProjectDir(),
                            MultiLanguage.GetText(4438));
                        if (!Directory.Exists(modelPath))
                        {
                            Directory.CreateDirectory(modelPath);
                        }
                        //允许复用3D模型
                        var f = Directory.GetFiles(modelPath, "*" + MultiLanguage.GetText(4402));
                        string fn = null;
                        DateTime dt = DateTime.MinValue;
                        // Picks the most recently written matching file. For example, if a.x was
                        // written Monday and b.x Tuesday, b.x wins. With no files, fn stays null
                        // and the fallback path further down is used.
                        foreach (var s in f)
                        {
                            if (dt < Directory.GetLastWriteTime(s))
                            {
                                fn = s;
                                dt = Directory.GetLastWriteTime(s);
                            }
                        }
                        fileName = fn;
                    }
                }
                else
                {
                    // A project that is not open yet has no directory, so the model is moved into
                    // the project folder later, when the project-new event fires.
                    project.EventProjectNew += project_EventProjectNew;
                }
                // An existing file is loaded into the mesh now; otherwise only a default target
                // path is recorded, in the project's model folder or under the base directory's
                // Projects tree.
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    EventsBinder.LoadMesh(fileName);
                }
                else
                {
                    if (project.IsOpenProject())
                    {
                        fileName = Path.Combine(project.GetProjectDir(), MultiLanguage.GetText(4438), "dhx.o0I1");
                    }
                    else
                    {
                        fileName = Path.Combine(Utility.BaseDir, @"Projects", MultiLanguage.GetText(4438), "dhx.o0I1");
                    }
                }
            }
        }

        /// <summary>
        /// 新建项目时把模型文件移到项目目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void project_EventProjectNew(object sender, EventArgs e)
        {
            // Runs only when a model file exists and the project is now open. The file is copied
            // into the new project's model folder, the old file is deleted, and `fileName` is
            // cleared.
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName) && project.IsOpenProject())
            {
                modelPath = Path.Combine(project.GetProjectDir(), MultiLanguage.GetText(4438));
                if (!Directory.Exists(modelPath))
                {
                    Directory.CreateDirectory(modelPath);
                }
                string newFileName = Path.Combine(modelPath, Path.GetFileName(fileName));
                File.Copy(fileName, newFileName);
                File.Delete(fileName);
                fileName = "";
            }
        }

        /// <summary>
        /// 模态（0）还是ODS（1）
        /// </summary>
        private int mpType = 1;

        /// <summary>
        /// 确定模态类型
        /// </summary>
        public void InitMpType()
        {
            // `mpType` becomes 0 when the lookup yields no model signals and 1 otherwise. This
            // choice later decides between spectrum signals and model signals, and between serial
            // and block reads.
            mpType = AlgoUtil.GetModelSignals(GetILookupSignal(), true).Count == 0 ? 0 : 1;
        }

        /// <summary>
        /// 逐点计算的测点总数
        /// </summary>
        private int ttlTestNodes;

        #endregion

        #region 构造和析构函数

        /// <summary>
        /// Resets the FFT state to empty and sets the display mode to `ShiYu`; `InitFFTManager` and
        /// `InitFFTODS` fill these fields in later.
        /// </summary>
        private void Init()
        {
            m_FFTManager = null;
            m_FFTValueMgr = null;
            m_DispalyMode = DispalyMode.ShiYu;
            m_FFTControl = null;
        }

        public MainPanel()
        {
            InitializeComponent();
            Init();

            // When the control unloads, the project and binder events are detached and any running
            // animation is stopped, so handlers stop reaching this control.
            Unloaded += delegate(Object b, RoutedEventArgs e)
            {
                #region 解除绑定的情况下执行
                if (project != null)
                {
                    project.EventProjectNew -= project_EventProjectNew;
                }
                if (EventsBinder != null)
                {
                    EventsBinder.GetMesh3DController().EndAnimationCommand.Execute(null);
                    EventsBinder.DataQueueEmptyed -= eventsBinder_DataQueueEmptyed;
                }
                #endregion
            };
        }
        #endregion

        #region TestNoList

        private void TestNo2MeasureIndex()
        {
            // Test numbers of positive-numbered spectrum signals are passed as strings to the mesh
            // controller, which relates them to its measure indexes; signals numbered 0 or less
            // are skipped.
            var spss = AlgoUtil.GetModelSpectrumSignal(GetILookupSignal(), false, true);
            var strts = spss.FindAll(F => F.TestNumber > 0).Select(F => F.TestNumber.ToString()).ToList();
            EventsBinder.GetMesh3DController().RelationToMeasureIndexes(strts);
            strts = null;
        }

        public string GetTestNoList()
        {
            var spss = AlgoUtil.GetModelSpectrumSignal(GetILookupSignal(), false, true);
            var strts = spss.FindAll(F => F.TestNumber > 0).Select(F => F.TestNumber.ToString());
            // Returns the same positive test numbers as text, for example "3,7,12", or an empty
            // string when none qualify.
            string str = string.Join(",", strts);
            return str;
        }
        #endregion

        #region 绘制ODS图区
        /// <summary>
        /// 添加FFT控件
        /// </summary>
        /// <param name="fftControl"></param>
        /// <param name="fftParamControl"></param>
        public void InitFFTODS(BaseControl fftControl, IParamControl fftParamControl)
        {
            // The parameter control's `GetModelPanel` is called through reflection, and any
            // resulting `Grid` is handed to `AddFFTParamGrid`.
            UserControl ctrl = fftParamControl.GetParamControl();
            try
            {
                Type type = ctrl.GetType();
                if (type != null)
                {
                    object objTmp = type.InvokeMember("GetModelPanel",
                        BindingFlags.Default | BindingFlags.InvokeMethod | BindingFlags.Static
                            | BindingFlags.Instance | BindingFlags.Public, null, ctrl, new object[0]);
                    Grid paramGrid = objTmp as Grid;
                    if (AddFFTParamGrid != null) AddFFTParamGrid(paramGrid);
                }
            }
            catch
            {
                // Any exception from the reflective call returns before the chart is hosted, which
                // leaves `m_FFTControl` unchanged.
                return;
            }

            // `fftContainerLayout` is a Windows Forms container, so the chart fills it through
            // WinForms docking.
            fftControl.Dock = System.Windows.Forms.DockStyle.Fill;
            fftContainerLayout.Controls.Add(fftControl);
            m_FFTControl = fftControl;
            // Cursor moves on the chart drive data refresh through
            // `MainPanel_EventCursorPosChanged`.
            m_FFTControl.GetChat().EventCursorPosChanged += MainPanel_EventCursorPosChanged;
        }

        private void MainPanel_EventCursorPosChanged(object sender, CursorPosChangedArgs e)
        {
            // Forcing a fresh read makes the next `GetAmpPhase` call query the cursor value
            // regardless of timestamps; `RefreshData` then builds a new frame right away.
            m_FFTValueMgr.SetIsForceGetValue(true);
            RefreshData();
        }

        /// <summary>
        /// 切换数据显示方式
        /// </summary>
        /// <param name="displayMode"></param>
        public void ChangeDispalyMode(DispalyMode displayMode)
        {
            // Frames of the previous mode are dropped so the animation never mixes time-domain and
            // frequency-domain values.
            anData.Clear();
            m_DispalyMode = displayMode;
            if (displayMode == DispalyMode.ShiYu)
            {
                // Time-domain mode gives the first row all the space and collapses the other two
                // rows to zero pixels.
                firstRow.Height = new GridLength(1, GridUnitType.Star);
                secondRow.Height = new GridLength(0, GridUnitType.Pixel);
                thirdRow.Height = new GridLength(0, GridUnitType.Pixel);
            }
            else if (displayMode == DispalyMode.PinYu)
            {
                // Frequency-domain mode splits the height between the first and third rows, with a
                // 5-pixel second row between them.
                firstRow.Height = new GridLength(1, GridUnitType.Star);
                secondRow.Height = new GridLength(5, GridUnitType.Pixel);
                thirdRow.Height = new GridLength(1, GridUnitType.Star);
            }
        }
        #endregion

        #region ODS曲线相关控制
        /// <summary>
        /// 选中相应曲线
        /// </summary>
        /// <param name="signainfo"></param>
        public void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_FFTControl == null)
                return;

            m_FFTControl.ChangeSelectLine(signainfo);
        }

        /// <summary>
        /// 选中相应曲线
        /// </summary>
        /// <param name="signainfo"></param>
        public void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_FFTControl == null)
                return;

            m_FFTControl.ChangeSelectLine(lstsignainfo, bAdd);
        }

        /// <summary>
        /// 当前选中数据轨
        /// </summary>
        /// <returns></returns>
        public string[] GetSelectSignal()
        {
            if (m_FFTControl == null)
                return new string[] { };

            return m_FFTControl.GetSelectSignal();
        }
        #endregion

        #region FFT计算相关

        /// <summary>
        /// 刷新控件
        /// </summary>
        public void RefreshFFTChat()
        {
            if (m_FFTControl == null)
                return;

            m_FFTControl.RefreshChat();
        }


        /// <summary>
        /// 开始计算
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            // Restarts the 0–24 phase step used by `RefreshFFTData`. `m_FFTValueMgr` is reset
            // without a null check, so `InitFFTManager` must run before this.
            m_DataIndex = 0;

            if (m_FFTManager != null)
                m_FFTManager.PrepareSample();
            m_FFTValueMgr.Reset();

            if (m_FFTControl == null)
                return true;

            // With no chart hosted, preparation is reported as successful.
            return m_FFTControl.PrepareSample(sampleinfo);
        }

        /// <summary>
        /// 结束采集
        /// </summary>
        /// <returns></returns>
        public bool EndSample()
        {
            if (m_FFTControl == null)
                return true;

            return m_FFTControl.EndSample();
        }

        /// <summary>
        /// 调用离线分析窗口中的方法
        /// </summary>
        /// <param name="ListRunNumber">分析的Run号</param>
        public void FFTControlStartRecal(List<string> ListRunNumber)
        {
            if (m_FFTControl == null)
                return;

            m_FFTControl.StartReCal(ListRunNumber);
        }


        /// <summary>
        /// 初始化计算线程
        /// </summary>
        public void InitFFTManager(bool isAverage, int analysisBlockSize, int windowType, int overLap,
            float geZhi)
        {
            // Without a signal lookup, the method returns and both managers keep their previous
            // values.
            ILookupSignal lksgl = GetILookupSignal();
            if (lksgl == null)
                return;
            // Only signals with play role 1 are collected. The same list is shared by the
            // calculation manager and the value manager, so both index the same signals.
            List<int> playroles = new List<int>() { 1 };
            List<Signal> signals = new List<Signal>();
            lksgl.FindSignal(playroles, ref signals, true, false);

            m_FFTManager = new FFTManager(signals, isAverage, analysisBlockSize, windowType, overLap, geZhi);
            m_FFTValueMgr = new FFTValueMgr(signals);
        }

        /// <summary>
        /// 设置平均方式
        /// </summary>
        /// <param name="isAverage"></param>
        public void SetIsAverage(bool isAverage)
        {
            // This and the following setters forward to `m_FFTManager` and require
            // `InitFFTManager` to have created it.
            m_FFTManager.SetIsAverage(isAverage);
        }

        /// <summary>
        /// 设置解析块大小
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            m_FFTManager.SetAnalysisBlockSize(analysisBlockSize);
        }

        /// <summary>
        /// 设置窗函数类型
        /// </summary>
        /// <param name="windowType"></param>
        public void SetWindowType(int windowType)
        {
            m_FFTManager.SetWindowType(windowType);
        }

        /// <summary>
        /// 设置重叠类型
        /// </summary>
        /// <param name="overLap"></param>
        public void SetOverLap(int overLap)
        {
            m_FFTManager.SetOverLap(overLap);
        }

        /// <summary>
        /// 设置格值
        /// </summary>
        /// <param name="getZhi"></param>
        public void SetGeZhi(float getZhi)
        {
            m_FFTManager.SetGeZhi(getZhi);
        }


        /// <summary>
        /// 取得振幅、相位值
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="ampValue"></param>
        /// <param name="phaseValue"></param>
        private void GetAmpPhase(Signal signal, out float ampValue, out float phaseValue)
        {
            // The cached amplitude and phase are the fallback result whenever no fresh cursor
            // value can be read.
            ampValue = m_FFTValueMgr.GetAmpValue(signal);
            phaseValue = m_FFTValueMgr.GetPhaseValue(signal);

            if (m_FFTControl == null)
                return;

            // The chart is queried for its cursor state. A value is read only when exactly one
            // cursor exists, and its position is used as the bin index.
            QueryCommand cmd = new QueryCommand(19);
            if (!m_FFTControl.GetChat().Query(cmd))
                return;

            CURSOR c = cmd.m_wParam as CURSOR;
            if (c.GetCursorCount() != 1)
                return;
            int cursorPos = (int)c.GetCursorPos(0);

            // A forced read, such as after a cursor move, reads the value and clears the flag. It
            // stamps the current time as the last read.
            if (m_FFTValueMgr.GetIsForceGetValue(signal))
            {
                float f_ampValue;
                float f_phaseValue;
                bool bRet = m_FFTManager.GetCursorValue(signal, cursorPos, out f_ampValue, out f_phaseValue);
                if (bRet)
                {
                    m_FFTValueMgr.SetIsForceGetValue(signal, false);
                    m_FFTValueMgr.SetLastGetValueTime(signal, DateTime.Now);
                    ampValue = f_ampValue;
                    phaseValue = f_phaseValue;
                }
            }
            else
            {
                DateTime datetime;
                // Without a force flag, the cursor value is read again only when the value manager
                // reports newer data. The reported time is stored, so the same data does not
                // trigger another read.
                bool bRet = m_FFTValueMgr.IsGetNewValue(signal, out datetime);
                if (bRet)
                {
                    float f_ampValue;
                    float f_phaseValue;
                    bool bRet2 = m_FFTManager.GetCursorValue(signal, cursorPos, out f_ampValue, out f_phaseValue);
                    if (bRet2)
                    {
                        m_FFTValueMgr.SetLastGetValueTime(signal, datetime);
                        ampValue = f_ampValue;
                        phaseValue = f_phaseValue;
                    }
                }
            }
            // Whatever was chosen, fresh or cached, is written back as the cache for the next
            // call.
            m_FFTValueMgr.SetAmpValue(signal, ampValue);
            m_FFTValueMgr.SetPhaseValue(signal, phaseValue);
        }

        #endregion

        #region 模型数据显示区相关

        public ILookupSignal GetILookupSignal()
        {
            ILookupSignal tmpISgn = null;

            if (IsAnalysis)
            {
                // Offline analysis reads signals of the project's active run. Online mode uses
                // `OnlineQuery`, which may be null if never assigned.
                ILookupSignal tmpilgsgn = project.GetRunLookupSignal(project.GetActiveRunInfo().RunSerialNumber);
                if (tmpilgsgn != null)
                    tmpISgn = tmpilgsgn;
            }
            else
            {
                tmpISgn = OnlineQuery;
            }

            return tmpISgn;
        }

        /// <summary>
        /// 在线的信号查询接口
        /// </summary>
        public ILookupSignal OnlineQuery;

        /// <summary>
        /// Assigning a binder moves the `DataQueueEmptyed` subscription from the old binder to the
        /// new one, binds it to `meshView`, and makes its mesh controller the data context. The
        /// value must not be null.
        /// </summary>
        public JalneTec.Wpf3D.Controls.ViewEventsBinder EventsBinder
        {
            set
            {
                if (eventsBinder != null)
                {
                    eventsBinder.DataQueueEmptyed -= eventsBinder_DataQueueEmptyed;
                }
                eventsBinder = value;
                eventsBinder.SetBinder(this, meshView.ViewBinder, true);
                eventsBinder.DataQueueEmptyed += eventsBinder_DataQueueEmptyed;
                // Sets the upper bound of the mesh's color axis to 2000.
                eventsBinder.GetMesh3DController().ColorAxisMax = 2000;
                this.DataContext = eventsBinder.GetMesh3DController();
            }
            get { return eventsBinder; }
        }
        #endregion

        #region 单非逐点计算

        /// <summary>
        /// `dataPoint` is the anchor position that `GetSerialODSValue` scales by sample frequency
        /// for offline reads; 0 means no anchor has been set yet.
        /// </summary>
        private double dataPoint = 0;
        private int intantIndex;

        /// <summary>
        /// 设定锚点
        /// </summary>
        /// <param name="dbPoint"></param>
        public void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            // A refresh happens on the first call, while `dataPoint` is 0, or when either anchor
            // value changes. Repeating identical anchors adds no frame.
            if (dataPoint == 0 || (dbPoint != dataPoint || intantIndex != nIntantIndex))
            {
                intantIndex = nIntantIndex;
                dataPoint = dbPoint;

                RefreshData();
            }
        }
        #endregion

        #region 开始
        #region 动画相关
        DHMedia.AviUtil avi = new DHMedia.AviUtil();
        public void OpHandler(OpId id, params object[] pms)
        {
            switch (id)
            {
                case OpId.OMA:
                    // The OMA operation re-derives `mpType`. Test numbers are mapped to mesh
                    // measure indexes only in mode 0, where test numbers identify the points.
                    mpType = AlgoUtil.GetModelSignals(GetILookupSignal(), true).Count == 0 ? 0 : 1;
                    if (mpType == 0)
                        TestNo2MeasureIndex(); 
                    break;
                #region OpId.LoadModel
                case OpId.LoadModel:
                    // `pms[0]` carries the model path. The mesh is reloaded and test numbers are
                    // re-related to the new mesh.
                    fileName = pms[0] as string;
                    EventsBinder.LoadMesh(fileName);
                    TestNo2MeasureIndex();
                    break;
                #endregion
                #region OpId.EditModel
                case OpId.EditModel:
                    var editModelWindow = new EditWindow();
                    // The close handler is attached before the modal dialog opens, so the mesh
                    // reloads from the editor's file name once the dialog closes.
                    editModelWindow.Closed += (w, e) =>
                    {
                        fileName = editModelWindow.ModelFileName;
                        EventsBinder.LoadMesh(fileName);
                        TestNo2MeasureIndex(); 
                    };
                    editModelWindow.ModelFileName = fileName;
                    editModelWindow.ShowDialog();
                    break;
                #endregion
                #region OpId.Animation
                case OpId.Animation:
                    // `pms[0]` is the on/off flag. Animation starts only if `SetupAnimation` found
                    // test points; switching off restores the mesh defaults before stopping.
                    if ((bool)pms[0])
                    {
                        if (SetupAnimation())
                            EventsBinder.GetMesh3DController().BeginAnimationCommand.Execute(null);
                    }
                    else
                    {
                        EventsBinder.GetMesh3DController().ReturnDefaults();
                        EventsBinder.GetMesh3DController().EndAnimationCommand.Execute(null);
                    }
                    break;
                #endregion
                #region OpId.AVI
                case OpId.AVI:
                    // A save location is requested only when no recording is in progress and no
                    // file name has been chosen yet, with the desktop as the start folder;
                    // `pms[0]` is the check box passed to the recorder.
                    if (!avi.IsSaving && string.IsNullOrWhiteSpace(avi.FileName))
                        WpfUtil.SaveFile(4074, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), A => { avi.FileName = A; }, 4030,false);
                    avi.Save(pms[0] as System.Windows.Controls.CheckBox, this);
                    break;
                #endregion
                default:
                    break;
            }
        }

        /// <summary>
        /// 准备逐点计算数据
        /// </summary>
        /// <returns></returns>
        private bool SetupAnimation()
        {
            // In mode 0, test points come from positive-numbered spectrum signals. Otherwise, each
            // model signal with a positive measure node that is not a modal reference is wrapped
            // in a new input `SpectrumSignal`. Modal references are excluded in both cases.
            testPoints.Clear();
            List<SpectrumSignal> sss = null;
            if (mpType == 0)
            {
                var spss = AlgoUtil.GetModelSpectrumSignal(GetILookupSignal(), false, true);
                sss = spss.FindAll(F => F.TestNumber > 0 && !F.IsModalRef);
            }
            else
            {
                sss = new List<SpectrumSignal>();
                AlgoUtil.GetModelSignals(GetILookupSignal(), true).FindAll(F => F.GetMeaNodeID() > 0 && !F.IsModalRef()).ForEach(F =>
                {
                    var sfs = new SpectrumSignal{ SelectedSignal = F, IsInput = true};
                    sfs.InitSpectrumSignal();
                    sss.Add(sfs);
                    sfs.PropertyChanged += sfs.PropertyChangedHandler;
                });
            }
            #region 测点
            // `ttlTestNodes` is assigned inside the condition. With no signals, the method returns
            // false, and the caller does not start animation.
            if (sss == null || (ttlTestNodes = sss.Count) == 0) return false;
            foreach (var s in sss)
            {
                TestPoint tp = new TestPoint();
                tp.TestNo = s.TestNumber;
                tp.Coordinate = ObdeVio.ExtFun.ToInt(s.Coordinate.Key);
                var kv = s.Direction;
                // The direction key selects both the axis and its sign: 0/1 map to +X/−X, 2/3 to
                // +Y/−Y, and 4/5 to +Z/−Z. Each spectrum signal therefore fills one axis of its
                // own test point. Other keys match no case.
                switch (ObdeVio.ExtFun.ToInt(kv.Key))
                {
                    case 0:
                        tp.XDir = 1;
                        tp.XSignal = s.SelectedSignal;
                        break;
                    case 1:
                        tp.XDir = -1;
                        tp.XSignal = s.SelectedSignal;
                        break;
                    case 2:
                        tp.YDir = 1;
                        tp.YSignal = s.SelectedSignal;
                        break;
                    case 3:
                        tp.YDir = -1;
                        tp.YSignal = s.SelectedSignal;
                        break;
                    case 4:
                        tp.ZDir = 1;
                        tp.ZSignal = s.SelectedSignal;
                        break;
                    case 5:
                        tp.ZDir = -1;
                        tp.ZSignal = s.SelectedSignal;
                        break;
                }
                testPoints.Add(tp);
            }
            sss = null;
            #endregion
            //------------------------------从网格中取出插值点表达式
            interpolationPoints.Clear();
            // Interpolation points are mesh nodes without their own sensor. Their X/Y/Z
            // expressions are read from the mesh and evaluated on every refresh against the test
            // point values.
            interpolationPoints = EventsBinder.GetMesh3DController().GetInterpolationExpressions(true);

            return true;
        }

        #region 逐点计算ODS动画相关
        List<TestPoint> testPoints = new List<TestPoint>();
        List<InterpolationPoint> interpolationPoints = new List<InterpolationPoint>();

        /// <summary>
        /// Each inner list is one animation frame. Every tuple holds an interpolation flag, a node
        /// or test ID, a coordinate system, and x/y/z displacement.
        /// </summary>
        List<List<Tuple<bool/*插值点*/, string/*ID*/, int/*坐标系*/, double, double, double>>> anData = new List<List<Tuple<bool, string, int, double, double, double>>>();
        private ViewEventsBinder eventsBinder = new ViewEventsBinder();
        private void Enqueue(int idx,AnimationQueue<AnimationData> queue)
        {
            // An index of −1, which happens when `anData` is empty, enqueues nothing. Otherwise
            // the frame's tuples become animation positions in one `AnimationData`.
            if(idx >-1)
            {
                var Item = anData[idx]; 
                var ad = new AnimationData();
                foreach(var F in Item)
                    ad.AnimationPositions.Add(new AnimationPosition(F.Item1, F.Item2, (CoordSystem)F.Item3, F.Item4, F.Item5, F.Item6));
                queue.Enqueue(ad);
            }
            
        }

        private void eventsBinder_DataQueueEmptyed(JalneTec.Wpf3D.Presentation.Mesh3DControllerObserver meshController, AnimationQueue<AnimationData> queue)
        {
            // In Word mode, every stored frame is queued each time the animation queue runs empty,
            // so the whole recorded sequence replays.
            if (IsForWord)
            {
                for (int i = 0; i < anData.Count; i++)
                {
                    Enqueue(i, queue);
                }
            }
            else
            {
                // Otherwise only the newest frame is queued. Online, older frames are then
                // dropped: with 5 frames, frame 4 is queued and frames 0–3 are removed. In
                // analysis mode, frames are kept.
                int idx = anData.Count - 1;
                Enqueue(idx, queue);
                if (!IsAnalysis && idx > 0)
                    anData.RemoveRange(0, idx);
            }
        }
        #endregion
        #endregion
        #endregion


        #region 刷新数据
        public void RefreshData()
        {
            // Caps memory use: once more than 65535 frames accumulate, all of them are discarded
            // before the new frame is added.
            if (anData.Count > 65535) anData.Clear();
            if (m_DispalyMode == DispalyMode.ShiYu)
                RefreshSerialData();
            else
                RefreshFFTData();
        }

        private void RefreshSerialData()
        {
            double x, y, z;
            x = y = z = 0;

            List<Tuple<bool, string, int, double, double, double>> temp = new List<Tuple<bool,string, int, double, double, double>>();

            var tp4changedari = new List<Tuple<int, double, double, double>>();

            foreach (TestPoint tp in testPoints)
            {
                // A test point's value is its signal sample times the direction sign; for example,
                // 0.3 with `XDir` −1 gives −0.3. A null signal contributes 0.
                x = GetSerialODSValue(tp.XSignal) * tp.XDir;
                y = GetSerialODSValue(tp.YSignal) * tp.YDir;
                z = GetSerialODSValue(tp.ZSignal) * tp.ZDir;

                temp.Add(new Tuple<bool, string, int, double, double, double>(false, tp.TestNo.ToString(), tp.Coordinate, x, y, z));

                tp4changedari.Add(new Tuple<int, double, double, double>(tp.TestNo, x, y, z));
            }

            foreach (InterpolationPoint ip in interpolationPoints)
            {
                x = y = z = 0;
                // A blank expression leaves that component at 0. Otherwise the expression is
                // evaluated against the test point values collected above, so test points must be
                // processed first.
                if (!string.IsNullOrWhiteSpace(ip.ExpressionX))
                    x = Utility.GetExpressionData('X', ip.ExpressionX, tp4changedari);
                if (!string.IsNullOrWhiteSpace(ip.ExpressionY))
                    y = Utility.GetExpressionData('Y', ip.ExpressionY, tp4changedari);
                if (!string.IsNullOrWhiteSpace(ip.ExpressionZ))
                    z = Utility.GetExpressionData('Z', ip.ExpressionZ, tp4changedari);

                temp.Add(new Tuple<bool, string, int, double, double, double>(true, ip.NodeId, (int)ip.Coord, x, y, z));

            }
            tp4changedari = null;
            // Appends exactly one frame, holding the test points followed by the interpolation
            // points.
            anData.Add(temp);
        }

        /// <summary>
        /// 从离线文件或缓存中载入时域信号值
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private double GetSerialODSValue(Signal signal)
        {
            double odsValue = 0.0f;

            if (signal != null)
            {
                float[] acc_x_float = null;
                float[] acc_y_float = null;

                // Real-time signals read the latest value from their buffer: the serial read in
                // mode 0 or the newest block in mode 1.
                if (signal.IsRealTime())
                {
                    if (mpType == 0)
                        signal.ReadSerialDataFromBuffer(signal.GetBufferIntantIndex(), signal.GetSerialBufferEndPos() - 1, 1, ref  acc_x_float, ref acc_y_float); 
                    else
                        signal.ReadBlockDataFromBuffer(signal.GetBufferMaxBlockIndex(), 0, 1, ref  acc_x_float, ref acc_y_float);
                }
                else
                {
                    if (mpType == 0)
                    {
                        // Offline serial reads take the anchor position scaled by sample
                        // frequency; for example, an anchor of 0.5 at 1024 Hz gives 512. A read
                        // that returns 0 or fewer items yields 0.
                        int index = (int)((double)intantIndex);
                        if (signal.ReadSerialDataFromFile(index, (long)(dataPoint * signal.GetSampleFreq()), 1, ref  acc_x_float,
                            ref acc_y_float) <= 0)
                            return odsValue;
                    }
                    else
                    {
                        // Offline block reads locate the block from the anchor and take the offset
                        // within it as `intantIndex` modulo block size; for example, 1030 with a
                        // 1024 block size gives offset 6.
                        var index = signal.GetBlockDataIndex(intantIndex, dataPoint);
                        var start = intantIndex % signal.GetAnalysisBlockSize();
                        if (signal.ReadBlockDataFromFile(index, start, 1, ref  acc_x_float,
                            ref acc_y_float) <= 0)
                            return odsValue;
                    }
                }

                // Only the first value of the x buffer is used.
                odsValue = acc_x_float[0];
                acc_x_float = null;
                acc_y_float = null;
            }

            return odsValue;
        }

        /// <summary>
        /// 计算离线的FFTod数据
        /// </summary>
        private void RefreshFFTData()
        {
            List<Tuple<bool, string, int, double, double, double>> temp = new List<Tuple<bool, string, int, double, double, double>>();

            var tp4changedari = new List<Tuple<int, double, double, double>>();

            // `m_DataIndex` is the step within a 25-step cosine cycle. Each refresh advances it,
            // and after 24 it wraps back to 0.
            int time = m_DataIndex;

            double ampX, ampY, ampZ;

            foreach (TestPoint tp in testPoints)
            {
                // Each axis value is the cosine-shaped amplitude at this step times the direction
                // sign, so all test points move in step through the same cycle.
                ampX = GetFFTODSValue(tp.XSignal, time) * tp.XDir;
                ampY = GetFFTODSValue(tp.YSignal, time) * tp.YDir;
                ampZ = GetFFTODSValue(tp.ZSignal, time) * tp.ZDir;

                temp.Add(new Tuple<bool, string, int, double, double, double>(false, tp.TestNo.ToString(), tp.Coordinate, ampX, ampY, ampZ));

                tp4changedari.Add(new Tuple<int, double, double, double>(tp.TestNo, ampX, ampY, ampZ));
            }

            double valueX, valueY, valueZ;
            foreach (InterpolationPoint ip in interpolationPoints)
            {
                valueX = 0;
                valueY = 0;
                valueZ = 0;
                if (!string.IsNullOrWhiteSpace(ip.ExpressionX))
                    valueX = Utility.GetExpressionData('X', ip.ExpressionX, tp4changedari);
                if (!string.IsNullOrWhiteSpace(ip.ExpressionY))
                    valueY = Utility.GetExpressionData('Y', ip.ExpressionY, tp4changedari);
                if (!string.IsNullOrWhiteSpace(ip.ExpressionZ))
                    valueZ = Utility.GetExpressionData('Z', ip.ExpressionZ, tp4changedari);

                temp.Add(new Tuple<bool, string, int, double, double, double>(true, ip.NodeId, (int)ip.Coord, valueX, valueY, valueZ));
            }
            tp4changedari = null;
            // The frame layout matches `RefreshSerialData`, so the queue handler treats both modes
            // alike.
            anData.Add(temp);

            m_DataIndex++;
            if (m_DataIndex > 24)
                m_DataIndex = 0;
        }

        /// <summary>
        /// 取得离线的FFTod数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private double GetFFTODSValue(Signal signal, float time)
        {
            double odsValue = 0.0f;
            if (signal == null)
                return odsValue;

            float ampValue;
            float phaseValue;
            // Amplitude and phase come from the cursor or the cache (see `GetAmpPhase`) and are
            // then turned into a displacement at this step.
            GetAmpPhase(signal, out ampValue, out phaseValue);

            odsValue = CalFFT(ampValue, phaseValue, time);
            return odsValue;
        }

        /// <summary>
        /// 离线FFT数据计算
        /// </summary>
        /// <param name="ampValue">振幅</param>
        /// <param name="phaseValue">相位</param>
        /// <param name="ft">采样时间点</param>
        /// <returns></returns>
        private double CalFFT(float ampValue, float phaseValue, float ft)
        {
            //FCP=50/2
            //T=1/25=0.04=40ms
            //w=2*PI/25

            if (phaseValue > 0)
                phaseValue = 90.0f;
            else
                phaseValue = -90.0f;

            // The phase is snapped to +90 or −90 degrees by its sign, then amp·cos(2π·ft/25 +
            // phase) is evaluated. For example, amp 2 with phase 30 at ft 5 gives 2·cos(0.4π +
            // π/2) ≈ −1.90, and at ft 0 it gives 0.
            return ampValue * Math.Cos((2 * Math.PI * ft) / 25 + (phaseValue * Math.PI / 180));
        }
        #endregion


        #region 保存离线数据
        /// <summary>
        /// 保存离线数据文件
        /// </summary>
        /// <param name="path"></param>
        public void SaveDataForWord(string path)
        {
            // Binary-serializes all stored frames to `path`, so a Word export can replay them
            // later through `LoadDataForWord`.
            Utility.BinarySerialize(path, anData);
        }

        /// <summary>
        /// 载入离线数据文件
        /// </summary>
        /// <param name="path"></param>
        public void LoadDataForWord(string path)
        {
            // A missing file leaves the current frames unchanged. Otherwise the deserialized list
            // replaces `anData`, and those frames replay when `IsForWord` is set.
            if (File.Exists(path))
            {
                anData = Utility.BinaryDeserialize(path) as List<List<Tuple<bool, string, int, double, double, double>>>;
            }
        }
        #endregion


        /// <summary>
        /// Word截图时调用，显示或隐藏 3D图上的填充色
        /// </summary>
        /// <param name="isStart"></param>
        public void ShowData(bool isStart)
        {
            if (isStart)
            {
                // For screenshots, contour fill and the color axis are enabled before animation
                // starts. Stopping restores the mesh defaults and ends the animation.
                eventsBinder.GetMesh3DController().IsInContour = true;
                eventsBinder.GetMesh3DController().IsColorAxisVisible = true;
                eventsBinder.GetMesh3DController().BeginAnimationCommand.Execute(null);
            }
            else
            {
                eventsBinder.GetMesh3DController().ReturnDefaults();
                eventsBinder.GetMesh3DController().EndAnimationCommand.Execute(null);
            }
        }

        public void Dispose()
        {
            // The WinForms host's child is detached before the host is disposed. The chart's
            // cursor handler is also removed before the chart closes, so no refresh runs against a
            // closed chart.
            ffthost.Child = null;
            ffthost.Dispose();
            if (m_FFTManager != null)
                m_FFTManager.Dispose();
            if (m_FFTControl != null)
            {
                m_FFTControl.GetChat().EventCursorPosChanged -= MainPanel_EventCursorPosChanged;
                m_FFTControl.CloseChat();
            }

        }

    }
}
