/*
 * Edits the list of IO output signals of an IO work-set in a dialog, working directly on the
 * work-set's m_ListWPFIOParam collection, which is also the grid's source. Each row picks a signal
 * from a combo box whose items are rebuilt on every drop-down from the output signals of all
 * online IO hardware channels, leaving out signals that other rows already hold. Choosing an item
 * copies its signal, channel and name into the row, and the setup link opens a parameter dialog
 * for rows that have a signal. OK and Cancel both only drop rows without a signal and close, so
 * every edit made before either is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenbeVel;
using Common;
using Algorithm;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for AddChannelWindow.xaml
    /// </summary>
    public partial class AddChannelWindow : DHWindow
    {
        protected IMainController m_MainController;
        private AnalysisTime m_AnalysisTime;
        private WPFIOWorkSetParam m_WPFIOWorkSetParam;
        /// <summary>
        /// Held by reference with the work-set, so adds, deletes and selections change it
        /// immediately.
        /// </summary>
        private ObservableCollection<WPFIOSignalParam> m_ObsWPFIOParam;
        public AddChannelWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 传入主控制器,和解析时间,以获取当前数据连接的硬件名称
        /// </summary>
        /// <param name="maincontroller"></param>
        /// <param name="analysisTime"></param>
        public void SetParam(IMainController maincontroller, AnalysisTime analysisTime, WPFIOWorkSetParam wpfIOWorkSetParam)
        {
            m_MainController = maincontroller;
            m_AnalysisTime = analysisTime;
            m_WPFIOWorkSetParam = wpfIOWorkSetParam;
            m_ObsWPFIOParam = wpfIOWorkSetParam.m_ListWPFIOParam;
            InitUI();
        }
        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            dataGrid.ItemsSource = m_ObsWPFIOParam;
            this.DataContext = m_WPFIOWorkSetParam;
        }
        /// <summary>
        /// 跳转到对应参数设置界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
            {
                return;
            }
            WPFIOSignalParam wParam = tb.DataContext as WPFIOSignalParam;
            if (wParam == null || wParam.SelectSignal == null)
            {
                return;
            }
            AddIOParamWindow window = new AddIOParamWindow();
            window.SetParam(m_MainController, wParam);
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }
        /// <summary>
        /// 在选中物理通道后,为工作流中的通道赋值,对应HardChannel中的所有参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comSelectedSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the chosen item's fields into the row object, because the combo's items are
            // separate wrappers built by GetAllIOSignal, except for the row itself when it is
            // offered as its own current choice.
            ComboBox com = sender as ComboBox;
            if (com == null || com.DataContext == null)
            {
                return;
            }
            WPFIOSignalParam wpfIoSignalParam = com.DataContext as WPFIOSignalParam;
            WPFIOSignalParam selectedItem = com.SelectedItem as WPFIOSignalParam;
            if (selectedItem == null)
            {
                return;
            }
            wpfIoSignalParam.SelectSignal = selectedItem.SelectSignal;
            wpfIoSignalParam.m_HardChannel = selectedItem.m_HardChannel;
            wpfIoSignalParam.ShowName = selectedItem.ShowName;
        }
        /// <summary>
        /// 下拉时判断显示的数据,已被其他项选中的信号不显示,当前项已选中的信号保留
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comSelectedSignal_DropDownOpened(object sender, EventArgs e)
        {
            // The row itself goes first when it already holds a signal, so its current choice
            // stays selectable. Example: rows holding S1 and S2 with online outputs S1, S2, S3
            // give the first row a list of its own row plus S3. Signals are matched with
            // List.Contains, that is by Equals.
            ComboBox com = sender as ComboBox;
            if (com == null || com.DataContext == null)
            {
                return;
            }
            WPFIOSignalParam wpfIoSignalParam = com.DataContext as WPFIOSignalParam;
            Signal signal = wpfIoSignalParam.SelectSignal;
            List<WPFIOSignalParam> list = new List<WPFIOSignalParam>();
            //当前也要显示出来,即已经选中的
            if (signal != null)
            { 
                list.Add(wpfIoSignalParam);
            }
            List<Signal> listSignal = new List<Signal>();
            // Rows without a signal add null here, which excludes no real signal.
            foreach (WPFIOSignalParam obj in m_ObsWPFIOParam)
            {
                listSignal.Add(obj.SelectSignal);
            }
            foreach (WPFIOSignalParam WpfSignal in GetAllIOSignal())
            {
                //增加不等于空,因为之前有通道等于null的情况
                if ((WpfSignal != null) && (!listSignal.Contains(WpfSignal.SelectSignal)))
                {
                    list.Add(WpfSignal);
                }
            }
            com.ItemsSource = list;
        }
        /// <summary>
        /// 获取当前所有的输出信号
        /// </summary>
        /// <returns>WPFIOSignalParam集合</returns>
        private List<WPFIOSignalParam> GetAllIOSignal()
        {
            // Builds fresh wrappers on each call: for every online IO hardware channel, each of
            // its signals that reports itself as an output becomes one entry carrying the signal,
            // its channel and its display name.
            List<WPFIOSignalParam> listWpfIOSingal = new List<WPFIOSignalParam>();
            List<Channel.HardChannel> listHardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.IO_CHANNEL_STYLE);
            foreach (Channel.HardChannel hardChannel in listHardChannels)
            {
                List<Signal> listSignal = m_AnalysisTime.GetSignalsBaseHardChannel(hardChannel);
                foreach (Signal signal in listSignal)
                {
                    IOBaseSignal ioSignal = signal as IOBaseSignal;
                    //主要用于筛选通道支持的数据类型,如只需要输出类型
                    if (!(ioSignal.IsOutSignal()))
                    {
                        continue;
                    }
                    WPFIOSignalParam wpfIoSignalParam = new WPFIOSignalParam();
                    wpfIoSignalParam.SelectSignal = signal;
                    wpfIoSignalParam.m_HardChannel = hardChannel;
                    //给显示标签GetBaseSignal赋值
                    wpfIoSignalParam.ShowName = ioSignal.GetShowName();
                    listWpfIOSingal.Add(wpfIoSignalParam);
                }
            }
            return listWpfIOSingal;
        }
        private void btnAddChannel_Click(object sender, RoutedEventArgs e)
        {
            // Only the last row is checked, which suffices while rows are appended only here; an
            // empty list passes.
            if (m_ObsWPFIOParam.Count > 0 && m_ObsWPFIOParam[m_ObsWPFIOParam.Count - 1].SelectSignal == null)
            {
                MessageBox.Show("当前存在未选中信号的项，再进行添加");
                return;
            }
            WPFIOSignalParam newItem = new WPFIOSignalParam();
            m_ObsWPFIOParam.Add(newItem);
        }
        private void btnDelChannel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }
            WPFIOSignalParam item = dataGrid.SelectedItem as WPFIOSignalParam;
            // Removal takes effect on the work-set at once, with no confirmation.
            m_ObsWPFIOParam.Remove(item);            
        }
        /// <summary>
        /// 点击ok,清理掉没选中信号的项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            RemoveNull();
            this.Close();
        }
        /// <summary>
        /// 取消,清理掉没选中信号的项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            RemoveNull();
            this.Close();
        }
        /// <summary>
        /// 清理掉没选中信号的项
        /// </summary>
        private void RemoveNull()
        {
            // Walking backwards keeps the indices of rows not yet visited stable while rows are
            // removed. Example: rows [S1, null, null] lose index 2, then index 1, leaving [S1].
            for (int i = m_ObsWPFIOParam.Count - 1; i >= 0; i--)
            {
                if (m_ObsWPFIOParam[i].SelectSignal == null)
                {
                    m_ObsWPFIOParam.Remove(m_ObsWPFIOParam[i]);
                }
            }
        }

        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the grid from the work-set's collection when the grid is unloaded.
            dataGrid.ItemsSource = null;
        }
    }
}
