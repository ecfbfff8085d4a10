/*
 * Shows either a parameter-setup view or a result view inside BorderContent, chosen by the model's
 * VibrationShockStep, and links the model to a vibration control and a shock control taken from an
 * integral analysis. SetParam must run first: it stores the controller and project, builds both
 * child controls, and only then assigns the model. Assigning the model picks the view and
 * subscribes to step changes. Groups come from the active run's analysis in analysis mode, or from
 * the controller's online analysis otherwise, and are matched by serial number. When a linked
 * group raises its delete event, both controls are rebuilt and handed to the setup view again.
 */
using Algorithm;
using Display;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Static, so every panel in online mode shares the last linked serial numbers; analysis
        /// mode reads and writes the model's own serial numbers instead.
        /// </summary>
        static string VibrationGroupSerialNumber = "";
        static string ShockGroupSerialNumber = "";

        /// <summary>
        /// The same identifier is used to look up the integral analysis and to request its child
        /// controls.
        /// </summary>
        const string INTERGRAL_GUID = "38b2e9c7-2b46-4ada-858d-5e0f0a1378c9";

        VibrationShockModel model;
        public VibrationShockModel m_VibrationShockModel
        {
            get
            {
                return model;
            }
            set
            {
                // The view for the model's current step is shown before subscribing; after that,
                // only VibrationShockStep changes swap the view. Assigning null calls
                // SetBorderContentView(null), which does nothing, and sets the DataContext to
                // null.
                model = value;
                SetBorderContentView(model);
                if (model != null)
                    model.PropertyChanged += new PropertyChangedEventHandler(loading_PropertyChanged);
                this.DataContext = model;
            }
        }

        /// <summary>
        /// Both views are created on first need and kept until Dispose, so switching steps back and
        /// forth reuses them.
        /// </summary>
        public ParamSetupView paramSetupView;
        public ResultView resultView;
        IMainController m_MainController;
        IProject m_Project;
        CommonControl m_RecorderChart;
        UserControl m_VibrationControl;
        UserControl m_ShockControl;

        public MainPanel()
        {
            InitializeComponent();
        }
        void loading_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            // Other property notifications from the model are ignored.
            if (e.PropertyName == "VibrationShockStep") SetBorderContentView(sender);
        }
        /// <summary>
        /// 初始化回放窗口控件
        /// </summary>
        public void InitRecorderControl(BaseControl fftControl)
        {
            m_RecorderChart = fftControl;
        }
        void SetBorderContentView(object sender)
        {
            // A sender that is not a VibrationShockModel, or is null, leaves the border content
            // unchanged.
            VibrationShockModel smodel = sender as VibrationShockModel;
            if (smodel != null)
            {
                switch (smodel.VibrationShockStep)
                {
                    case VibrationShockStep.ParamSetup:
                        // The child controls are handed over only when the view is created; later
                        // changes reach it through ResetIntergralGroup.
                        if (paramSetupView == null)
                        {
                            paramSetupView = new ViewControl.ParamSetupView(smodel);
                            paramSetupView.SetAlgorithmControl(m_VibrationControl, m_ShockControl);
                        }
                        this.BorderContent.Child = paramSetupView;
                        break;
                    case VibrationShockStep.Result:
                        if (resultView == null)
                        {
                            // ResultView takes the recorder chart, so InitRecorderControl must
                            // have run before the first switch to Result; later visits only call
                            // InitUI.
                            resultView = new ViewControl.ResultView(m_RecorderChart);
                            resultView.SetParam(smodel,m_MainController);
                        }
                        else
                            resultView.InitUI();
                        this.BorderContent.Child = resultView;
                        break;
                }
            }
        }

        public void SetParam(VibrationShockModel param, Algorithm.PreviewInfo previewInfo, Common.IMainController mainController,Algorithm.IProject project)
        {
            m_MainController = mainController;
            m_Project = project;
            // The controls are built before the model is assigned, so a model already at
            // ParamSetup creates its setup view with the new controls rather than with nulls.
            CreateIntergralControl(param);
            m_VibrationShockModel = param;
        }
        /// <summary>
        /// 重置示波图积分分析的通道组号
        /// </summary>
        public void ResetIntergralGroup()
        {
            // The setup view receives new controls only when both are linked again, and only if it
            // already exists.
            if (CreateIntergralControl(m_VibrationShockModel))
            {
                paramSetupView?.SetAlgorithmControl(m_VibrationControl, m_ShockControl);
            }
        }
        /// <summary>
        /// Returns true only when both the vibration and the shock control are obtained; if the
        /// vibration call fails, the shock call is skipped by the &amp;&amp; on the second call.
        /// </summary>
        bool CreateIntergralControl(VibrationShockModel model)
        {
            Analysis analisy = null;
            Group group1 = null;
            Group group2 = null;
            ILookupSignal iLookupSignal = null;
            bool bret = false;
            if (model.m_IsAnalysis)
            {
                // If there is no active run, the analysis stays null and the method returns false
                // without touching the model.
                IRun irun = m_Project.GetActiveIRun();
                if (irun != null)
                {
                    analisy = irun.GetAnalysis(INTERGRAL_GUID);
                    iLookupSignal = irun;
                    if (analisy != null)
                    foreach (Group group in analisy.GetAllGroup())
                    {
                        // If several groups share a serial number, the last one in GetAllGroup
                        // wins.
                        if (group.SerialNumber == model.m_VibrationGroupSerialNumber)
                            group1 = group;
                        if (group.SerialNumber == model.m_ShockGroupSerialNumber)
                            group2 = group;
                    }
                }
            }
            else
            {
                // Online mode matches against the static serial numbers, so a new panel relinks
                // the groups used by the previous online panel.
                analisy = m_MainController.GetOnlineAnalysis(INTERGRAL_GUID);
                iLookupSignal = m_MainController.GetOnlineQuery();
                if (analisy != null)
                foreach (Group group in analisy.GetAllGroup())
                {
                    if (group.SerialNumber == MainPanel.VibrationGroupSerialNumber)
                        group1 = group;
                    if (group.SerialNumber == MainPanel.ShockGroupSerialNumber)
                        group2 = group;
                }
            }
            if (analisy != null)
            {
                // true asks for the vibration control and false for the shock control; the group
                // is passed by ref, so the code afterwards uses whatever group the call leaves in
                // group1.
                bret = analisy.GetChildConrol(INTERGRAL_GUID, iLookupSignal, m_Project, true, ref group1, out m_VibrationControl);
                if (bret)
                {
                    // Removing before adding keeps exactly one handler per group, even when the
                    // same group is linked again on each reset.
                    group1.EventDelGroup -= group_EventDelGroup;
                    group1.EventDelGroup += group_EventDelGroup;
                    model.m_VibrationGroup = group1;
                    model.m_VibrationGroupSerialNumber = group1.SerialNumber;
                    // Only online mode updates the shared static serial number.
                    if (!model.m_IsAnalysis)
                        MainPanel.VibrationGroupSerialNumber = group1.SerialNumber;
                }
                bret = bret && analisy.GetChildConrol(INTERGRAL_GUID, iLookupSignal, m_Project, false, ref group2, out m_ShockControl);
                if (bret)
                {
                    group2.EventDelGroup -= group_EventDelGroup;
                    group2.EventDelGroup += group_EventDelGroup;
                    model.m_ShockGroup = group2;
                    model.m_ShockGroupSerialNumber = group2.SerialNumber;
                    if (!model.m_IsAnalysis)
                        MainPanel.ShockGroupSerialNumber = group2.SerialNumber;
                }
            }
            return bret;
        }

        /// <summary>
        /// Every successful link subscribes once per group, so one group raises this once.
        /// </summary>
        void group_EventDelGroup()
        {
            // A deleted group triggers a full relink of both controls.
            this.ResetIntergralGroup();
        }
        public void Dispose()
        {
            // Teardown order: views first, then the recorder chart is closed, the group handlers
            // are unhooked through the model, and finally the model is disposed. This requires
            // InitRecorderControl and SetParam to have run.
            if (paramSetupView != null)
            {
                paramSetupView.Dispose();
                paramSetupView = null;
            }
            if (resultView != null)
            {
                resultView.Dispose();
                resultView = null;
            }
            m_RecorderChart.CloseChat();
            m_RecorderChart = null;
            if (model.m_VibrationGroup != null)
                model.m_VibrationGroup.EventDelGroup -= group_EventDelGroup;
            if (model.m_ShockGroup != null)
                model.m_ShockGroup.EventDelGroup -= group_EventDelGroup;
            m_VibrationShockModel.Dispose();
            // Clearing through the property also sets the DataContext to null.
            m_VibrationShockModel = null;
        }
        public void PrepareSampleInfo(Sample_Info info)
        {
            
            // Sample info that arrives before a result view exists is dropped.
            if(resultView!=null)
             resultView.GetChart().PrepareSample(info);
        }
        public void EndSample()
        {
            // Reaching the Result step always creates resultView, so it exists whenever this
            // condition holds.
            if (model.VibrationShockStep == VibrationShockStep.Result)
                resultView.GetChart().EndSample();
            paramSetupView?.ResetSignal();
        }
        public void SetStyleParam(Display.StyleParamter param)
        {
            if (resultView != null)
                resultView.SetStyleParam(param);
            
        }
        /// <summary>
        /// 设置趋势回放的时间段（用于分析页面的回放）
        /// </summary>
        public void SetTimeArea(Algorithm.PreviewInfo info)
        {
            // Needs the chart set by InitRecorderControl.
            m_RecorderChart.SetTimeArea(info);
        }
    }
}
