/*
 * Hosts one content border that shows either a parameter settings page or a data view page, and
 * keeps the active detection function in step with the four function toggle buttons.
 * DetectManage.AirParam.DetectFuncID is the shared state: the buttons set 1 to 4 for a data view
 * function, and 0 means the settings page is showing. m_nPreDataViewFuncID remembers the function
 * left behind, so coming back can tell whether the function really changed. Both child pages are
 * built on first use and then reused. Init must run after construction and before any click, and
 * Dispose undoes the event wiring.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ViewControl.Views
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 检测管理
        /// </summary>
        private DetectManage m_DetectManage;
        /// <summary>
        /// 参数设置
        /// </summary>
        public ParamSetting m_ParamSetting;
        /// <summary>
        /// 数据显示
        /// </summary>
        public DataView m_DataView;
        /// <summary>
        /// 此前数据显示功能ID
        /// </summary>
        private int m_nPreDataViewFuncID = 0;

        /// <summary>
        /// 功能ID改变事件
        /// </summary>
        public event Action<bool> EventFuncIDChanged;

        /// <summary>
        /// Raised with this panel as sender each time the data view reports a signal type change.
        /// </summary>
        public event EventHandler<EventArgs> EventSignalTypeChanged;

        #region 初始化

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainPanel()
        {
            this.InitializeComponent();
            // Button handlers are attached once here and detached only through DelEvent in
            // Dispose.
            AddEvent();//添加事件
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            //各个检测车功能按钮事件
            this.btParamSetup.Click += OnParamSetupClick;
            this.btStrain.Click += OnStrainClick;
            this.btA.Click += OnbtAClick;
            this.btV.Click += OnbtVClick;
            this.btD.Click += OnbtDClick;
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            //各个检测车功能按钮事件
            this.btParamSetup.Click -= OnParamSetupClick;
            this.btStrain.Click -= OnStrainClick;
            this.btA.Click -= OnbtAClick;
            this.btV.Click -= OnbtVClick;
            this.btD.Click -= OnbtDClick;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="detectManage">检测管理</param>
        /// <param name="isSampling"></param>
        public void Init(DetectManage detectManage, bool isSampling)
        {
            // Stored first because ShowDataView reads the function ID and preview records from it,
            // and every button handler dereferences it, so Init must come before any click.
            this.m_DetectManage = detectManage;

            btStrain.IsChecked = true;//默认显示工作应变
            // Runs the full function switch for strain. At this point m_nPreDataViewFuncID is
            // still 0, so the switch counts as a change, and if the manager already holds preview
            // records the user is asked before they are cleared.
            ShowDataView(1);

            if (m_DataView != null)
            {
                // ShowDataView has just created the data view, so the sampling flag reaches its
                // chart.
                m_DataView.m_Curve.GetChat().m_bSampling = isSampling;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before the children are disposed; a child page that was never
            // created is skipped.
            DelEvent();
            //显示数据试图
            if (m_DataView != null)
            {
                m_DataView.EventSignalTypeChanged -= DataView_EventSignalTypeChanged;
                m_DataView.Dispose();
            }
            //参数设置
            if (m_ParamSetting != null)
            {
                m_ParamSetting.EventAnalysisPointsChanged -= ParamSetting_EventAnalysisPointsChanged;
                m_ParamSetting.EventFilterParamChanged -= ParamSetting_EventFilterParamChanged;
                m_ParamSetting.Dispose();
            }
        }

        /// <summary>
        /// 重设样式参数
        /// </summary>
        public void ReSetStyleParam()
        {
            if (m_DataView != null)
            {
                m_DataView.m_Curve.GetChat().ReSetStyleParam();
            }
        }

        /// <summary>
        /// 设置样式参数
        /// </summary>
        /// <param name="param">样式参数</param>
        public void SetStyleParam(Display.StyleParamter param)
        {
            if (m_DataView != null)
            {
                m_DataView.m_Curve.GetChat().SetStyleParam(param);
            }
        }

        #endregion

        #region 按钮事件

        //采样设置
        private void OnParamSetupClick(object sender, RoutedEventArgs e)
        {
            ShowParamSetup();
        }

        //工作应变
        private void OnStrainClick(object sender, RoutedEventArgs e)
        {
            // Clicking the function that is already active returns before ShowDataView, so it
            // never prompts about or clears preview records.
            if (m_DetectManage.AirParam.DetectFuncID == 1)
            {//在该功能下，继续选择此功能
                return;
            }

            ShowDataView(1);
        }

        //加速度
        private void OnbtAClick(object sender, RoutedEventArgs e)
        {
            if (m_DetectManage.AirParam.DetectFuncID == 2)
            {//在该功能下，继续选择此功能
                return;
            }

            ShowDataView(2);
        }

        //速度
        private void OnbtVClick(object sender, RoutedEventArgs e)
        {
            if (m_DetectManage.AirParam.DetectFuncID == 3)
            {//在该功能下，继续选择此功能
                return;
            }

            ShowDataView(3);
        }

        //位移
        private void OnbtDClick(object sender, RoutedEventArgs e)
        {
            if (m_DetectManage.AirParam.DetectFuncID == 4)
            {//在该功能下，继续选择此功能
                return;
            }

            ShowDataView(4);
        }

        /// <summary>
        /// 显示参数设置
        /// </summary>
        private void ShowParamSetup()
        {
            // Created, subscribed and initialised once; later visits reuse the same instance and
            // keep its state.
            if (m_ParamSetting == null)
            {
                m_ParamSetting = new ParamSetting();
                //滤波参数改变事件
                m_ParamSetting.EventAnalysisPointsChanged += ParamSetting_EventAnalysisPointsChanged;
                m_ParamSetting.EventFilterParamChanged += ParamSetting_EventFilterParamChanged;
                //初始化
                m_ParamSetting.Init(m_DetectManage.AirParam.m_SetupParam);
                //添加所有显示信号
                m_ParamSetting.SetSignalFreqEvent(m_DetectManage.GetSignal());
            }
            this.borderView.Child = m_ParamSetting;
            // Only a non-zero ID is remembered, so opening settings twice in a row keeps the
            // function that was active before the first visit.
            if (m_DetectManage.AirParam.DetectFuncID != 0)
            {
                m_nPreDataViewFuncID = m_DetectManage.AirParam.DetectFuncID;
            }
            m_DetectManage.AirParam.DetectFuncID = 0;//清空，通知其他的比如工具栏等
            if (EventFuncIDChanged != null)
            {
                // Listeners receive false here, the same value ShowDataView sends when the
                // function is unchanged or the switch was cancelled.
                EventFuncIDChanged.Invoke(false);
            }
        }

        /// <summary>
        /// 显示数据视图
        /// </summary>
        /// <param name="nFuncID">功能ID</param>
        private void ShowDataView(int nFuncID)
        {
            // A single data view is created with the manager and reused for every function.
            if (m_DataView == null)
            {
                m_DataView = new DataView();
                m_DataView.Init(m_DetectManage);
                //信号类型改变事件
                m_DataView.EventSignalTypeChanged += DataView_EventSignalTypeChanged;
            }
            this.borderView.Child = m_DataView;

            bool bFunChange = true;//功能是否改变
            int nPreFuncID = m_DetectManage.AirParam.DetectFuncID;
            bool bSaveFunc = true;

            // Returning from settings: with strain (1) active, ShowParamSetup stored 1 as the
            // previous function and set the ID to 0. Clicking strain now gives bFunChange false,
            // while clicking A (2) counts as a change from 1. The remembered ID is reset to 0
            // either way, so it is used only once.
            if (m_DetectManage.AirParam.DetectFuncID == 0)
            {
                if (m_nPreDataViewFuncID == nFuncID)
                {
                    bFunChange = false;
                }
                nPreFuncID = m_nPreDataViewFuncID;
                m_nPreDataViewFuncID = 0;
            }

            if (bFunChange)
            {//和上次功能不同
                // A real change reinitialises the signals and clears the preview records, so the
                // user must confirm first when records exist.
                if (m_DetectManage.LstPreviewRecord.Count > 0)
                {//有预览数据
                    if (System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(32795), ObdeVio.MultiLanguage.GetText(32794), MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {//清除记录
                        m_DetectManage.AirParam.DetectFuncID = nFuncID;
                        m_DetectManage.InitAllValidSignal(false);
                        m_DetectManage.ClearPreviewRecord();
                    }
                    else
                    {
                        // On cancel the previous ID is restored and its toggle button is
                        // re-checked to undo the click; an ID outside 1 to 4, such as 0, re-checks
                        // no button.
                        m_DetectManage.AirParam.DetectFuncID = nPreFuncID;
                        bSaveFunc = false;
                        switch (m_DetectManage.AirParam.DetectFuncID)
                        {
                            case 1:
                                btStrain.IsChecked = true;
                                break;
                            case 2:
                                btA.IsChecked = true;
                                break;
                            case 3:
                                btV.IsChecked = true;
                                break;
                            case 4:
                                btD.IsChecked = true;
                                break;
                        }
                    }
                }
                else
                {//没有记录
                    m_DetectManage.AirParam.DetectFuncID = nFuncID;
                    m_DetectManage.InitAllValidSignal(false);
                    m_DetectManage.ClearPreviewRecord();
                }
            }
            else
            {
                // Returning from settings to the same function only restores the ID; signals and
                // records stay as they were.
                m_DetectManage.AirParam.DetectFuncID = nFuncID;
                bSaveFunc = false;
            }

            if (EventFuncIDChanged != null)
            {
                // bSaveFunc stays true only when the function actually switched, with or without
                // confirmation; it is false on cancel and on an unchanged return.
                EventFuncIDChanged.Invoke(bSaveFunc);
            }
            // Curves are rebuilt on every path, including a cancelled switch.
            m_DataView.ChangeCurveLines();
        }

        #endregion

        /// <summary>
        /// Like the other forwarders below, this does nothing until the first data view exists.
        /// </summary>
        public void RespondChangeTimeStatItems()
        {
            if (m_DataView != null)
            {
                m_DataView.RespondChangeTimeStatItems();
            }
        }


        public void AddPreviewRecord()
        {
            if (m_DataView != null)
            {
                m_DataView.AddPreviewRecord();
            }
        }


        public void ExportPicture()
        {
            if (m_DataView != null)
            {
                m_DataView.ExportPicture();
            }
        }

        //信号类型发动改变
        private void DataView_EventSignalTypeChanged(object sender, EventArgs e)
        {
            EventSignalTypeChanged(this, e);
        }

        //参数设置采样点数改变
        private void ParamSetting_EventAnalysisPointsChanged(object sender, EventArgs e)
        {
            // The manager's block size is updated before the curves are rebuilt. m_DataView is not
            // null-checked here; it exists once Init has run.
            m_DetectManage.RespondChangeAnalysisBlockSize();
            m_DataView.ChangeCurveLines();
        }

        //滤波参数改变
        private void ParamSetting_EventFilterParamChanged(object sender, EventArgs e)
        {
            m_DetectManage.RespondChangeFilterParam();
        }
    }
}
