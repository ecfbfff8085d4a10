/*
 * Lets the user pick signals from the active run and export them to a file. The constructor fills
 * a check-box list whose first entry is a select-all item and whose other entries each wrap one
 * signal, and the click handler keeps the two in step. SelectedSignal reads or sets the checked
 * entries, and the export button asks for a path before SaveData passes the selection and the
 * WaterGasModel to ExcelExport.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;


namespace ViewControl
{
    public partial class ExportWindow : DHWindow
    {
        private List<Signal> checkSiganls = new List<Signal>();
        WaterGasModel m_WaterGasModel;
        IProject m_Project;
        IMainController m_MainController;
        public ExportWindow(WaterGasModel model, IMainController _MainController, IProject project)
        {
            InitializeComponent();
            m_MainController = _MainController;
            m_WaterGasModel = model;
            m_Project = project;
            BindChannelListBox();
  
        }

        private void BindChannelListBox()
        {
            // Returns early when the controller reports no channels, leaving the list box without
            // items.
            List<HardChannel> channels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.INVALID);
            if (channels == null || channels.Count == 0) return;

            var activeRun = m_Project.GetActiveIRun();
            var signals = new List<Signal>();
            var checkItems = new List<ChannelCheckedItem>();
            // With no active run, signals stays empty and the list holds only the select-all
            // entry.
            if (activeRun != null)
            {
                var typeList = new List<int>() { 1 };
                 activeRun.FindSignal(typeList, ref signals, true, false);
            }

            // The select-all entry must stay at index 0: every loop below starts at 1 and treats
            // Items[0] as this entry, and its Id of -1 is how the click handler tells it apart.
            ChannelCheckedItem item = new ChannelCheckedItem();
            item.Id = -1;
            item.ChannelName = MultiLanguage.GetText(35372);
            item.IsSelect = true;
            checkItems.Add(item);
         
            for (int i = 0; i < signals.Count; i++)
            {
                var s = signals[i];
                // Null signals are skipped, so Id keeps the signal's index in the found list and
                // may leave gaps; only its sign is read elsewhere.
                if (s == null) continue;
                ChannelCheckedItem citem = new ChannelCheckedItem();
                citem.Id = i;
                citem.ChannelName = s.GetName();
                citem.Signal = s;
                citem.IsSelect = true;
                checkItems.Add(citem);
            }
            listBoxChannels.ItemsSource = checkItems;
        }

        private void OnChannelItemClicked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null) return;
            ChannelCheckedItem item = cb.DataContext as ChannelCheckedItem;
            if (item == null) return;
            //选中全部
            if (item.Id < 0)
            {
                // Clicking the select-all box copies its current IsSelect to every signal entry,
                // so one click checks or unchecks them all.
                ChannelCheckedItem selAllItem = listBoxChannels.Items[0] as ChannelCheckedItem;
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem c = listBoxChannels.Items[i] as ChannelCheckedItem;
                    c.IsSelect = selAllItem.IsSelect;
                }

                return;
            }
            else
            {
                // Clicking a signal box rechecks select-all only when every signal entry is
                // checked: with 3 signals all checked, selectCount 3 equals Items.Count 4 minus 1,
                // giving true.
                ChannelCheckedItem selAllItem = listBoxChannels.Items[0] as ChannelCheckedItem;
                int selectCount = 0;
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem c = listBoxChannels.Items[i] as ChannelCheckedItem;
                    if (c.IsSelect) selectCount++;
                }
               
                selAllItem.IsSelect = selectCount == listBoxChannels.Items.Count - 1;
            }
        }

        /// <summary>
        /// The getter returns the Signal of each checked entry in list order, skipping the
        /// select-all entry; with nothing checked it returns an empty list.
        /// </summary>
        public List<Signal> SelectedSignal
        {
            get
            {
                List<Signal> signals = new List<Signal>();
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem c = listBoxChannels.Items[i] as ChannelCheckedItem;
                    if (null == c) continue;
                    if(c.IsSelect)
                        signals.Add(c.Signal);
                }
                return signals;
            }
            // Entries are matched on both machine ID and machine channel ID; entries not in value
            // are unchecked.
            set
            {
                if (listBoxChannels.Items.Count == 0) return;
                int nSelectCount = 0;
                for (int j=1; j<listBoxChannels.Items.Count; ++j)
                {
                    ChannelCheckedItem c = listBoxChannels.Items[j] as ChannelCheckedItem;
                    if (null != c) c.IsSelect = false;
                }
                // Only entries still unchecked are matched, so a signal listed twice in value is
                // counted once and nSelectCount equals the number of entries checked here.
                for(int i=0; i<value.Count; ++i)
                {
                    for (int j=1; j<listBoxChannels.Items.Count; ++j)
                    {
                        ChannelCheckedItem c = listBoxChannels.Items[j] as ChannelCheckedItem;
                        if (null == c) continue;
                        if (!c.IsSelect && value[i].GetMachineID() == c.Signal.GetMachineID() && value[i].GetMacChnID() == c.Signal.GetMacChnID())
                        {
                            c.IsSelect = true;
                            nSelectCount++;
                        }
                    }
                }

                // Select-all ends checked only when every signal entry matched; 2 matches out of 3
                // signal entries leaves it unchecked.
                ChannelCheckedItem allChannelItem = listBoxChannels.Items[0] as ChannelCheckedItem;
                if (null != allChannelItem)
                    allChannelItem.IsSelect = nSelectCount == listBoxChannels.Items.Count - 1;
            }
        }

        /// <summary>
        /// Cancelling the dialog does nothing; on OK a tip is shown and SaveData is called directly
        /// on this thread.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fileDia = new System.Windows.Forms.SaveFileDialog();
            fileDia.Filter = MultiLanguage.GetText(4059);
            fileDia.Title = MultiLanguage.GetText(50601);
            fileDia.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            ///如果保存文件对话 Ok
            if (fileDia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_MainController.ShowTip(MultiLanguage.GetText(50551), false);
                SaveData(fileDia.FileName);
            }
        }

        private void SaveData(string fileName)
        {
            // Builds the export from a fresh ExportParam, the current SelectedSignal, the chosen
            // path, the controller and the model; an Output result of 0 is reported as success and
            // any other value as an error.
            ExcelExport export = new ExcelExport();
            ExportParam param = new ExportParam();
            export.SetParam(param, SelectedSignal, fileName, m_MainController, m_WaterGasModel);
            int result = export.Output();
            // The tip is hidden before either message box appears, whatever Output returned.
            m_MainController.HideTip();
            if (result == 0)
                DHMsgBox.Show(50552, DHMsgBoxIcon.Information, null, false, 9);
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
            }
          
        }
    }

   /// <summary>
   /// Row item for the channel list. Only IsSelect raises PropertyChanged, so changes to
   /// ChannelName, Id or Signal after binding are not pushed to the view.
   /// </summary>
   internal class ChannelCheckedItem : INotifyPropertyChanged
    {
        public bool IsSelect 
        { 
            get
            {
                return m_isSelected;
            }
            set
            {
                // Notifies on every set, even with an unchanged value, so changes made in code by
                // the select-all logic reach any binding.
                m_isSelected = value;
                OnPropertyChanged("IsSelect");
            }
        }
        public string ChannelName { get; set; }
        public int Id { get; set; }
        public Signal Signal { get; set; }
        private bool m_isSelected;
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps a subscriber removed between the null test and
            // the call from causing a null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
