using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 频谱报警的设置面板：选频谱信号建报警算法，按通道编辑报警频段(低频,高频,阈值;...)，
    /// 设置通道报警、声音报警、报警日志。文本编号 64111-64114 为选定值(树中无处记载)
    /// </summary>
    public class MainPanel : UserControl, AnalysisMainForm
    {
        private FFTAlarmGroup m_Group;
        private readonly ObservableCollection<ShowChannel> m_Channels = new ObservableCollection<ShowChannel>();
        private readonly ListBox m_FFTSignals = new ListBox { Height = 120, DisplayMemberPath = "Name" };
        private readonly CheckBox m_ChannelAlarm = new CheckBox { Content = MultiLanguage.GetText(64111) };
        private readonly CheckBox m_AudioAlarm = new CheckBox { Content = MultiLanguage.GetText(64112) };
        private readonly CheckBox m_AlarmLog = new CheckBox { Content = MultiLanguage.GetText(64113) };

        private class SignalItem
        {
            public Signal Signal;
            public string Name { get { return Signal.GetName(); } }
        }

        public MainPanel()
        {
            Button add = new Button { Content = MultiLanguage.GetText(64114) };
            add.Click += (s, e) => AddSelectedSignal();
            DataGrid grid = new DataGrid { ItemsSource = m_Channels, AutoGenerateColumns = false, CanUserAddRows = false };
            grid.Columns.Add(new DataGridTextColumn { Header = MultiLanguage.GetText(40681), Binding = new System.Windows.Data.Binding("ID"), IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("ChannelName"), IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Header = MultiLanguage.GetText(40683), Binding = new System.Windows.Data.Binding("AlarmInfo") });
            grid.Columns.Add(new DataGridTextColumn { Header = MultiLanguage.GetText(40685), Binding = new System.Windows.Data.Binding("Unit"), IsReadOnly = true });
            // 编辑结束后按文本重设该通道的报警频段，再显示算法接受的频段
            grid.CellEditEnding += (s, e) =>
            {
                ShowChannel row = e.Row.Item as ShowChannel;
                TextBox box = e.EditingElement as TextBox;
                if (row != null && box != null && e.EditAction == DataGridEditAction.Commit)
                {
                    row.m_FFTAlarmAlgorithm.SetAlarmInfo(box.Text);
                    Dispatcher.BeginInvoke(new System.Action(() => row.AlarmInfo = row.m_FFTAlarmAlgorithm.GetAlarmInfo()));
                }
            };
            m_ChannelAlarm.Click += (s, e) => m_Group.SetIsUseChannelAlarm(m_ChannelAlarm.IsChecked == true);
            m_AudioAlarm.Click += (s, e) => m_Group.SetIsUseAudioAlarm(m_AudioAlarm.IsChecked == true);
            m_AlarmLog.Click += (s, e) => m_Group.SetIsOutPutAlarmLog(m_AlarmLog.IsChecked == true);

            StackPanel panel = new StackPanel();
            panel.Children.Add(m_FFTSignals);
            panel.Children.Add(add);
            panel.Children.Add(grid);
            panel.Children.Add(m_ChannelAlarm);
            panel.Children.Add(m_AudioAlarm);
            panel.Children.Add(m_AlarmLog);
            Content = panel;
            IsEnabled = false;
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project)
        {
            m_Group = analysis.Groups.OfType<FFTAlarmGroup>().FirstOrDefault() ?? analysis.CreateGroup(GROUP_TYPE.GRP_DEFAULT_TYPE) as FFTAlarmGroup;
            if (m_Group == null)
            {
                return;
            }
            m_Group.m_Project = project;
            m_ChannelAlarm.IsChecked = m_Group.GetIsUseChannelAlarm();
            m_AudioAlarm.IsChecked = m_Group.GetIsUseAudioAlarm();
            m_AlarmLog.IsChecked = m_Group.GetIsOutPutAlarmLog();

            List<Signal> signals = new List<Signal>();
            if (lookupSignal != null)
            {
                lookupSignal.FindSignal(new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_FFT }, ref signals);
            }
            m_FFTSignals.ItemsSource = signals.Select(s => new SignalItem { Signal = s }).ToList();
            m_Channels.Clear();
            foreach (FFTAlarmAlgorithm alg in m_Group.Algorithms)
            {
                m_Channels.Add(new ShowChannel(alg));
            }
            IsEnabled = true;
        }

        private void AddSelectedSignal()
        {
            SignalItem item = m_FFTSignals.SelectedItem as SignalItem;
            if (item == null)
            {
                return;
            }
            FFTAlarmAlgorithm alg = m_Group.CreateFFTAlarmAlgorithm();
            alg.LinkSignal(item.Signal);
            m_Channels.Add(new ShowChannel(alg));
        }
    }
}
