using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// 二次回放参数：触发道、触发电平、极性、延时时间(ms)、回弹宽度(ms)。
    /// 确定时写回 SecondRebackParam 并标记参数有效；输入不是数值时不写回。
    /// </summary>
    public class SecondRebackSetWindow : DHWindow
    {
        private SecondRebackParam m_Param;
        private ComboBox cmbSignal = new ComboBox() { DisplayMemberPath = "Name" };
        private TextBox tbLevel = new TextBox();
        private CheckBox cbPositive = new CheckBox();
        private TextBox tbDelay = new TextBox();
        private TextBox tbReback = new TextBox();

        public SecondRebackSetWindow()
        {
            this.Width = 320;
            this.SizeToContent = SizeToContent.Height;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            StackPanel panel = new StackPanel() { Margin = new Thickness(8) };
            foreach (FrameworkElement element in new FrameworkElement[] { cmbSignal, tbLevel, cbPositive, tbDelay, tbReback })
            {
                element.Margin = new Thickness(0, 2, 0, 2);
                panel.Children.Add(element);
            }
            Button btnOK = new Button() { Content = "OK", Width = 75, HorizontalAlignment = HorizontalAlignment.Right };
            btnOK.Click += btnOK_Click;
            panel.Children.Add(btnOK);
            this.Content = panel;
        }

        public void SetParam(SecondRebackParam param)
        {
            m_Param = param;
            cmbSignal.ItemsSource = param.m_AllTimeSignals.Select(s => new { Name = s.GetName(), Signal = s }).ToList();
            cmbSignal.SelectedIndex = param.m_TrigSignal == null ? (param.m_AllTimeSignals.Count > 0 ? 0 : -1) : param.m_AllTimeSignals.IndexOf(param.m_TrigSignal);
            tbLevel.Text = param.m_TrigLevel.ToString();
            cbPositive.IsChecked = param.m_IsPositive;
            tbDelay.Text = param.m_DelayTime.ToString();
            tbReback.Text = param.m_RebackTime.ToString();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            float level, delay, reback;
            if (cmbSignal.SelectedIndex < 0 || !float.TryParse(tbLevel.Text, out level)
                || !float.TryParse(tbDelay.Text, out delay) || !float.TryParse(tbReback.Text, out reback))
            {
                return;
            }
            m_Param.m_TrigSignal = m_Param.m_AllTimeSignals[cmbSignal.SelectedIndex];
            m_Param.m_TrigLevel = level;
            m_Param.m_IsPositive = cbPositive.IsChecked == true;
            m_Param.m_DelayTime = delay;
            m_Param.m_RebackTime = reback;
            m_Param.m_IsSetRebackParam = true;
            this.DialogResult = true;
        }
    }
}
