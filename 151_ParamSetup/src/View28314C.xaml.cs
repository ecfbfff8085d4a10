/*
 * Shows a list of channel rows in a WPF datagrid and mirrors one row's parameters in a set of
 * header editors. SetParam binds the grid to ShowChannels, rebuilds that list from the given
 * channel infos, then calls InitUI. InitUI detaches the header handlers, refills the header from
 * the selected row (or the first row), and reattaches the handlers. Header edits pass parameter
 * code 1210 and a value to ModifyParam for the channels from GetSelectedChannels: the selected
 * rows, or every row when none is selected. A row's own CHGCONV combo box sends code 1210 only
 * when the parsed value differs from the value already stored.
 */
namespace ParamSetup
{
    using Channel;
    using Common;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// View28314C.xaml 的交互逻辑
    /// </summary>
    public partial class View28314C : BaseView
    {
        public View28314C()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="lstChn"></param>
        /// <param name="_ChannelParamList"></param>
        /// <param name="_IPFIControl"></param>
        public override void SetParam(List<ChannelInfo28000> lstChn, List<ChannelParamList28000> _ChannelParamList, IPFIControl _IPFIControl)
        {
            // The base call comes first. ShowChannels is then bound to the grid and emptied before
            // refilling, so calling this again replaces the rows instead of appending to them.
            base.SetParam(lstChn, _ChannelParamList, _IPFIControl);
            this.datagrid.ItemsSource = this.ShowChannels;
            this.ShowChannels.Clear();

            foreach (ChannelInfo28000 chninfo in lstChn)
            {
                // Each channel info becomes one row object built from that info and the shared
                // parameter list, so the order of lstChn is the row order.
                WpfChannel28314C wpftmp = WpfChannel28314C.CreateWpfBaseChannelInfo(chninfo, _ChannelParamList);
                this.ShowChannels.Add(wpftmp);
            }

            // InitUI runs after the rows exist so the header can read the first row when nothing
            // is selected.
            this.InitUI();
        }

        /// <summary>
        /// 画面表示
        /// </summary>
        public override void SetHeaderDetail()
        {
            // With no rows the method returns early and the header controls keep whatever they
            // showed before.
            if (this.ShowChannels.Count == 0)
            {
                return;
            }

            WpfChannel28314C select = null;
            // With nothing selected, the header shows row 0. For example, after a fresh SetParam
            // with three channels, the first channel's values appear.
            if (this.datagrid.SelectedItem == null)
            {
                select = this.ShowChannels[0] as WpfChannel28314C;
            }
            else
            {
                select = this.datagrid.SelectedItem as WpfChannel28314C;
            }

            //comboBox设置数据源
            this.cmbWizardMode.ItemsSource = select.WizardModeItems;

            // All item sources are assigned before any selection below, so each SelectedItem is
            // looked up in the row's own item list.
            this.cmbFTYPEHeader.ItemsSource = select.FTYPEItems;
            this.cmbBYPHeader.ItemsSource = select.BYPItems;
            this.cmbCPLHeader.ItemsSource = select.CPLItems;
            this.cmbPRGHeader.ItemsSource = select.PRGItems;
            this.cmbREQHeader.ItemsSource = select.REQItems;
            this.cmbCHGCONVHeader.ItemsSource = select.CHGCONVItems;
            this.cmbChargeReset.ItemsSource = select.ChargeResetItems;

            this.cmbWizardMode.SelectedItem = select.WizardMode;
            this.cmbChargeReset.SelectedItem = select.ChargeReset;
            // The numeric values are shown through ToString in the text boxes, so the header holds
            // text copies of the row's values.
            this.tbGainHeader.Text = select.Gain.ToString();
            this.tbFSINHeader.Text = select.FSIN.ToString();
            this.tbFSOUTHeader.Text = select.FSOUT.ToString();
            this.tbSENHeader.Text = select.SEN.ToString();
            // CHGCONV is set in its string form, which matches how the row handler reads the item
            // back with ToString and float.TryParse.
            this.cmbCHGCONVHeader.SelectedItem = select.CHGCONV.ToString();
            this.cmbFTYPEHeader.SelectedItem = select.FTYPE;
            this.tbFCHeader.Text = select.FC.ToString();
            this.cmbBYPHeader.SelectedItem = select.BYP;
            this.cmbCPLHeader.SelectedItem = select.CPL;
            this.cmbPRGHeader.SelectedItem = select.PRG;
            this.tbPOGHeader.Text = select.POG.ToString();
            this.cmbREQHeader.SelectedItem = select.REQ;
            this.tbACTHeader.Text = select.ACT.ToString();
        }

        /// <summary>
        /// 各个控件初始化
        /// </summary>
        public override void InitUI()
        {
            // Handlers are detached while the header is filled, so setting ItemsSource,
            // SelectedItem and Text does not trigger edits that would write the shown row's values
            // to the selected channels. Detaching before attaching also keeps each handler
            // attached once when InitUI runs repeatedly.
            this.DelEvent();
            this.SetHeaderDetail();
            this.AddEvent();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        public override void AddEvent()
        {
            // Every handler added here has a matching removal in DelEvent. Keep both lists in step
            // when adding a header control.
            this.cmbWizardMode.SelectionChanged += new SelectionChangedEventHandler(this.cmbWizardMode_SelectionChanged);
            this.cmbChargeReset.SelectionChanged += new SelectionChangedEventHandler(this.cmbChargeReset_SelectionChanged);
            this.tbFSINHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbFSINHeader_LostFocus);
            this.tbFSINHeader.KeyDown += new KeyEventHandler(this.tbFSINHeader_KeyDown);
            this.cmbCHGCONVHeader.SelectionChanged += new SelectionChangedEventHandler(this.cmbCHGCONVHeader_SelectionChanged);
            this.tbGainHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbGainHeader_LostFocus);
            this.tbGainHeader.KeyDown += new KeyEventHandler(this.tbGainHeader_KeyDown);
            this.tbFSOUTHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbFSOUTHeader_LostFocus);
            this.tbFSOUTHeader.KeyDown += new KeyEventHandler(this.tbFSOUTHeader_KeyDown);
            this.tbSENHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbSENHeader_LostFocus);
            this.tbSENHeader.KeyDown += new KeyEventHandler(this.tbSENHeader_KeyDown);
            this.cmbFTYPEHeader.SelectionChanged += new SelectionChangedEventHandler(this.cmbFTYPEHeader_SelectionChanged);
            this.tbFCHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbFCHeader_LostFocus);
            this.tbFCHeader.KeyDown += new KeyEventHandler(this.tbFCHeader_KeyDown);
            this.cmbBYPHeader.SelectionChanged += new SelectionChangedEventHandler(this.cmbBYPHeader_SelectionChanged);
            this.cmbCPLHeader.SelectionChanged += new SelectionChangedEventHandler(this.cmbCPLHeader_SelectionChanged);
            this.cmbPRGHeader.SelectionChanged += new SelectionChangedEventHandler(this.cmbPRGHeader_SelectionChanged);
            this.tbPOGHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbPOGHeader_LostFocus);
            this.tbPOGHeader.KeyDown += new KeyEventHandler(this.tbPOGHeader_KeyDown);
            this.cmbREQHeader.SelectionChanged += new SelectionChangedEventHandler(this.cmbREQHeader_SelectionChanged);
            this.tbACTHeader.LostFocus += new System.Windows.RoutedEventHandler(this.tbACTHeader_LostFocus);
            this.tbACTHeader.KeyDown += new KeyEventHandler(this.tbACTHeader_KeyDown);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        public override void DelEvent()
        {
            // Removal with a freshly created delegate works because delegates compare equal by
            // target and method. Removing a handler that is not attached does nothing.
            this.cmbWizardMode.SelectionChanged -= new SelectionChangedEventHandler(this.cmbWizardMode_SelectionChanged);
            this.cmbChargeReset.SelectionChanged -= new SelectionChangedEventHandler(this.cmbChargeReset_SelectionChanged);
            this.tbFSINHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbFSINHeader_LostFocus);
            this.tbFSINHeader.KeyDown -= new KeyEventHandler(this.tbFSINHeader_KeyDown);
            this.cmbCHGCONVHeader.SelectionChanged -= new SelectionChangedEventHandler(this.cmbCHGCONVHeader_SelectionChanged);
            this.tbGainHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbGainHeader_LostFocus);
            this.tbGainHeader.KeyDown -= new KeyEventHandler(this.tbGainHeader_KeyDown);
            this.tbFSOUTHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbFSOUTHeader_LostFocus);
            this.tbFSOUTHeader.KeyDown -= new KeyEventHandler(this.tbFSOUTHeader_KeyDown);
            this.tbSENHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbSENHeader_LostFocus);
            this.tbSENHeader.KeyDown -= new KeyEventHandler(this.tbSENHeader_KeyDown);
            this.cmbFTYPEHeader.SelectionChanged -= new SelectionChangedEventHandler(this.cmbFTYPEHeader_SelectionChanged);
            this.tbFCHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbFCHeader_LostFocus);
            this.tbFCHeader.KeyDown -= new KeyEventHandler(this.tbFCHeader_KeyDown);
            this.cmbBYPHeader.SelectionChanged -= new SelectionChangedEventHandler(this.cmbBYPHeader_SelectionChanged);
            this.cmbCPLHeader.SelectionChanged -= new SelectionChangedEventHandler(this.cmbCPLHeader_SelectionChanged);
            this.cmbPRGHeader.SelectionChanged -= new SelectionChangedEventHandler(this.cmbPRGHeader_SelectionChanged);
            this.tbPOGHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbPOGHeader_LostFocus);
            this.tbPOGHeader.KeyDown -= new KeyEventHandler(this.tbPOGHeader_KeyDown);
            this.cmbREQHeader.SelectionChanged -= new SelectionChangedEventHandler(this.cmbREQHeader_SelectionChanged);
            this.tbACTHeader.LostFocus -= new System.Windows.RoutedEventHandler(this.tbACTHeader_LostFocus);
            this.tbACTHeader.KeyDown -= new KeyEventHandler(this.tbACTHeader_KeyDown);
        }

        /// <summary>
        /// 根据行中检波器灵敏度选项来更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCHGCONV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A row's combo box has the row object as its DataContext, which leads to that
            // channel's parameter block.
            ComboBox cmb = sender as ComboBox;
            WpfChannel28314C wpfchn = cmb.DataContext as WpfChannel28314C;
            var c = wpfchn.m_ChannelInfo28000.m_pChannelParam as ChannelParam28314C;

            // The chosen item is read as text and parsed as a float, so it can be compared with
            // the stored float value.
            string cmbvalue = cmb.SelectedItem.ToString();
            float fvalue;
            if (float.TryParse(cmbvalue, out fvalue))
            {
                // Choosing the value already stored sends nothing. For example, with a stored 1.0,
                // choosing "1.0" does nothing, while choosing "2.5" calls ModifyParam(1210, "2.5",
                // row).
                if (c.m_fltCHGCONV != fvalue)
                {
                    // The original string is passed on rather than the parsed float.
                    this.ModifyParam(1210, cmbvalue, wpfchn);
                }
            }
        }

        /// <summary>
        /// 根据标题中检波器灵敏度选项来更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCHGCONVHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;

            // Unlike the row handler, this handler makes no comparison. Every channel returned by
            // GetSelectedChannels receives the value, even those that already hold it.
            string cmbvalue = cmb.SelectedItem.ToString();
            this.ModifyParam(1210, cmbvalue, this.GetSelectedChannels());
        }

        /// <summary>
        /// 获取已选中的通道
        /// </summary>
        /// <returns></returns>
        public override List<WpfBaseChannelInfo> GetSelectedChannels()
        {
            // An empty selection means the whole list. For example, with eight rows and none
            // selected, a header edit applies to all eight.
            if (this.datagrid.SelectedItems.Count == 0)
            {
                // ToList gives the caller a new list rather than the bound collection itself.
                return this.ShowChannels.ToList();
            }
            else
            {
                List<WpfBaseChannelInfo> lst = new List<WpfBaseChannelInfo>();
                // Selected rows are collected in the grid's SelectedItems order.
                foreach (var obj in this.datagrid.SelectedItems)
                {
                    lst.Add(obj as WpfBaseChannelInfo);
                }
                return lst;
            }
        }

    }
}
