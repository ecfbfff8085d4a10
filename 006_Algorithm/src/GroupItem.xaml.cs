/*
 * Shows one OutputGroup as a name, an icon and one 36-pixel ChannelItem row per display signal,
 * with an ON/OFF switch. Setting CurrentGroup fills the header, rebuilds the rows through
 * DisplaySignals and paints the switch from the first signal's status. Clicking the switch
 * rectangle or its text turns every row on if the first signal is off, otherwise off. Unloading or
 * the settings button clears the rows and forgets the group; the settings button first passes the
 * group to CloseControl.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Algorithm
{
    /// <summary>
    /// GroupItem.xaml 的交互逻辑
    /// </summary>
    public partial class GroupItem : UserControl
    {
        internal delegate void CloseControlHandler(OutputGroup selectGroup);
        /// <summary>
        /// Called by btnSetting_Click with the current group before the rows are removed; it may be
        /// left unset.
        /// </summary>
        internal CloseControlHandler CloseControl;
        private OutputGroup groupItem;
        private Canvas[] displayCanvas;
        private Signal[] displaySignals;
        /// <summary>
        /// Fill for the switch rectangle while ON; OFF uses light gray.
        /// </summary>
        System.Windows.Media.Brush activeBackBrush = FenbeVel.ElriTix.GetColorBrush(System.Drawing.Color.FromArgb(255, 0, 108, 183));
        /// <summary>
        /// 构造函数
        /// </summary>
        public GroupItem()
        {
            InitializeComponent();
            Unloaded += new System.Windows.RoutedEventHandler(OutputItems_Unloaded);
            Loaded += new System.Windows.RoutedEventHandler(OutputItems_Loaded);
        }

        private void rectHeaderSave_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 加载的时候绑定一些事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputItems_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Handlers are detached before being added, so a control loaded again raises the toggle
            // once per click.
            rectAllSave.MouseDown -= new MouseButtonEventHandler(OpenOrShut_MouseDown);
            txtSwitch.MouseDown -= new MouseButtonEventHandler(OpenOrShut_MouseDown);
            rectAllSave.MouseDown += new MouseButtonEventHandler(OpenOrShut_MouseDown);
            txtSwitch.MouseDown += new MouseButtonEventHandler(OpenOrShut_MouseDown);
        }

        private void OpenOrShut_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // True when the first signal is currently off, so one click turns all rows on;
            // otherwise all turn off. With no group or no signals it always switches to OFF.
            SetStoreStauts(CurrentGroup != null && CurrentGroup.DisplaySignal != null && CurrentGroup.DisplaySignal.Length > 0
                    ? CurrentGroup.DisplaySignal[0].GetSignalStatus() == SIGNAL_STATUS.SIGNAL_OFF : false);
        }

        /// <summary>
        /// 页面卸载的时候 相关资源的清理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputItems_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RemoveItem();
        }

        /// <summary>
        /// 当前的输出项分组
        /// </summary>
        public OutputGroup CurrentGroup
        {
            get
            {
                return groupItem;
            }
            set
            {
                groupItem = value;
                if (groupItem != null)
                {
                    txtGroupName.Text = groupItem.GroupName;
                    imgIco.Source = this.FindResource(groupItem.GroupImage) as ImageSource;
                    // Runs after groupItem is assigned, so the DisplaySignals setter can keep this
                    // group across its RemoveItem call.
                    DisplaySignals = groupItem.DisplaySignal;
                }
                else
                {
                    txtGroupName.Text = string.Empty;
                    imgIco.Source = null;
                    DisplaySignals = null;
                }
                // Shows ON unless the first signal reports SIGNAL_OFF; a null group or an empty
                // signal array shows OFF.
                SetUIStatus(CurrentGroup != null && CurrentGroup.DisplaySignal != null && CurrentGroup.DisplaySignal.Length > 0 ?
                     !(CurrentGroup.DisplaySignal[0].GetSignalStatus() == SIGNAL_STATUS.SIGNAL_OFF) : false);
            }
        }

        /// <summary>
        /// 显示的画布
        /// </summary>
        public Canvas[] DisplayCanvas
        {
            get
            {
                return displayCanvas;
            }
        }


        /// <summary>
        /// 当前工具的显示信号源
        /// </summary>
        public Signal[] DisplaySignals
        {
            set
            {
                // Old rows are cleared only when signals were shown before; RemoveItem also nulls
                // groupItem, so the group the CurrentGroup setter has already assigned is kept.
                if (displaySignals != null && displaySignals.Length > 0)
                {
                    // RemoveItem resets groupItem to null, so the group set just before is restored
                    // when signals are replaced.
                    OutputGroup currentGroup = groupItem;
                    RemoveItem();
                    groupItem = currentGroup;
                }
                displaySignals = value;
                AddItem();
            }
        }

        /// <summary>
        /// 根据当前工具添加界面信息
        /// </summary>
        private void AddItem()
        {
            // The array is only sized here, with one slot per signal; no element is set in this
            // class.
            displayCanvas = null;
            if (displaySignals != null && displaySignals.Length > 0)
            {
                displayCanvas = new Canvas[displaySignals.Length];
                ChannelItem item;
                foreach (var signal in displaySignals)
                {
                    item = new ChannelItem();
                    item.CurrentSignal = signal;
                    item.Height = 36;
                    souceItems.Children.Add(item);
                }
                // The height is the header plus 2 plus 36 per row. For example, a 30-high header
                // with 3 signals gives 30 + 2 + 108 = 140.
                souceItems.Height = header.Height + 2 + souceItems.Children.Count * 36;
                gdContent.Height = souceItems.Height;
            }
        }

        /// <summary>
        /// 根据当前工具移除添加的界面信息
        /// </summary>
        public void RemoveItem()
        {
            // With no rows present, nothing is reset, so groupItem and displaySignals keep their
            // values in that case.
            if (souceItems.Children.Count > 0)
            {
                souceItems.Children.Clear();
                groupItem = null;
                displaySignals = null;
            }
        }

        /// <summary>
        /// Paints the switch, then gives every ChannelItem row the same value for both its on/off
        /// state and its store status. Children of other types are skipped.
        /// </summary>
        private void SetStoreStauts(bool isStore)
        {
            SetUIStatus(isStore);
            foreach (var item in souceItems.Children)
            {
                ChannelItem citem = item as ChannelItem;
                if (citem != null)
                {
                    citem.SetOnOff(isStore);
                    citem.SetStoreStatus(isStore);
                }
            }
        }

        private void SetUIStatus(bool isStore)
        {
            rectAllSave.Fill = isStore ? activeBackBrush : Brushes.LightGray;
            txtSwitch.Text = isStore ? "ON" : "OFF";
        }

        private void btnSetting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CloseControl != null)
            {
                // The handler is called before RemoveItem, so it still receives the group that
                // RemoveItem then sets to null.
                CloseControl(CurrentGroup);
            }
            RemoveItem();
        }
    }
}
