using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 测量界面上的报警信息窗口：每次报警一行(通道、时间、频段、报警值、单位，与报警日志同列)。
    /// WPF 窗口在首次显示时才建，窗口和所有者以 object 保存，未显示时不加载 WPF 类型
    /// </summary>
    public class AlarmInfoWindow
    {
        public class AlarmItem
        {
            public string ChannelId { get; set; }
            public string AlarmTime { get; set; }
            public string AlarmFreq { get; set; }
            public string AlarmAmp { get; set; }
            public string EnginerUnit { get; set; }
        }

        private readonly ObservableCollection<AlarmItem> m_Items = new ObservableCollection<AlarmItem>();
        private object m_Window;
        private object m_Owner;

        public Window Owner
        {
            get { return (Window)m_Owner; }
            set { m_Owner = value; }
        }

        private Window CreateWindow()
        {
            GridView view = new GridView();
            AddColumn(view, 40681, "ChannelId");
            AddColumn(view, 40682, "AlarmTime");
            AddColumn(view, 40683, "AlarmFreq");
            AddColumn(view, 40684, "AlarmAmp");
            AddColumn(view, 40685, "EnginerUnit");
            Window window = new Window { Width = 560, Height = 320, ShowInTaskbar = false, Owner = Owner };
            window.Content = new ListView { View = view, ItemsSource = m_Items };
            // 用户关掉窗口后，下次报警重建
            window.Closed += (s, e) => m_Window = null;
            return window;
        }

        private static void AddColumn(GridView view, int textId, string path)
        {
            view.Columns.Add(new GridViewColumn { Header = MultiLanguage.GetText(textId), DisplayMemberBinding = new System.Windows.Data.Binding(path) });
        }

        public void ClearInfos()
        {
            m_Items.Clear();
        }

        public void AddAlarmInfo(string channelId, string alarmTime, string alarmFreq, string alarmAmp, string enginerUnit)
        {
            m_Items.Add(new AlarmItem { ChannelId = channelId, AlarmTime = alarmTime, AlarmFreq = alarmFreq, AlarmAmp = alarmAmp, EnginerUnit = enginerUnit });
        }

        public void ShowWindow()
        {
            if (m_Window == null)
            {
                m_Window = CreateWindow();
            }
            Window window = (Window)m_Window;
            if (!window.IsVisible)
            {
                window.Show();
            }
        }

        public void Close()
        {
            if (m_Window != null)
            {
                ((Window)m_Window).Close();
            }
        }
    }
}
