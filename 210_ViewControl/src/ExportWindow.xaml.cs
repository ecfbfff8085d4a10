/*
 * Lets the user tick signals in a check list and export them to a file. The constructor fills
 * listBoxChannels with a select-all row at index 0, followed by one row per signal found in the
 * project's active run. The click handler and the SelectedSignal setter keep that first row in
 * step with the others. On export, a save dialog picks the file and a tip is shown. ExcelExport
 * then writes the currently ticked signals together with the model and controller, and a message
 * box reports the result after the tip is hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Channel;
using Common;
using FenbeVel;

using ObdeVio;
using System.ComponentModel;
namespace ViewControl
{
    /// <summary>
    /// ExportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExportWindow : DHWindow
    {
        /// <summary>
        /// The model, controller and project come from the constructor. The model and controller go
        /// on to ExcelExport, and the project is used only to find signals.
        /// </summary>
        private WaterPressModel m_WaterPressModel;
        private IProject m_Project;
        private IMainController m_MainController;
        List<Signal> checkSiganls = new List<Signal>();
        
        public ExportWindow(WaterPressModel model, IMainController _MainController, Algorithm.IProject project)
        {
            InitializeComponent();
            m_MainController = _MainController;
            m_WaterPressModel = model;
            m_Project = project;
            // The three fields above must be assigned before this call, because binding reads both
            // the controller and the project.
            BindChannelListBox();
        }

        /// <summary>
        /// 绑定通道列表
        /// </summary>
        private void BindChannelListBox()
        {
            // With no CHS channels the list is never bound, so Items is empty; the SelectedSignal
            // setter then does nothing.
            List<HardChannel> hasChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CHANNEL_CHS);
            if (hasChannels == null || hasChannels.Count == 0)
            {
                return;
            }
            // If there is no active run, signalList stays empty and the list holds only the
            // select-all row.
            ILookupSignal ilook = m_Project.GetActiveIRun();

            List<Signal> signalList = new List<Signal>();
            if (ilook != null)
            {
                List<int> calcIDs = new List<int>();
                calcIDs.Add(1);

                // FindSignal adds its matches to signalList through the ref parameter; the list
                // passed in holds the single ID 1.
                ilook.FindSignal(calcIDs, ref signalList, true);
            }
            List<ChannelCheckedItem> items = new List<ChannelCheckedItem>();
            {
                //第一项为全选
                ChannelCheckedItem itemAll = new ChannelCheckedItem();
                // The negative Id is the only thing that marks this as the select-all row, and
                // OnChannelItemClicked tests for it. Because the row is added first, it is always
                // at index 0 of the list.
                itemAll.Id = -1;
                itemAll.ChannelName = MultiLanguage.GetText(35372);
                itemAll.IsSelect = true;
                items.Add(itemAll);
                for (int i = 0; i < signalList.Count; i++)
                {
                    Signal signal = signalList[i];
                    if (signal == null)
                    {
                        continue;
                    }
                    ChannelCheckedItem item = new ChannelCheckedItem();
                    // Id is the index in signalList, not the row index, so skipped null entries
                    // leave gaps. For example, signals a, null, b give rows with Ids 0 and 2 at
                    // rows 1 and 2. Only its sign is tested in this window.
                    item.Id = i;
                    item.ChannelName = signal.GetName();
                    item.Signal = signal;
                    // Every signal row starts ticked, which matches the select-all row starting
                    // ticked.
                    item.IsSelect = true;
                    items.Add(item);
                }
                // The other methods index Items[0] as the select-all row and Items[1..] as
                // signals, relying on the order of this list.
                listBoxChannels.ItemsSource = items;
            }

        }

        /// <summary>
        /// 通道被选中
        /// </summary>
        private void OnChannelItemClicked(object sender, RoutedEventArgs e)
        {
            //选中CheckBox之
            CheckBox chk_box = sender as CheckBox;
            // Only CheckBoxes whose DataContext is a ChannelCheckedItem are handled; any other
            // sender is ignored.
            if (chk_box == null)
            {
                return;
            }
            ChannelCheckedItem item = chk_box.DataContext as ChannelCheckedItem;
            if (item == null)
            {
                return;
            }
            if (item.Id < 0)//-1表示当前项是全选
            {
                // This is the same row as item, because only row 0 has a negative Id. Its current
                // IsSelect is copied to every signal row.
                ChannelCheckedItem allItem = (listBoxChannels.Items[0] as ChannelCheckedItem);
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem temp = (listBoxChannels.Items[i] as ChannelCheckedItem);
                    temp.IsSelect = allItem.IsSelect;
                }
                return;
            }
            //如果选择通道，则全选框会被选中/取消全选
            ChannelCheckedItem boxAll = (listBoxChannels.Items[0] as ChannelCheckedItem);
            int count = 0;
            for (int i = 1; i < listBoxChannels.Items.Count; i++)
            {
                ChannelCheckedItem temp = (listBoxChannels.Items[i] as ChannelCheckedItem);
                if (temp.IsSelect)
                {
                    count++;
                }
            }
            // With 3 signal rows, Items.Count is 4. Three ticked rows give 3 == 3, so select-all
            // becomes ticked; two ticked rows clear it.
            boxAll.IsSelect = count == listBoxChannels.Items.Count - 1;
        }

        public List<Signal> SelectedSignal
        {
            get
            {
                List<Signal> list = new List<Signal>();
                // Signals come back in list order. The result is empty when nothing is ticked or
                // the list was never bound. Row signals are never null because null signals were
                // skipped when binding.
                for (int i = 1; i < listBoxChannels.Items.Count; i++)//剔除全选项
                {
                    ChannelCheckedItem item = (listBoxChannels.Items[i] as ChannelCheckedItem);
                    if (item != null && item.IsSelect)
                    {
                        list.Add(item.Signal);
                    }
                }
                return list;
            }
            set
            {
                //根据本机通道从当前对象中选择
                int selectCount = 0;
                if (listBoxChannels.Items.Count == 0)
                {
                    return;
                }
                // Rows match on machine ID plus machine channel ID, not on object identity, so
                // signals from another lookup still match. Rows not in value are cleared.
                for (int j = 1; j < listBoxChannels.Items.Count; j++)//剔除全选项
                {
                    ChannelCheckedItem row = (listBoxChannels.Items[j] as ChannelCheckedItem);
                    if (row != null)
                    {
                        row.IsSelect = false;
                    }
                }
                // Each value entry is compared with every signal row, so the cost is value.Count
                // times the row count.
                for (int i = 0; i < value.Count; i++)
                {
                    for (int j = 1; j < listBoxChannels.Items.Count; j++)//剔除全选项
                    {
                        ChannelCheckedItem item = (listBoxChannels.Items[j] as ChannelCheckedItem);
                        if (item != null && item.Signal.GetMachineID() == value[i].GetMachineID() && item.Signal.GetMacChnID() == value[i].GetMacChnID())
                        {
                            if (!item.IsSelect)
                            {
                                item.IsSelect = true;
                                selectCount++;
                            }
                        }

                    }
                }
                // For example, with 3 signal rows and a value matching all three, selectCount is
                // 3, which equals 4 - 1, so select-all is ticked. Matching only two leaves it
                // cleared.
                ChannelCheckedItem boxAll = (listBoxChannels.Items[0] as ChannelCheckedItem);
                if (boxAll != null)
                {
                    // selectCount goes up once per newly checked row, so duplicates in value are
                    // counted only once.
                    boxAll.IsSelect = selectCount == listBoxChannels.Items.Count - 1;
                }
            }
        }

        //导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // This is a Windows Forms dialog used from the WPF window. Its filter and title are
            // localized texts, and it starts in the user's desktop folder.
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = MultiLanguage.GetText(4059);
            dlg.Title = MultiLanguage.GetText(50601);
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Cancelling the dialog does nothing: no tip is shown and nothing is exported.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The tip stays visible until SaveData calls HideTip after Output returns.
                m_MainController.ShowTip(MultiLanguage.GetText(50551), false);
                SaveData(dlg.FileName);
            }
        }

        /// <summary>
        /// 保存指定文件
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveData(string fileName)
        {
            ExcelExport export = new ExcelExport();
            ExportParam param = new ExportParam();
            // SelectedSignal is read at this moment, so the export uses the ticks as they stand
            // when the dialog closes. The new ExportParam is passed exactly as constructed.
            export.SetParam(param, SelectedSignal, fileName, m_MainController, m_WaterPressModel);
            int value = export.Output();

            m_MainController.HideTip();
            // An Output result of 0 shows the warning-icon message; any other value shows the
            // error-icon message.
            if (value == 0)
            {
                DHMsgBox.Show(50552, DHMsgBoxIcon.Warning, null, false, 9);
            }
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
            }
        }
    }

    /// <summary>
    /// 通道选择项
    /// </summary>
    class ChannelCheckedItem : INotifyPropertyChanged
    {
        /// <summary>
        /// The IsSelect setter raises PropertyChanged on every assignment, even when the value does
        /// not change. This lets listeners such as a WPF binding see the ticks that the methods
        /// above set in code.
        /// </summary>
        private bool m_isSelected;
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelect { get { return this.m_isSelected; } set { m_isSelected = value; OnPropertyChanged("IsSelect"); } }
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName { get; set; }
        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 计算通道
        /// </summary>
        public Signal Signal { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null test skips raising the event when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
