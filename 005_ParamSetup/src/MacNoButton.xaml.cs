/*
 * Shows a machine-number button with a drop-down popup of checkboxes that picks which target
 * machines a set of WPFChannel items applies to, grouped by machine ID. Assigning LstWPFChannel
 * rebuilds the popup through Init into spMacNo: an "all" checkbox, one checkbox per distinct
 * machine label, and a confirm/cancel row. Clicking the right edge of the button saves the
 * checkbox states into lstBoolValue and opens the popup. Confirming refreshes that saved list,
 * while popMacNo_Closed writes it back, so unconfirmed edits are undone. GetSelectMac maps checked
 * boxes back to channels, and the static width and group settings are shared by every instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ParamSetup
{

    /// <summary>
    /// MacNoButton.xaml 的交互逻辑
    /// </summary>
    public partial class MacNoButton : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Width shared by all instances; GroupCount sets it and Button_Click compares the click
        /// position against it.
        /// </summary>
        static double _CtlWidth = 80;
        public static double CtlHeight = 22;
        /// <summary>
        /// Width of the drop-arrow zone at the right edge of the button, used by Button_Click to
        /// decide whether a click opens the popup.
        /// </summary>
        const double dropWidht = 10.0;
        static int groupCount = 1;

        /// <summary>
        /// 若网络连接，则控件显示不同数据，故改变控件宽度
        /// </summary>
        static bool _IsNetInterface = false;
        public static double CtlWidth
        {
            get { return MacNoButton._CtlWidth; }
            set { MacNoButton._CtlWidth = value; }
        }
        /// <summary>
        /// 若只有一个目标机，则不用显示下拉框
        /// </summary>
        public static int GroupCount
        {
            get { return MacNoButton.groupCount; }
            set
            {
                MacNoButton.groupCount = value;
                // The width depends on IsNetInterface, so that flag must be set before GroupCount:
                // one group gives 150 when IsNetInterface is true and 70 otherwise, and any other
                // count gives 80.
                if (MacNoButton.groupCount == 1)
                {
                    if (IsNetInterface == true)//网络
                    {
                        CtlWidth = 150;
                    }
                    else//232方式
                    {
                        CtlWidth = 70;
                    }
                }
                else
                    CtlWidth = 80;
            }
        }
        public static bool IsNetInterface
        {
            get { return MacNoButton._IsNetInterface; }
            set { MacNoButton._IsNetInterface = value; }
        }
        private string _HeadText = string.Empty;
        public string HeadText
        {
            get { return _HeadText; }
            set { _HeadText = value; OnPropertyChanged("HeadText"); }
        }
        private Visibility _IsDropVisible;
        public Visibility IsDropVisible
        {
            get { return _IsDropVisible; }
            set { _IsDropVisible = value; OnPropertyChanged("IsDropVisible"); }
        }
        /// <summary>
        /// Index passed to SubmitClick and ButtonClick handlers; it defaults to 1.
        /// </summary>
        private int _TagIndex = 1;
        public int MacBtnTabIndex
        {
            get { return _TagIndex; }
            set { _TagIndex = value; }
        }
        private ObservableCollection<WPFChannel> _lstWPFChannel;
        public ObservableCollection<WPFChannel> LstWPFChannel
        {
            get { return _lstWPFChannel; }
            set
            {
                // Stores a copy of the given items and rebuilds the popup; a null value makes the
                // ObservableCollection constructor throw before Init runs.
                _lstWPFChannel = new ObservableCollection<WPFChannel>(value);
                Init();
            }
        }
        public MacNoButton()
        {
            InitializeComponent();
            DataContext = this;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // With a single group the popup is emptied and checkBoxCount reset to zero, so the
            // handlers that need at least three children in spMacNo return early.
            if (GroupCount == 1)
            {
                //将折叠视图隐藏，不让下拉
                IsDropVisible = Visibility.Collapsed;
                spMacNo.Children.Clear();
                this.checkBoxCount = 0;
                return;
            }
            IsDropVisible = Visibility.Visible;
            if (LstWPFChannel != null && LstWPFChannel.Count > 0)
            {
                // Machine IPs appear in the labels only when every channel has one; a single
                // channel without an IP drops the IP from all labels.
                bool check = true;
                foreach (WPFChannel wpf in this.LstWPFChannel)
                {
                    if (string.IsNullOrEmpty(wpf.m_HardChannel.m_strMachineIP))
                    {
                        check = false; break;
                    }
                }
                List<string> contents = new List<string>();
                bool findSame = false;

                spMacNo.Children.Clear();
                this.checkBoxCount = 0;
                // The "all" checkbox is always the first child; its Content is the ALL string,
                // which is how the other handlers tell it apart from the machine checkboxes.
                ckAll = new CheckBox();
                ckAll.Width = 150;
                ckAll.Height = 20;
                ckAll.Margin = new Thickness(25, 2, 2, 2);
                ckAll.Content = ALL;
                ckAll.Style = null;
                ckAll.Click += new RoutedEventHandler(ckAll_Click);
                ckAll.Tag = ALL;

                spMacNo.Children.Add(ckAll);
                this.checkBoxCount++;
                string conTxt = ObdeVio.MultiLanguage.GetText(1109);
                string curContent = string.Empty;
                foreach (WPFChannel wpf in this.LstWPFChannel)
                {
                    curContent = string.Empty;
                    if (check)
                    {
                        // The label fills localized format 1109 with the one-based machine number,
                        // so m_nMachineID 0 gives "1", followed by the IP in parentheses.
                        curContent = string.Format(conTxt, Convert.ToString(wpf.m_HardChannel.m_nMachineID + 1)) + "(" + wpf.m_HardChannel.m_strMachineIP + ")";
                    }
                    else
                    {
                        curContent = string.Format(conTxt, Convert.ToString(wpf.m_HardChannel.m_nMachineID + 1));
                    }
                    // A channel whose label matches one already added gets no checkbox of its own,
                    // so several channels on the same machine share one checkbox.
                    foreach (string item in contents)
                    {
                        if (string.Compare(item, curContent) == 0)
                        {
                            findSame = true;
                            break;
                        }
                    }
                    if (!findSame)
                    {
                        contents.Add(curContent);
                        CheckBox ck = new CheckBox();
                        ck.Width = 150;
                        ck.Height = 20;
                        ck.Content = curContent;
                        ck.Margin = new Thickness(25, 2, 2, 2);
                        ck.Style = null;
                        // Tag holds the machine ID, which GetSelectMac uses to collect every
                        // channel of that machine.
                        ck.Tag = wpf.m_HardChannel.m_nMachineID;
                        ck.Click += new RoutedEventHandler(ck_Click);
                        spMacNo.Children.Add(ck);
                        this.checkBoxCount++;
                    }
                    findSame = false;
                }
                // The confirm/cancel row is the last child and the only child that is not a
                // CheckBox, so spMacNo holds checkBoxCount + 1 children.
                StackPanel sp = new StackPanel();
                sp.Width = 130;
                sp.Height = 30;
                sp.Orientation = Orientation.Horizontal;
                sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                Button btn = new Button();
                btn.Style = null;
                btn.Content = ObdeVio.MultiLanguage.GetText(92);
                btn.Click += new RoutedEventHandler(btnSubmit_Click);
                btn.Margin = new Thickness(22, 0, 0, 0);
                btn.Width = 40;
                btn.Height = 25;

                Button btn1 = new Button();
                btn1.Style = null;
                btn1.Content = ObdeVio.MultiLanguage.GetText(93);
                btn1.Click += new RoutedEventHandler(btnCancel_Click);
                btn1.Margin = new Thickness(22, 0, 0, 0);
                btn1.Width = 40;
                btn1.Height = 25;

                sp.Children.Add(btn);
                sp.Children.Add(btn1);
                spMacNo.Children.Add(sp);
                // Everything starts checked: ckAll is checked and ckAll_Click copies that state to
                // each machine checkbox.
                ckAll.IsChecked = true;
                ckAll_Click(ckAll, null);
            }
        }
        CheckBox ckAll;
        /// <summary>
        /// Number of checkboxes including ckAll; SetStatus accepts only lists of exactly this
        /// length.
        /// </summary>
        int checkBoxCount = 0;
        /// <summary>
        /// 全部
        /// </summary>
        string ALL = "(" + ObdeVio.MultiLanguage.GetText(7186) + ")";

        /// <summary>
        /// 激活checkbox状态
        /// </summary>
        /// <param name="lstBool"></param>
        public void SetStatus(List<bool> lstBool)
        {
            // lstBool is indexed in spMacNo order with index 0 for ckAll, the same layout
            // btnSubmit_Click and Button_Click build, so a list received through UpdateCacheInfo
            // can be applied here.
            if (lstBool == null || lstBool.Count == 0 || lstBool.Count != checkBoxCount)
                return;
            // Fewer than three children means no machine checkbox exists, since ckAll, one machine
            // box and the button row already make three.
            if (spMacNo.Children.Count < 3)
                return;
            int i = 0;
            foreach (var item in spMacNo.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox ck = (CheckBox)item;
                    ck.IsChecked = lstBool[i];
                    i++;
                }
            }
        }
        /// <summary>
        /// 获取选中的机器
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<WPFChannel> GetSelectMac()
        {
            // Before the popup is built, the whole channel list is returned, which is null if
            // LstWPFChannel was never set.
            if (spMacNo.Children.Count < 3)
                return this.LstWPFChannel;
            ObservableCollection<WPFChannel> obs = new ObservableCollection<WPFChannel>();
            List<int> ls = new List<int>();
            foreach (var item in spMacNo.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox ck = (CheckBox)item;
                    if (ck.Content.ToString() != ALL)
                    {
                        if (ck.IsChecked.Value)
                        {
                            if (ck.Tag is int)
                                ls.Add((int)ck.Tag);
                        }
                    }
                }
            }
            // The result is ordered by checked machine in checkbox order and is empty when nothing
            // is checked; checking the box tagged with machine ID 2 returns every channel whose
            // m_nMachineID is 2.
            if (ls.Count > 0 && this.LstWPFChannel != null && this.LstWPFChannel.Count > 0)
            {
                foreach (int item in ls)
                {
                    foreach (WPFChannel item2 in this.LstWPFChannel)
                    {
                        if (item2.m_HardChannel.m_nMachineID == item)
                            obs.Add(item2);
                    }
                }
            }
            return obs;
        }
        /// <summary>
        /// 全选与全不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            // Copies ck.IsChecked to every machine checkbox; WPF has already toggled that value
            // when Click fires, and Init calls this method directly after setting it.
            if (spMacNo.Children.Count < 3)
                return;
            if (sender == null) return;
            if (!(sender is CheckBox))
                return;
            CheckBox ck = sender as CheckBox;
            foreach (var item in spMacNo.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox ck0 = (CheckBox)item;
                    if (ck0.Content.ToString() != ALL)
                    {
                        ck0.IsChecked = ck.IsChecked;
                    }
                }
            }
        }
        /// <summary>
        /// 单个子项checkbox，改变时判断全选checkbox状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ck_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox))
                return;
            CheckBox ck = sender as CheckBox;
            // ckAll becomes checked only when this box is checked and no machine box is still
            // unchecked; unchecking any box always clears ckAll.
            if (ck.IsChecked == true)
            {
                if (spMacNo.Children.Count < 3)
                    return;
                bool check = true; //必须子项全部选中，全选才全选
                foreach (var item in spMacNo.Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox ck0 = (CheckBox)item;
                        if (ck0.Content.ToString() != ALL)
                        {
                            if (ck0.IsChecked == false)
                                check = false;
                        }
                    }
                }
                if (ckAll != null)
                    ckAll.IsChecked = check;
            }
            else
            {
                if (ckAll != null)
                    ckAll.IsChecked = false;
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved here, so lstBoolValue keeps the states taken when the popup opened.
            this.popMacNo.IsOpen = false;
        }
        public event Action<int> SubmitClick;

        /// <summary>
        /// 确定的时候会把当前目标机缓存下来
        /// </summary>
        public event Action<string, List<bool>> UpdateCacheInfo;
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Handlers run before the states are read and receive this instance's MacBtnTabIndex.
            if (SubmitClick != null)
            {
                SubmitClick(this.MacBtnTabIndex);
            }
            if (spMacNo.Children.Count >= 3)
            {
                // The saved list is refreshed before the popup closes, so writing lstBoolValue
                // back after closing keeps the confirmed states instead of the earlier ones.
                lstBoolValue.Clear();
                foreach (var item in spMacNo.Children)
                {
                    if (item is CheckBox)
                    {
                        lstBoolValue.Add(((CheckBox)item).IsChecked.Value);
                    }
                }
            }

            this.popMacNo.IsOpen = false;
            if (this.UpdateCacheInfo != null)
                UpdateCacheInfo(this.HeadText, lstBoolValue);
        }
        #region
        public event Action<object, int> ButtonClick;
        #endregion
        List<bool> lstBoolValue = new List<bool>();
        /// <summary>
        /// 这个按钮的左键事件，将默认机号激活选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            Point p = Mouse.GetPosition(this.macGrid);
            // Only clicks in the last 15 pixels of CtlWidth open the popup; with CtlWidth 80 that
            // means x between 65 and 80, and any other click raises ButtonClick and
            // UpdateCacheInfo instead.
            if (p.X > CtlWidth - dropWidht - 5 && p.X < CtlWidth)
            {
                if (spMacNo.Children.Count >= 3)
                {
                    // Saves the current states before opening, so changes that are never confirmed
                    // can be put back when the popup closes.
                    lstBoolValue.Clear();
                    foreach (var item in spMacNo.Children)
                    {
                        if (item is CheckBox)
                        {
                            lstBoolValue.Add(((CheckBox)item).IsChecked.Value);
                        }
                    }
                }
                this.popMacNo.PlacementTarget = this.btnMacNo;
                this.popMacNo.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                this.popMacNo.IsOpen = true;

            }
            else
            {
                if (ButtonClick != null)
                {
                    ButtonClick(this, MacBtnTabIndex);
                }
                if (UpdateCacheInfo != null)
                    UpdateCacheInfo(this.HeadText, this.lstBoolValue);
            }
        }
        /// <summary>
        /// 下拉框关闭后，恢复之前的状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popMacNo_Closed(object sender, EventArgs e)
        {
            if (lstBoolValue != null && lstBoolValue.Count > 0)
            {
                // The saved list needs one entry per checkbox, that is every child except the
                // button row; if the popup was rebuilt with a different number of machines, the
                // states are left alone.
                if (lstBoolValue.Count == spMacNo.Children.Count - 1)
                {
                    int i = 0;
                    foreach (var item in spMacNo.Children)
                    {
                        if (item is CheckBox)
                        {
                            ((CheckBox)item).IsChecked = lstBoolValue[i];
                            i++;
                        }
                    }
                }
            }
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// 属性变更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// DataContext is this control, so raising this updates the bindings on HeadText and
        /// IsDropVisible.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
