using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Algorithm;
using ParamCommonControl.OutData.Third;

namespace ParamCommonControl
{
    /// <summary>
    /// 数据输出管理中的“第三方”页：列出在线时域信号供勾选，首行为“全部”。
    /// 向第三方发送数据的接口树中无记载，此页只维护勾选状态。
    /// </summary>
    public class ThirdOutData : OutDataBase
    {
        private List<WpfSignal> m_lstSignal = new List<WpfSignal>();
        private ListBox m_ListBox = new ListBox();

        public ThirdOutData()
        {
            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked"));
            check.SetBinding(ContentControl.ContentProperty, new Binding("SignalName"));
            check.AddHandler(CheckBox.ClickEvent, new RoutedEventHandler(CheckBox_Click));
            m_ListBox.ItemTemplate = new DataTemplate() { VisualTree = check };
            Content = m_ListBox;
        }

        protected override void InitUI()
        {
            m_lstSignal.Clear();
            m_lstSignal.Add(WpfSignal.CreateWpfSignal(null));
            List<Signal> signals = new List<Signal>();
            m_IMainController.GetOnlineAnalysisTime().FindSignal(new List<int>() { SIGNAL_TYPE.SIGNAL_TYPE_TIME }, ref signals, true, false);
            m_lstSignal.AddRange(signals.Select(s => WpfSignal.CreateWpfSignal(s)));
            m_ListBox.ItemsSource = null;
            m_ListBox.ItemsSource = m_lstSignal;
        }

        /// <summary>
        /// “全部”行勾选或取消全部信号；其余行改变时“全部”行随之更新
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            WpfSignal item = (sender as FrameworkElement).DataContext as WpfSignal;
            if (item == null)
            {
                return;
            }
            if (item.IsAllCheckBox)
            {
                m_lstSignal.ForEach(s => s.IsChecked = item.IsChecked);
            }
            else
            {
                m_lstSignal[0].IsChecked = m_lstSignal.Skip(1).All(s => s.IsChecked);
            }
        }
    }
}
