using System.Windows;
using System.Windows.Controls;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// Edits one alarm row's values (start/end point, duration and its unit, the two thresholds);
    /// AlarmParamSetWindow opens it from the row's "设置" cell. Written in code: no markup of it ships.
    /// </summary>
    public class SetAlarmParam : DHWindow
    {
        private WPFAlarmParam m_Param;
        private readonly NumericBox m_Start = new NumericBox();
        private readonly NumericBox m_End = new NumericBox();
        private readonly NumericBox m_StayTime = new NumericBox();
        private readonly ComboBox m_TimeUnit = new ComboBox();
        private readonly NumericBox m_Limen1 = new NumericBox();
        private readonly NumericBox m_Limen2 = new NumericBox();

        public SetAlarmParam()
        {
            Title = "报警参数设置";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_TimeUnit.Items.Add(STR_PARAM_DEFINE.STR_TIMEUNIT_SEC);
            m_TimeUnit.Items.Add(STR_PARAM_DEFINE.STR_TIMEUNIT_MIN);
            StackPanel panel = new StackPanel() { Margin = new Thickness(5) };
            AddRow(panel, "起始点(阈值)", m_Start);
            AddRow(panel, "终止点", m_End);
            AddRow(panel, "持续时间", m_StayTime);
            AddRow(panel, "单位", m_TimeUnit);
            AddRow(panel, "一级报警阈值", m_Limen1);
            AddRow(panel, "二级报警阈值", m_Limen2);
            Button ok = new Button() { Content = "确定", Width = 75, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(2) };
            ok.Click += btnOK_Click;
            panel.Children.Add(ok);
            Content = panel;
        }

        private static void AddRow(StackPanel panel, string name, FrameworkElement box)
        {
            DockPanel row = new DockPanel() { Margin = new Thickness(2) };
            TextBlock text = new TextBlock() { Text = name, Width = 100, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(text, Dock.Left);
            row.Children.Add(text);
            row.Children.Add(box);
            panel.Children.Add(row);
        }

        public void SetParam(WPFAlarmParam param)
        {
            m_Param = param;
            m_Start.Value = param.StartValue;
            m_End.Value = param.EndValue;
            m_StayTime.Value = param.StayTime;
            m_TimeUnit.SelectedItem = param.TimeUnit == STR_PARAM_DEFINE.STR_TIMEUNIT_MIN ? STR_PARAM_DEFINE.STR_TIMEUNIT_MIN : STR_PARAM_DEFINE.STR_TIMEUNIT_SEC;
            m_Limen1.Value = param.AlarmLimen1;
            m_Limen2.Value = param.AlarmLimen2;
            IsEnabled = param.CanModify;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            m_Param.StartValue = m_Start.Value;
            m_Param.EndValue = m_End.Value;
            m_Param.StayTime = m_StayTime.Value;
            m_Param.TimeUnit = m_TimeUnit.SelectedItem as string;
            m_Param.AlarmLimen1 = m_Limen1.Value;
            m_Param.AlarmLimen2 = m_Limen2.Value;
            Close();
        }
    }

    /// <summary>
    /// Sets the level an automatic-stop IO output is driven to (输出电平 0 low, 1 high);
    /// AutoFaultStopWindow opens it from the row's "设置" cell. Written in code: no markup of it ships.
    /// </summary>
    public class FaultStopIOSetWindow : DHWindow
    {
        private WPFIOSignalParam m_Param;
        private readonly ComboBox m_OutValue = new ComboBox();

        public FaultStopIOSetWindow()
        {
            Title = "输出电平";
            Width = 240;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_OutValue.Items.Add("低电平");
            m_OutValue.Items.Add("高电平");
            StackPanel panel = new StackPanel() { Margin = new Thickness(5) };
            panel.Children.Add(m_OutValue);
            Button ok = new Button() { Content = "确定", Width = 75, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(2) };
            ok.Click += btnOK_Click;
            panel.Children.Add(ok);
            Content = panel;
        }

        public void SetParam(WPFIOSignalParam param)
        {
            m_Param = param;
            m_OutValue.SelectedIndex = param.OutValue == 1 ? 1 : 0;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            m_Param.OutValue = m_OutValue.SelectedIndex == 1 ? 1 : 0;
            Close();
        }
    }
}
