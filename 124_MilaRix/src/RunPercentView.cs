using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// 各运行的生成进度：名称、进度条、取消选择框和取消按钮。CancleEvent给出选中取消的运行路径。
    /// written from ScheduleWindow.
    /// </summary>
    public class RunPercentView : UserControl
    {
        public event Action<List<string>> CancleEvent;
        private StackPanel m_Panel;
        private List<CheckBox> m_lstCheckBox = new List<CheckBox>();

        public RunPercentView()
        {
            DockPanel dock = new DockPanel();
            Button cancleButton = new Button() { Content = ObdeVio.MultiLanguage.GetText(93), Margin = new Thickness(4) };
            cancleButton.Click += CancleButton_Click;
            DockPanel.SetDock(cancleButton, Dock.Bottom);
            dock.Children.Add(cancleButton);
            m_Panel = new StackPanel();
            dock.Children.Add(new ScrollViewer() { Content = m_Panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = dock;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> lstRunPath = new List<string>();
            foreach (CheckBox checkBox in m_lstCheckBox)
            {
                if (checkBox.IsChecked == true)
                {
                    lstRunPath.Add(checkBox.Tag as string);
                }
            }
            if (CancleEvent != null)
            {
                CancleEvent(lstRunPath);
            }
        }

        public void SetContent(List<string> lstRunName, List<string> lstRunPath, List<float> lstPercent, List<bool> lstIsComplete)
        {
            List<string> lstChecked = new List<string>();
            foreach (CheckBox checkBox in m_lstCheckBox)
            {
                if (checkBox.IsChecked == true)
                {
                    lstChecked.Add(checkBox.Tag as string);
                }
            }
            m_Panel.Children.Clear();
            m_lstCheckBox.Clear();
            for (int i = 0; i < lstRunName.Count; i++)
            {
                CheckBox checkBox = new CheckBox()
                {
                    Content = lstRunName[i],
                    Tag = lstRunPath[i],
                    IsEnabled = !lstIsComplete[i],
                    IsChecked = lstChecked.Contains(lstRunPath[i])
                };
                m_lstCheckBox.Add(checkBox);
                m_Panel.Children.Add(checkBox);
                m_Panel.Children.Add(new ProgressBar() { Minimum = 0, Maximum = 100, Value = lstPercent[i], Height = 12, Margin = new Thickness(4, 2, 4, 6) });
            }
        }
    }
}
