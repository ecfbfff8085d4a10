using System.Windows;
using System.Windows.Controls;
using Display;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// 热流曲线颜色选择控件：Display的ColorPicker加"仅当前曲线"选项；勾选时CurrentChanged的Index为0，取消为1
    /// </summary>
    public class HeatColorPicker : ColorPicker
    {
        private CheckBox m_chkCurrent;

        public event RoutedEventHandler CurrentChanged;

        public HeatColorPicker()
        {
            m_chkCurrent = new CheckBox { Content = ObdeVio.MultiLanguage.GetText(62681), Margin = new Thickness(8, 0, 8, 6) }; // chosen text id: no file records it
            m_chkCurrent.Click += (s, e) =>
            {
                if (CurrentChanged != null)
                    CurrentChanged(this, new IndexRoutedEventArgs { Index = m_chkCurrent.IsChecked == true ? 0 : 1 });
            };
            Panel panel = (Panel)Content;
            panel.Children.Insert(panel.Children.Count - 1, m_chkCurrent);
        }

        public bool IsCurrentChecked
        {
            get { return m_chkCurrent.IsChecked == true; }
            set { m_chkCurrent.IsChecked = value; }
        }
    }
}
