/*
 * Lets the user choose which copied parameters to paste and onto which channels. InitParam fills
 * the grid with one checkable row per parameter, unchecking a fixed set of IDs by default, and
 * then restores earlier choices from a static record keyed by the first row's value. The OK
 * handler writes the current checks back into that record, so the next window opened for the same
 * first value starts with them. SetChannels fills the left list with channel IDs, and the move
 * buttons and double-clicks shift IDs between the left and right lists, keeping the receiving list
 * sorted.
 */
using Channel;
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParamSetup
{
    /// <summary>
    /// PasteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PasteWindow : Window
    {
        /// <summary>
        /// Only the OK handler sets this to true; Cancel or closing the window leaves it false.
        /// </summary>
        public bool IsOK = false;

        /// <summary>
        /// Static, so the record outlives each window and is shared across them: the key is the
        /// first row's ParamValue, and the value maps a parameter ID to its last checked state.
        /// </summary>
        private static Dictionary<string, Dictionary<int, bool>> dicMeasureType = new Dictionary<string, Dictionary<int, bool>>();
        private List<int> pasteParams = new List<int>();

        private ObservableCollection<WPFChannel> Channels { get; set; }
        public ObservableCollection<PasteParam> PasteParams { get; set; }

        public static RoutedCommand ClickCmd { get; set; }

        public PasteWindow()
        {
            // The static command is replaced on every construction and bound to this window's own
            // handler.
            PasteWindow.ClickCmd = new RoutedCommand("click", this.GetType());
            this.CommandBindings.Add(new CommandBinding(PasteWindow.ClickCmd, this.OnClickCommand));
            this.InitializeComponent();
            this.MouseLeftButtonDown += EditChannal_MouseLeftButtonDown;
        }

        private void OnClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Row 0 cannot be toggled by the command; it is the row whose value keys the saved
            // record.
            if (this.datagrid.SelectedIndex == 0) return;
            var pasteParam = this.datagrid.SelectedItem as PasteParam;
            pasteParam.IsChecked = !pasteParam.IsChecked;
        }

        /// <summary>
        /// 初始化界面参数
        /// </summary>
        /// <param name="dicParam"></param>
        public void InitParam(Dictionary<ShowParamInfo, string> dicParam)
        {
            PasteParams = new ObservableCollection<PasteParam>();
            // The collection is replaced before this check, so empty input leaves an empty
            // collection that is never assigned to the grid.
            if (dicParam == null || dicParam.Count <= 0)
                return;
            foreach (ShowParamInfo key in dicParam.Keys)
            {
                //屏蔽粘贴列表
                switch (key.ShowParamID)
                {
                    // These IDs start unchecked and must be ticked explicitly; every other ID
                    // starts checked.
                    case 6:     //变送器量程
                    case 29:    //满度电压
                    case 30:    //采样电阻电压
                    case 31:    //采样电阻
                    case 32:    //实际热流
                    case 33:    //测量热流
                    case 107:   //下限频率
                    case 108:   //上限频率
                    case 110:   //工作状态
                    case 219:   //瞬变升始温度差
                    case 220:   //瞬变末始温度差
                        PasteParams.Add(new PasteParam()
                        {
                            ID = key.ShowParamID,
                            IsChecked = false,
                            ParamName = key.ShowParamName,
                            ParamValue = dicParam[key],
                        });
                        break;
                    default:
                        PasteParams.Add(new PasteParam()
                        {
                            ID = key.ShowParamID,
                            IsChecked = true,
                            ParamName = key.ShowParamName,
                            ParamValue = dicParam[key],
                        });
                        break;
                }
            }
            //粘贴参数记录
            if (dicMeasureType != null && dicMeasureType.Count > 0 && PasteParams != null && PasteParams.Count > 0
                && dicMeasureType.ContainsKey(PasteParams[0].ParamValue) && dicMeasureType[PasteParams[0].ParamValue].Count == PasteParams.Count)
            {
                // Restoring happens only when the record for this first value has exactly as many
                // entries as there are rows; with 12 rows, a record of 12 IDs is applied, and one
                // of 11 is ignored, so the defaults stay.
                foreach (PasteParam item in PasteParams)
                {
                    foreach (int id in dicMeasureType[PasteParams[0].ParamValue].Keys)
                    {
                        if (item.ID == id)
                        {
                            item.IsChecked = dicMeasureType[PasteParams[0].ParamValue][id];
                            break;
                        }

                    }
                }
            }
            // The grid is bound only after the checks are final, so it shows the restored state
            // directly.
            this.datagrid.ItemsSource = PasteParams;
        }

        public void SetChannels(ObservableCollection<WPFChannel> Channels)
        {
            this.Channels = Channels;
            this.listLeft.Items.Clear();
            foreach (WPFChannel wPFChannel in Channels)
            {
                listLeft.Items.Add(wPFChannel.ID);
            }
            SetLeftAndRightDefaultSelect();
        }

        /// <summary>
        /// Returns the same field list on every call, so a list from an earlier call changes when
        /// this is called again.
        /// </summary>
        public List<int> GetParamsList()
        {
            // pasteParams is a field, so it is cleared before the checked IDs are collected.
            pasteParams.Clear();
            foreach (PasteParam item in PasteParams)
            {
                if (item.IsChecked)
                    pasteParams.Add(item.ID);
            }
            return pasteParams;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            //存储粘贴参数记录
            if (this.datagrid.ItemsSource is ObservableCollection<PasteParam>)
            {
                // Works on a copy, so the RemoveAt below does not remove row 0 from the grid's own
                // collection.
                ObservableCollection<PasteParam> observableCollection = new ObservableCollection<PasteParam>(this.datagrid.ItemsSource as ObservableCollection<PasteParam>);
                if (observableCollection != null && observableCollection.Count > 0)
                {
                    PasteParam pasteParam = observableCollection[0];
                    if (dicMeasureType.ContainsKey(pasteParam.ParamValue))
                    {
                        dicMeasureType[pasteParam.ParamValue].Clear();
                        // The old record is cleared, then the first row is stored as ID 4 with
                        // true; that entry and the later ones together must match the row count
                        // for InitParam to restore them.
                        dicMeasureType[pasteParam.ParamValue].Add(4, true);
                    }
                    else
                    {
                        Dictionary<int, bool> dicTrue = new Dictionary<int, bool>();
                        dicTrue.Add(4, true);
                        dicMeasureType.Add(pasteParam.ParamValue, dicTrue);
                    }

                    // The key row is dropped so that only the remaining rows write their check
                    // states below.
                    observableCollection.RemoveAt(0);
                    foreach (PasteParam item in observableCollection)
                    {
                        // A duplicate ID overwrites the earlier entry instead of throwing, which
                        // leaves the record with fewer entries than rows.
                        if (!dicMeasureType[pasteParam.ParamValue].ContainsKey(item.ID))
                            dicMeasureType[pasteParam.ParamValue].Add(item.ID, item.IsChecked);
                        else
                            dicMeasureType[pasteParam.ParamValue][item.ID] = item.IsChecked;
                    }
                }
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnToRight_Click(object sender, RoutedEventArgs e)
        {
            ToRight();
        }

        private void ToRight()
        {
            if (this.listLeft.SelectedItem == null)
                return;
            object selectItem = this.listLeft.SelectedItem;
            // The item is added to the right list before it is removed from the left, and then the
            // right list is re-sorted.
            this.listRight.Items.Add(selectItem);
            this.listLeft.Items.Remove(selectItem);
            WpfExtFun.Sort(this.listRight.Items);
            SetLeftAndRightDefaultSelect();
        }

        private void ToLeft()
        {
            if (this.listRight.SelectedItem == null)
                return;
            this.listLeft.Items.Add(this.listRight.SelectedItem);
            this.listRight.Items.Remove(this.listRight.SelectedItem);
            WpfExtFun.Sort(this.listLeft.Items);
            SetLeftAndRightDefaultSelect();
        }

        private void SetLeftAndRightDefaultSelect()
        {
            // After each single move, the first item of each non-empty list is reselected, so the
            // move buttons act on that item.
            if (this.listLeft.Items.Count > 0)
            {
                this.listLeft.SelectedIndex = 0;
            }
            if (this.listRight.Items.Count > 0)
            {
                this.listRight.SelectedIndex = 0;
            }
        }

        private void btnToLeft_Click(object sender, RoutedEventArgs e)
        {
            ToLeft();
        }

        private void listLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnToRight.IsEnabled = true;
        }

        private void listRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnToLeft.IsEnabled = true;
        }

        /// <summary>
        /// 设置控件运动范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from the top 20 pixels across the full window width; clicks
            // lower down do not move the window.
            Rect rectTitle = new Rect(0, 0, Width, 20);//窗口标题范围
            if (rectTitle.Contains(e.GetPosition(this)))
            {
                DragMove();
            }
        }

        private void listLeft_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToRight();
        }

        private void listRight_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToLeft();
        }

        private void btnAllToRight_Click(object sender, RoutedEventArgs e)
        {
            if (listLeft.Items == null || listLeft.Items.Count <= 0) return;
            // Items are copied across first and the source is cleared only afterwards, so the loop
            // never changes the collection it is iterating.
            foreach (var item in listLeft.Items)
            {
                this.listRight.Items.Add(item);
            }
            // Unlike a single move, moving all items does not reselect any item afterwards.
            this.listLeft.Items.Clear();
            WpfExtFun.Sort(this.listRight.Items);
        }

        private void btnAllToLeft_Click(object sender, RoutedEventArgs e)
        {
            if (listRight.Items == null || listRight.Items.Count <= 0) return;
            foreach (var item in listRight.Items)
            {
                this.listLeft.Items.Add(item);
            }
            this.listRight.Items.Clear();
            WpfExtFun.Sort(this.listLeft.Items);
        }
    }
}
