/*
 * Backs a data grid of workflow steps whose rows are WPFWorkFlowParam objects, each holding nested
 * child rows of WPFWorkFlowChildParam shown in an inner grid. SetParam has to run first: it binds
 * the collection and stores the controller and AnalysisTime that every settings dialog later
 * receives. Click handlers read the row from the clicked TextBlock's DataContext and open a modal
 * dialog on one sub-parameter object of that row. Time and unit handlers rewrite StepTime through
 * BaseParamOperate.CompareTimeValueMin, and the two selection handlers leave SelectChildItem set
 * only on the row selected in the outer grid.
 */
using System.Collections.ObjectModel;
using Algorithm;
using Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// ChnGridControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChnGridControl : UserControl
    {
        /// <summary>
        /// 主控接口
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 测试数据
        /// </summary>
        private AnalysisTime m_AnalysisTime;

        /// <summary>
        /// Holds the same collection the grid displays, set together with ItemsSource in SetParam;
        /// datagrid_SelectionChanged walks it to clear child selections on the other rows.
        /// </summary>
        private ObservableCollection<WPFWorkFlowParam> m_ObsWPFWorkFlowParam;

        public ChnGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets ItemsSource and the field from the same argument, so the grid and the selection
        /// handlers always see one collection; mainController and analysisTime are passed unchanged
        /// to each dialog opened below.
        /// </summary>
        public void SetParam(ObservableCollection<WPFWorkFlowParam> obsWPFWorkFlowParam, IMainController mainController, AnalysisTime analysisTime)
        {
            this.datagrid.ItemsSource = obsWPFWorkFlowParam;
            m_ObsWPFWorkFlowParam = obsWPFWorkFlowParam;
            m_MainController = mainController;
            m_AnalysisTime = analysisTime;
        }

        /// <summary>
        /// Opens the judgement dialog for the clicked row. It returns without action when the
        /// sender is not a TextBlock or its DataContext is not a parent row. Every Setup handler
        /// below follows these same steps and differs only in the dialog type and the sub-parameter
        /// getter it calls.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowParam param = textBlock.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            ActJudgementWindow actJudgementWindow = new ActJudgementWindow();
            // The dialog receives the row's judgement sub-parameters from GetWPFActJudgementParam,
            // together with the controller and AnalysisTime stored by SetParam.
            actJudgementWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFActJudgementParam());
            // Making the application's main window the owner keeps the dialog above that window;
            // ShowDialog then blocks this handler until the dialog closes.
            actJudgementWindow.Owner = Application.Current.MainWindow;
            actJudgementWindow.ShowDialog();
        }

        private void tbRS485Setup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowParam param = textBlock.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            Add485ChannelWindow add485ChannelWindow = new Add485ChannelWindow();
            // Gives the RS485 dialog the row's RS485 work settings instead of its judgement
            // settings.
            add485ChannelWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFRS485WorkSetParam());
            add485ChannelWindow.Owner = Application.Current.MainWindow;
            add485ChannelWindow.ShowDialog();
        }

        private void tbCANSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowParam param = textBlock.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            AddCANWorkSetWindow addCANWorkSetWindow = new AddCANWorkSetWindow();
            addCANWorkSetWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFCANWorkSetParam());
            addCANWorkSetWindow.Owner = Application.Current.MainWindow;
            addCANWorkSetWindow.ShowDialog();
        }

        private void tbIOSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowParam param = textBlock.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            AddChannelWindow addChannelWindow = new AddChannelWindow();
            addChannelWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFIOWorkSetParam());
            addChannelWindow.Owner = Application.Current.MainWindow;
            addChannelWindow.ShowDialog();
        }

        private void tbAlarmSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowParam param = textBlock.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            AlarmParamSetWindow alarmParamSetWindow = new AlarmParamSetWindow();
            alarmParamSetWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFAlarmSetParam());
            alarmParamSetWindow.Owner = Application.Current.MainWindow;
            alarmParamSetWindow.ShowDialog();
        }

        private void tbAutoStopSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowParam param = textBlock.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            AutoFaultStopWindow autoFaultStopWindow = new AutoFaultStopWindow();
            // Gives the auto-stop dialog the row's WPFAutoFaultStopParam, the same parameter type
            // that UniteControlWorkFlow.SetStopByHandParam accepts.
            autoFaultStopWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFAutoFaultStopParam());
            autoFaultStopWindow.Owner = Application.Current.MainWindow;
            autoFaultStopWindow.ShowDialog();
        }

        /// <summary>
        /// Runs when the step-time box on a parent row changes. The box's new number and the row's
        /// current unit are passed to CompareTimeValueMin with the parent limit key, and whatever
        /// that call returns is stored in StepTime.
        /// </summary>
        private void nbStepTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            FenbeVel.NumericBox nb = sender as FenbeVel.NumericBox;
            if (nb == null || nb.DataContext == null)
            {
                return;
            }
            WPFWorkFlowParam param = nb.DataContext as WPFWorkFlowParam;
            // Pairs the new value with the unit already stored on the row;
            // StepTimeUnit_SelectionChanged does the reverse and pairs a new unit with the stored
            // StepTime.
            param.StepTime = BaseParamOperate.CompareTimeValueMin("ZQYParentTimeLimit", param.StepTimeUnit, (float)nb.Value);
        }

        private void IsCycleChildStep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // SelectedIndex -1 means nothing is selected, and that state is ignored rather than
            // treated as a choice.
            if (com == null||com.SelectedIndex==-1)
            {
                return;
            }
            WPFWorkFlowParam param = com.DataContext as WPFWorkFlowParam;
            if (param == null)
            {
                return;
            }
            // Choosing index 1 empties the row's child-step collection. Index 0 leaves existing
            // children in place, and switching back to 0 does not restore children that were
            // already cleared.
            if (com.SelectedIndex == 1)
            {
                param.ObsChildWPFWorkFlowParam.Clear();
            }
                
        }


        /// <summary>
        /// Child-row version of the CAN handler: here the DataContext must be a
        /// WPFWorkFlowChildParam from the nested grid, otherwise the click does nothing.
        /// </summary>
        private void tbChildCANSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowChildParam param = textBlock.DataContext as WPFWorkFlowChildParam;
            if (param == null)
            {
                return;
            }
            AddCANWorkSetWindow addCANWorkSetWindow = new AddCANWorkSetWindow();
            addCANWorkSetWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFCANWorkSetParam());
            addCANWorkSetWindow.Owner = Application.Current.MainWindow;
            addCANWorkSetWindow.ShowDialog();
        }

        private void tbChildIOSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            WPFWorkFlowChildParam param = textBlock.DataContext as WPFWorkFlowChildParam;
            if (param == null)
            {
                return;
            }
            // Opens the same IO dialog as the parent handler, but with the child row's IO
            // settings.
            AddChannelWindow addChannelWindow = new AddChannelWindow();
            addChannelWindow.SetParam(m_MainController, m_AnalysisTime, param.GetWPFIOWorkSetParam());
            addChannelWindow.Owner = Application.Current.MainWindow;
            addChannelWindow.ShowDialog();
        }

        /// <summary>
        /// Child counterpart of nbStepTime_ValueChanged. It uses the child limit key, so child
        /// steps are passed to CompareTimeValueMin under a separate key from parent steps.
        /// </summary>
        private void dbChildStepTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            FenbeVel.NumericBox nb = sender as FenbeVel.NumericBox;
            if (nb == null || nb.DataContext == null)
            {
                return;
            }
            WPFWorkFlowChildParam child = nb.DataContext as WPFWorkFlowChildParam;
            child.StepTime = BaseParamOperate.CompareTimeValueMin("ZQYChildTimeLimit", child.StepTimeUnit, (float)nb.Value);        
        }

        /// <summary>
        /// Runs when the outer grid's selection changes. For example, with rows of StepID 1, 2 and
        /// 3 and row 2 selected, rows 1 and 3 get SelectChildItem set to null, while row 2 keeps
        /// its child selection.
        /// </summary>
        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagrid.SelectedItem == null)
            {
                return;
            }
            WPFWorkFlowParam param = datagrid.SelectedItem as WPFWorkFlowParam;
            foreach (WPFWorkFlowParam obj in m_ObsWPFWorkFlowParam)
            {
                if (obj.StepID != param.StepID)
                {
                    obj.SelectChildItem = null;
                }
            }
                
        }

        /// <summary>
        /// Handles selection in a nested child grid, which is the sender. It records the chosen
        /// child on the row currently selected in the outer grid.
        /// </summary>
        private void datagrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This value is read before the sender checks. When no outer row is selected, the
            // child choice is not recorded anywhere.
            WPFWorkFlowParam param = datagrid.SelectedItem as WPFWorkFlowParam;
            DataGrid dg = sender as DataGrid;
            if (dg == null || dg.SelectedItem == null)
            {
                return;
            }
            if (param != null)
            {
                WPFWorkFlowChildParam child= dg.SelectedItem as WPFWorkFlowChildParam;
                if (child != null)
                {
                    param.SelectChildItem = child;
                }
            }     

        }

        /// <summary>
        /// Runs when a child row's unit changes. The text of the newly selected ComboBoxItem serves
        /// as the unit, and the stored StepTime is run through CompareTimeValueMin again under the
        /// child limit key for that unit.
        /// </summary>
        private void ChildStepTimeUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            if (combox == null || combox.DataContext == null)
            {
                return;
            }
            ComboBoxItem item = combox.SelectedItem as ComboBoxItem;
            WPFWorkFlowChildParam param = combox.DataContext as WPFWorkFlowChildParam;
            param.StepTime = BaseParamOperate.CompareTimeValueMin("ZQYChildTimeLimit", item.Content.ToString(), param.StepTime);   
        }

        /// <summary>
        /// Parent-row counterpart of ChildStepTimeUnit_SelectionChanged, using the parent limit
        /// key.
        /// </summary>
        private void StepTimeUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            if (combox == null || combox.DataContext == null)
            {
                return;
            }
            ComboBoxItem item = combox.SelectedItem as ComboBoxItem;
            WPFWorkFlowParam param = combox.DataContext as WPFWorkFlowParam;
            param.StepTime = BaseParamOperate.CompareTimeValueMin("ZQYParentTimeLimit", item.Content.ToString(), param.StepTime);   
        }
    }
}
