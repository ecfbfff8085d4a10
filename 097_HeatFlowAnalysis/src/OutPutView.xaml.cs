/*
 * Lets the user pick an export format from a panel of toggle buttons and then runs the export.
 * Clicks from every button in the panel reach one handler. ClickButton checks only the chosen
 * button, sets OutputType on the ExportParam supplied by the main controller, and has the hosted
 * ExportView reload the signal list that suits that format. OutPut_Click finds the checked button,
 * gathers conditions from the ExportView, and passes them to one of two exporter classes chosen by
 * a global flag. SetParam must come first, because the handlers need m_MainController, and it
 * selects the Excel button by default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ViewControl;
using FenbeVel;
using ObdeVio;
using Algorithm;
using Display;
using PreviewControl;
using ParamCommonControl;
using Common;
using ExportDataPlugin;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// OutPutView.xaml 的交互逻辑
    /// </summary>
    public partial class OutPutView : UserControl
    {
        private IMainController m_MainController;
        private CommonControl m_Control;
        private DataPreview m_DataPreview;
        private ExportView m_ExportView;

        public OutPutView()
        {

            InitializeComponent();
            // Button clicks bubble up as routed events, so one handler on the panel serves every
            // format button.
            m_OutPutTypePanel.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OutPutType_Click));
            m_ExportView = new ExportView();
            // The ExportView is created once and hosted for the control's whole lifetime. SetParam
            // only configures it.
            m_Child.Child = m_ExportView;
        }

        public void SetParam(IMainController mainController, CommonControl commonControl, DataPreview dataPreview)
        {
            m_MainController = mainController;
            m_Control = commonControl;
            m_DataPreview = dataPreview;
            m_ExportView.SetParam(mainController, m_DataPreview);
            // Excel becomes the initial selection, which also sets its OutputType and signal list.
            ClickButton(btnExcel);
        }

        private void OutPutType_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource can be an element other than a MenuButton. Those clicks are ignored.
            MenuButton btn = e.OriginalSource as MenuButton;
            if (btn == null)
            {
                return;
            }
            ClickButton(btn);
        }

        /// <summary>
        /// 改变类型
        /// </summary>
        /// <param name="button"></param>
        private void ClickButton(MenuButton button)
        {
            // Every panel child is taken as a MenuButton, because the foreach cast throws
            // otherwise. Unchecking all of them first leaves exactly one checked.
            foreach (MenuButton tmp in m_OutPutTypePanel.Children)
            {
                tmp.IsChecked = false;
            }
            button.IsChecked = true;
            ExportParam param = m_MainController.GetExportParam();
            // Each button's Tag text is converted to an integer and cast to the enum. A value no
            // case matches changes only the checked state.
            HeatFlowExportType type = (HeatFlowExportType)ObdeVio.ExtFun.ToInt(button.Tag.ToString());
            // Access and Matlab load the serial signals of every group, UFF loads its own
            // per-group list, and Excel and Text load the signal group list.
            switch (type)
            {
                case HeatFlowExportType.Access:
                    param.OutputType = 7;
                    m_ExportView.ReFreshUI();
                    m_ExportView.InitSerialSignalOfEveryGroup();
                    break;
                case HeatFlowExportType.Excel:
                    param.OutputType = 0;
                    m_ExportView.ReFreshUI();
                    m_ExportView.InitSignalGroupList();
                    break;
                case HeatFlowExportType.Matlab:
                    param.OutputType = 1;
                    m_ExportView.ReFreshUI();
                    m_ExportView.InitSerialSignalOfEveryGroup();
                    break;
                case HeatFlowExportType.UFF:
                    param.OutputType = 3;
                    m_ExportView.ReFreshUI();
                    m_ExportView.InitUFFSignalOfEveryGroup();
                    break;
                case HeatFlowExportType.Text:
                    param.OutputType = 2;
                    m_ExportView.ReFreshUI();
                    m_ExportView.InitSignalGroupList();
                    break;
                default:
                    break;
            }
        }

        private void OutPut_Click(object sender, RoutedEventArgs e)
        {
            MenuButton type = null;
            foreach (MenuButton button in m_OutPutTypePanel.Children)
            {
                // ClickButton keeps at most one button checked, so the first checked button found
                // is the selected format.
                if (button.IsChecked)
                {
                    type = button;
                    break;
                }
            }
            if (type == null)
            {
                return;
            }

            ExportUserSelTmpParam sParam = new ExportUserSelTmpParam();
            ExportParam param = m_MainController.GetExportParam();
            // This fills both param and sParam from the ExportView before either exporter reads
            // them.
            m_ExportView.GetExportCondition(0, param, sParam);

            // Both exporter classes receive the same four arguments. Only the class used depends
            // on the flag.
            if (Display.MiddleData.m_bNewExportData)
            {
                ExportDatas.Export export = new ExportDatas.Export();
                export.OutPut(param, sParam, m_Control, m_MainController.GetIProject());

            }
            else
            {
                ExportData.Export export = new ExportData.Export();
                export.OutPut(param, sParam, m_Control, m_MainController.GetIProject());
            }

        }

        public void Dispose()
        {
            if (m_ExportView != null)
            {
                // The signal layout is saved before disposal. Setting the field to null makes a
                // second Dispose call do nothing.
                m_ExportView.SaveSignalLayOut();
                m_ExportView.Dispose();
                m_ExportView = null;
            }
        }
    }
}
