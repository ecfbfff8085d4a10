/*
 * Swaps one child view into changePanel according to a CURRENT_VIEW state and keeps the state
 * those views need. The child views come from a ControlsManage instance. The outer view sets the
 * calibration and test file paths and the "loaded from file" flags here, and ReloadShowView passes
 * them into whichever setup or display view it shows. SetParam must run before any view switch. It
 * stores the controller, the signal lookup and the shared WPFSetView that ReloadShowView
 * dereferences, and it ends by calling Init to register this control with ControlsManage. The two
 * Load methods collect signals through ControlsManage.GetYBSignals and hand them, with the path,
 * to ControlsManage's loaders.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Algorithm;
using Display;
using Common;

namespace ViewControl
{
    /// <summary>
    /// 定义当前界面状态
    /// </summary>
    public enum CURRENT_VIEW
    {
        /// <summary>
        /// 默认
        /// </summary>
        DEFAULT,
        /// <summary>
        /// 添加标定文件,对应btnCreatBiaoDingFile
        /// </summary>
        ADD_BIAODING_FILE,
        /// <summary>
        /// 打开标定文件,对应btnOpenBiaoDingFile
        /// </summary>
        OPEN_BIAODING_FILE,
        /// <summary>
        /// 设置标定文件,对应btnSetBiaoDingParam
        /// </summary>
        SET_BIAODING_PARAM,
        /// <summary>
        /// 标定文件参数显示
        /// </summary>
        JIAOZHUN_BIAODING_SHOW,
        /// <summary>
        /// 添加报带文件,对应btnCreatTestFile
        /// </summary>
        ADD_TEST_FILE,
        /// <summary>
        /// 打开报带文件,btnOpenTestFile
        /// </summary>
        OPEN_TEST_FILE,
        /// <summary>
        /// 设置报带文件参数,btnSetBaoDaiParam
        /// </summary>
        SET_BAODAITEST_PARAM,
        /// <summary>
        /// 报带文件参数显示
        /// </summary>
        BAODAI_TEST_SHOW,
        /// <summary>
        /// 启动开始 btnGetDatas
        /// </summary>
        START_GET_DATAS
    }

    /// <summary>
    /// BindBeltTestMain.xaml 的交互逻辑
    /// </summary>
    public partial class BindBeltTestMain : UserControl
    {
        /// <summary>
        /// 控制台类
        /// </summary>
        ControlsManage m_ControlsMarage = null;

        /// <summary>
        /// 主控制对象
        /// </summary>
        IMainController m_MainController = null;

        /// <summary>
        /// 查询工具
        /// </summary>
        ILookupSignal m_ILookupSignal = null;

        /// <summary>
        /// Calibration file path chosen by the outer view. It is null until SetBiaoDingFilePath
        /// runs and is passed unchanged to the calibration setup and display views.
        /// </summary>
        private String m_BiaoDingFilePath = null;

        /// <summary>
        /// Test file path. It is passed to the test setup view, and START_GET_DATAS also saves the
        /// test parameters to it.
        /// </summary>
        private String m_BaoDaiFilePath = null;

        /// <summary>
        /// View-model shared with the outer view. The test cases of ReloadShowView set its
        /// CanPickDatas, so it must have been supplied through SetParam before those cases run.
        /// </summary>
        private WPFSetView m_WPFSetView;
        /// <summary>
        /// True when calibration parameters came from an opened file and false for a newly created
        /// one. It is forwarded to the calibration setup view.
        /// </summary>
        private bool m_IsLoadAdjust;
        private bool m_IsLoadBaoDaiTest;
        /// <summary>
        /// Analysis-mode flag taken from SetParam. It is forwarded to the display views and to
        /// signal gathering when files are loaded.
        /// </summary>
        private bool m_IsAnalysis;

        public BindBeltTestMain()
        {
            InitializeComponent();
            // ControlsManage is created in the constructor, so it exists before SetParam, and
            // every child view is obtained from it.
            m_ControlsMarage = new ControlsManage();
            //初始化时没有加载标定文件
            m_IsLoadAdjust = false;
            m_IsLoadBaoDaiTest = false;
        }

        private void Init()
        {
            // Gives ControlsManage a reference back to this control.
            m_ControlsMarage.SetMainParam(this);
        }

        public void SetIsLoadAdjust(Boolean isload)
        {
            m_IsLoadAdjust = isload;
        }

        public Boolean GetIsLoadAdjust()
        {
            return m_IsLoadAdjust;
        }

        public void SetIsLoadBaoDaiTest(Boolean isload)
        {
            m_IsLoadBaoDaiTest = isload;
        }

        public Boolean GetIsLoadBaoDaiTest()
        {
            return m_IsLoadBaoDaiTest;
        }

        ///设置初始化参数
        public void SetParam(ILookupSignal _OnLineQuery, IMainController _IMainController, WPFSetView mWPFSetView, Boolean isAnalysis)
        {
            m_WPFSetView = mWPFSetView;
            m_MainController = _IMainController;
            m_ILookupSignal = _OnLineQuery;
            m_MainController.GetOnlineAnalysisTime();       // 设置回放数据设置里时间轴的时间
            m_MainController.GetOnLineGroupChannelManage(); // 设置通道组通道数及通道组的启用状态
            m_IsAnalysis = isAnalysis;
            // Init runs last, after all fields have been assigned.
            Init();
        }

        /// <summary>
        /// 设置当前通道状态
        /// </summary>
        /// <param name="issample">true：当前为在线采集状态，</param>
        public void SetCurrentStatus(bool issample)
        {
            m_ControlsMarage.SetCurrentStatus(issample);
        }

        /// <summary>
        /// 设置当前界面状态
        /// </summary>
        /// <param name="cview"></param>
        public void SetNextView(CURRENT_VIEW cview)
        {
            ReloadShowView(cview);
        }

        /// <summary>
        /// 采样准备时重新初始化数据显示：a test data view on screen is replaced by a fresh one.
        /// </summary>
        public void iniDataView()
        {
            // The check compares against the display instance ControlsManage currently returns,
            // before BAODAI_TEST_SHOW renews it. If another view is showing, nothing changes.
            if (changePanel.Children.Contains(m_ControlsMarage.GetBaoDaiTestDatasShow()))
            {
                ReloadShowView(CURRENT_VIEW.BAODAI_TEST_SHOW);
            }
        }


        /// <summary>
        /// 根据不同状态采用不同界面
        /// </summary>
        /// <param name="cview">当前状态</param>
        private void ReloadShowView(CURRENT_VIEW cview)
        {
            // ele stays null for DEFAULT or any value not listed below, and ResetStackPanle then
            // leaves the panel empty.
            FrameworkElement ele = null;
            switch (cview)
            {
                case CURRENT_VIEW.ADD_BIAODING_FILE:
                    // ADD and SET show the same setup view. Only ADD resets the calibration
                    // parameters first, so a new file starts from a blank structure.
                    ele = m_ControlsMarage.GetBindParamSetup();

                    //创建新的标定文件之前，先重置结构体
                    m_ControlsMarage.GetBindBeltTestCal().RestBiaoDingParam();

                    m_ControlsMarage.GetBindParamSetup().SetParam(m_MainController, m_ControlsMarage, m_ILookupSignal,GetIsLoadAdjust(),m_BiaoDingFilePath);
                    break;
                case CURRENT_VIEW.SET_BIAODING_PARAM:
                    ele = m_ControlsMarage.GetBindParamSetup();
                    m_ControlsMarage.GetBindParamSetup().SetParam(m_MainController, m_ControlsMarage, m_ILookupSignal, GetIsLoadAdjust(), m_BiaoDingFilePath);
                    break;
                // OPEN_BIAODING_FILE and JIAOZHUN_BIAODING_SHOW run identical steps.
                case CURRENT_VIEW.OPEN_BIAODING_FILE:
                    ele = m_ControlsMarage.GetAdjustDatasShow();
                    m_ControlsMarage.GetAdjustDatasShow().SetParam(m_ControlsMarage, m_IsAnalysis, m_BiaoDingFilePath);

                    break;
                case CURRENT_VIEW.JIAOZHUN_BIAODING_SHOW:
                    ele = m_ControlsMarage.GetAdjustDatasShow();
                    m_ControlsMarage.GetAdjustDatasShow().SetParam(m_ControlsMarage, m_IsAnalysis, m_BiaoDingFilePath);
                    break;
                case CURRENT_VIEW.ADD_TEST_FILE:
                    // Data picking is switched off while a test setup view is shown. The two test
                    // display cases switch it back on.
                    m_WPFSetView.CanPickDatas = false;
                    ele = m_ControlsMarage.GetTestBaoDaiSetup();
                    //创建新的标带测试文件之前，先重置结构体
                    m_ControlsMarage.GetBindBeltTestCal().CreatNewStruBindBeltChannelMapTable();
                    m_ControlsMarage.GetBindBeltTestCal().RestBaoDaiTestParam();

                    m_ControlsMarage.GetTestBaoDaiSetup().SetParam(m_MainController, m_ControlsMarage, m_ILookupSignal, GetIsLoadBaoDaiTest(), m_IsAnalysis,m_BaoDaiFilePath);
                    
                    m_ControlsMarage.ReNewBaoDaiTestDatasShow();
                    // Passes false, which per SetCurrentStatus's parameter doc means not in online
                    // acquisition.
                    SetCurrentStatus(false);
                    break;
                case CURRENT_VIEW.SET_BAODAITEST_PARAM:
                    m_WPFSetView.CanPickDatas = false;
                    ele = m_ControlsMarage.GetTestBaoDaiSetup();
                    m_ControlsMarage.GetTestBaoDaiSetup().SetParam(m_MainController, m_ControlsMarage, m_ILookupSignal, GetIsLoadBaoDaiTest(), m_IsAnalysis, m_BaoDaiFilePath);
                    SetCurrentStatus(false);
                    break;
                // The display is fetched after ReNewBaoDaiTestDatasShow, so whatever the renewal
                // leaves in place is what gets configured and placed in the panel.
                case CURRENT_VIEW.OPEN_TEST_FILE:
                    m_WPFSetView.CanPickDatas = true;
                    m_ControlsMarage.ReNewBaoDaiTestDatasShow();
                    ele = m_ControlsMarage.GetBaoDaiTestDatasShow();
                    SetCurrentStatus(false);
                    m_ControlsMarage.GetBaoDaiTestDatasShow().SetParam(m_MainController, m_ControlsMarage,m_ILookupSignal);

                    break;
                // Same steps as OPEN_TEST_FILE, except that the acquisition status is not changed.
                case CURRENT_VIEW.BAODAI_TEST_SHOW:
                    m_WPFSetView.CanPickDatas = true;
                    m_ControlsMarage.ReNewBaoDaiTestDatasShow();
                    ele = m_ControlsMarage.GetBaoDaiTestDatasShow();
                    m_ControlsMarage.GetBaoDaiTestDatasShow().SetParam(m_MainController, m_ControlsMarage,m_ILookupSignal);
                    break;
                
                // Starts acquisition on the display as it is, without renewing it, then saves the
                // test parameters to the current test path. CanPickDatas is left as it was.
                case CURRENT_VIEW.START_GET_DATAS:
                    ele = m_ControlsMarage.GetBaoDaiTestDatasShow();
                    m_ControlsMarage.GetBaoDaiTestDatasShow().StartGetValue();
                    m_ControlsMarage.SaveBaoDaiTestingParamToFlie(m_BaoDaiFilePath);

                    break;
                default:
                    ele = null;
                    break;
            }
            // Runs for every case, so each switch replaces whatever was shown before.
            ResetStackPanle(ele);
        }

        private void ResetStackPanle(FrameworkElement element)
        {
            // Clearing first keeps at most one child in the panel. A null element leaves it empty.
            changePanel.Children.Clear();
            if (null == element) return;
            changePanel.Children.Add(element);
        }

        //--------标定文件和报表文件的数据处理------------------
        /// <summary>
        /// 设置标定文件存储路径
        /// </summary>
        /// <param name="filePath">标定文件存储路径</param>
        public void SetBiaoDingFilePath(String filePath)
        {
            m_BiaoDingFilePath = filePath;
        }

        /// <summary>
        /// 设置报带文件存储路径
        /// </summary>
        /// <param name="filePath">报带文件存储路径</param>
        public void SetBaoDaiFilePath(String filePath)
        {
            m_BaoDaiFilePath = filePath;
        }

        public String GetBaoDaiFilePath()
        {
            return m_BaoDaiFilePath;
        }

        //--------标定文件和报表文件的数据处理------------------
        /// <summary>
        /// 加载校准设置文件 
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadBiaoDingFile(String filePath)
        {
            // 获暂存数值的信号数据
            List<Signal> signals = this.m_ControlsMarage.GetYBSignals(m_ILookupSignal, m_MainController, this.m_IsAnalysis);

            // The path and signals go to ControlsManage, which does the reading. No check on the
            // path is made here, so callers pass only non-empty names.
            m_ControlsMarage.LoadStruBindBeltCalibrateSetting(filePath, signals, this.m_IsAnalysis, this.m_ILookupSignal);
        }

        /// <summary>
        /// 加载报带试验设置文件配置文件
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadBaoDaiFile(String filePath, Boolean isExistBiaoDingFile)
        {
            // 获暂存数值的信号数据
            List<Signal> signals = this.m_ControlsMarage.GetYBSignals(m_ILookupSignal, m_MainController, this.m_IsAnalysis);
            // isExistBiaoDingFile is forwarded unchanged. The outer view derives it from whether
            // its calibration path box holds text.
            m_ControlsMarage.LoadBaoDaiTestingParamFromFlie(filePath, isExistBiaoDingFile, signals, this.m_IsAnalysis, this.m_ILookupSignal);
        }

        public void Dispose()
        {
            ;
        }

    }
}
