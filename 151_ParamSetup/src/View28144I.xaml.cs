/*
 * Shows channels in a data grid, one WpfChannel28144I row per channel, above a header of text
 * boxes and combo boxes that edit a parameter on many channels at once. SetParam fills
 * ShowChannels and then calls InitUI. InitUI detaches the handlers, copies one row's values into
 * the header, and attaches the handlers again. Row handlers edit a single channel and put back the
 * stored value when the input does not parse or has not changed. Header handlers send any
 * parseable text to the channels from GetSelectedChannels. Every edit goes through ModifyParam
 * with a numeric parameter code such as 1208, 1215 or 1217.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;

namespace ParamSetup
{
    public partial class View28144I : BaseView
    {
        public View28144I()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The base call runs first so it can take in the channel lists. Clearing ShowChannels
        /// before refilling means a second SetParam call replaces the rows rather than adding to
        /// them.
        /// </summary>
        public override void SetParam(List<ChannelInfo28000> lstChn,List<ChannelParamList28000> _ChannelParamList, Common.IPFIControl _IPFIControl)
        {
            base.SetParam(lstChn, _ChannelParamList, _IPFIControl);
            
            this.datagrid.ItemsSource = ShowChannels;
            ShowChannels.Clear();
            
            foreach (ChannelInfo28000 ch in lstChn)
            {
                // Each row wraps its ChannelInfo28000 together with the same shared parameter
                // list.
                WpfChannel28144I wpfchn = WpfChannel28144I.CreateWpfChannel28144I(ch, _ChannelParamList);
                ShowChannels.Add(wpfchn);
            }

            this.InitUI();
        }
        
        public override void SetHeaderDetail()
        {
            // With no rows there is nothing to show in the header, and ShowChannels[0] below would
            // throw.
            if (ShowChannels.Count == 0)
            {
                return;
            }

            WpfChannel28144I wpfchn = null;
            // With no selection the header mirrors the first row. With several rows selected,
            // SelectedItem gives the first item of the selection, so the header shows only that
            // row's values.
            if (datagrid.SelectedItem == null)
            {
                wpfchn = ShowChannels[0] as WpfChannel28144I;
            }
            else
            {
                wpfchn = datagrid.SelectedItem as WpfChannel28144I;
            }

            #region 相关下拉框和复选框的设置
            // Item sources are assigned before any SelectedItem, because a ComboBox ignores a
            // selected item that is not among its items.
            cmbWizardMode.ItemsSource = wpfchn.WizardModeItems;
            cmbFTYPEHeader.ItemsSource = wpfchn.FTYPEItems;
            cmbBYPHeader.ItemsSource = wpfchn.BYPItems;
            cmbCPLHeader.ItemsSource = wpfchn.CPLItems;
            cmbPRGHeader.ItemsSource = wpfchn.PRGItems;
            cmbREQHeader.ItemsSource = wpfchn.REQItems;
            cmbSUPRange.ItemsSource = wpfchn.SupRangeItems;

            cmbSUPRange.SelectedItem = wpfchn.SupOrBalRange;
            #endregion

            cmbWizardMode.Text = wpfchn.WizardMode;
            // Numbers are written with ToString in the current culture, and the header handlers
            // parse them back with float.TryParse in the same culture, so a shown value such as
            // 2.5 parses again unchanged.
            tbEXCHeader.Text = wpfchn.EXC.ToString();
            tbGainHeader.Text = wpfchn.Gain.ToString();
            tbFSINHeader.Text = wpfchn.FSIN.ToString();
            tbFSOUTHeader.Text = wpfchn.FSOUT.ToString();
            tbSENHeader.Text = wpfchn.SEN.ToString();
            cmbFTYPEHeader.SelectedItem = wpfchn.FTYPE;
            tbFCHeader.Text = wpfchn.FC.ToString();
            cmbBYPHeader.SelectedItem = wpfchn.BYP;
            cmbCPLHeader.SelectedItem = wpfchn.CPL;
            cmbPRGHeader.Text = wpfchn.PRG;
            tbPOGHeader.Text = wpfchn.POG.ToString();
            cmbREQHeader.Text = wpfchn.REQ;
            tbACTHeader.Text = wpfchn.ACT.ToString();
        }
        
        /// <summary>
        /// Handlers are off while SetHeaderDetail writes to the controls, so setting SelectedItem
        /// or Text here cannot raise SelectionChanged and push values to channels through
        /// ModifyParam.
        /// </summary>
        public override void InitUI()
        {
            this.DelEvent();
            this.SetHeaderDetail();
            this.AddEvent();
        }
        
        /// <summary>
        /// Each += here has a matching -= in DelEvent, and removing a handler that is not attached
        /// does nothing. Repeated InitUI calls therefore leave one subscription per handler.
        /// </summary>
        public override void AddEvent()
        {
            //Header
            this.cmbWizardMode.SelectionChanged += this.cmbWizardMode_SelectionChanged;
            this.cmbSUPRange.SelectionChanged +=this.cmbSUPRange_SelectionChanged;

            this.tbFSINHeader.LostFocus += this.tbFSINHeader_LostFocus;
            this.tbFSINHeader.KeyDown += this.tbFSINHeader_KeyDown;
            this.tbEXCHeader.LostFocus += this.tbEXCHeader_LostFocus;
            this.tbEXCHeader.KeyDown += this.tbEXCHeader_KeyDown;
            this.tbGainHeader.LostFocus += this.tbGainHeader_LostFocus;
            this.tbGainHeader.KeyDown += this.tbGainHeader_KeyDown;
            this.tbFSOUTHeader.LostFocus +=this.tbFSOUTHeader_LostFocus;
            this.tbFSOUTHeader.KeyDown += this.tbFSOUTHeader_KeyDown;
            this.tbSENHeader.LostFocus += this.tbSENHeader_LostFocus;
            this.tbSENHeader.KeyDown += this.tbSENHeader_KeyDown;
            this.cmbFTYPEHeader.SelectionChanged += this.cmbFTYPEHeader_SelectionChanged;
            this.tbFCHeader.LostFocus += this.tbFCHeader_LostFocus;
            this.tbFCHeader.KeyDown +=this.tbFCHeader_KeyDown;
            this.cmbBYPHeader.SelectionChanged += this.cmbBYPHeader_SelectionChanged;
            this.cmbCPLHeader.SelectionChanged += this.cmbCPLHeader_SelectionChanged;
            this.cmbPRGHeader.SelectionChanged += this.cmbPRGHeader_SelectionChanged;
            this.tbPOGHeader.LostFocus += this.tbPOGHeader_LostFocus;
            this.tbPOGHeader.KeyDown +=this.tbPOGHeader_KeyDown;
            this.cmbREQHeader.SelectionChanged += this.cmbREQHeader_SelectionChanged;
            this.tbACTHeader.LostFocus += this.tbACTHeader_LostFocus;
            this.tbACTHeader.KeyDown +=this.tbACTHeader_KeyDown;
        }
        
        public override void DelEvent()
        {
            //Header
            this.cmbWizardMode.SelectionChanged -= this.cmbWizardMode_SelectionChanged;
            this.cmbSUPRange.SelectionChanged -=this.cmbSUPRange_SelectionChanged;

            this.tbFSINHeader.LostFocus -= this.tbFSINHeader_LostFocus;
            this.tbFSINHeader.KeyDown -= this.tbFSINHeader_KeyDown;
            this.tbEXCHeader.LostFocus -= this.tbEXCHeader_LostFocus;
            this.tbEXCHeader.KeyDown -= this.tbEXCHeader_KeyDown;
            this.tbGainHeader.LostFocus -= this.tbGainHeader_LostFocus;
            this.tbGainHeader.KeyDown -= this.tbGainHeader_KeyDown;
            this.tbFSOUTHeader.LostFocus -=this.tbFSOUTHeader_LostFocus;
            this.tbFSOUTHeader.KeyDown -= this.tbFSOUTHeader_KeyDown;
            this.tbSENHeader.LostFocus -= this.tbSENHeader_LostFocus;
            this.tbSENHeader.KeyDown -= this.tbSENHeader_KeyDown;
            this.cmbFTYPEHeader.SelectionChanged -= this.cmbFTYPEHeader_SelectionChanged;
            this.tbFCHeader.LostFocus -= this.tbFCHeader_LostFocus;
            this.tbFCHeader.KeyDown -=this.tbFCHeader_KeyDown;
            this.cmbBYPHeader.SelectionChanged -= this.cmbBYPHeader_SelectionChanged;
            this.cmbCPLHeader.SelectionChanged -= this.cmbCPLHeader_SelectionChanged;
            this.cmbPRGHeader.SelectionChanged -= this.cmbPRGHeader_SelectionChanged;
            this.tbPOGHeader.LostFocus -= this.tbPOGHeader_LostFocus;
            this.tbPOGHeader.KeyDown -=this.tbPOGHeader_KeyDown;
            this.cmbREQHeader.SelectionChanged -= this.cmbREQHeader_SelectionChanged;
            this.tbACTHeader.LostFocus -= this.tbACTHeader_LostFocus;
            this.tbACTHeader.KeyDown -=this.tbACTHeader_KeyDown;
        }

        //SUP Range
        private void cmbSUPRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The range goes to every row in ShowChannels, not only the selected ones, and
            // cmb.SelectedItem must be non-null here.
            ComboBox cmb = sender as ComboBox;
            string strValue = cmb.SelectedItem.ToString();
            ModifyParam(1217, strValue, ShowChannels.ToList());
        }
        
        //EXC
        public void tbEXC_LostFocus(object sender, RoutedEventArgs e)
        {
            // For a row edit the text box's DataContext is that row's WpfChannel28144I, and the
            // stored value comes from its channel's ChannelParam28144I.
            TextBox tb = sender as TextBox;
            WpfChannel28144I vm = tb.DataContext as WpfChannel28144I;
            ChannelParam28144I SelectedChParam = vm.m_ChannelInfo28000.m_pChannelParam as ChannelParam28144I;
            string strValue = (sender as TextBox).Text;
            float fltValue = 0;
            // ModifyParam runs only when the text parses and differs from m_fltEXC, and it gets
            // the raw text rather than fltValue. If the stored value is 5, typing "abc" or "5"
            // sends nothing and resets EXC to 5, while typing "5.50" sends "5.50".
            if (float.TryParse(tb.Text, out fltValue) && SelectedChParam.m_fltEXC != fltValue)
            {
                ModifyParam(1208, strValue, vm);
            }
            else
            {
                vm.EXC = SelectedChParam.m_fltEXC;
            }
        }
        
        public void tbEXC_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits by the same path as leaving the box. LostFocus still fires later when
            // focus moves, so the comparison runs a second time.
            if (e.Key == Key.Return)
            {
                this.tbEXC_LostFocus(sender, e);
            }
        }
        
        public void tbEXCHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string strValue = (sender as TextBox).Text;
            float fltValue = 0;
            // Unlike the row handler, nothing is compared or reverted here. Parseable text goes to
            // every channel GetSelectedChannels returns, and unparseable text is left in the box
            // without effect.
            if (float.TryParse(tb.Text, out fltValue))
            {
                ModifyParam(1208, strValue, GetSelectedChannels());
            }
        }
        public void tbEXCHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbEXCHeader_LostFocus(sender, e);
            }
        }
        
        //SUP/BAL Value
        public void tbSupOrBalValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            WpfChannel28144I vm = tb.DataContext as WpfChannel28144I;
            ChannelParam28144I SelectedChParam = vm.m_ChannelInfo28000.m_pChannelParam as ChannelParam28144I;
            string strValue = (sender as TextBox).Text;
            float fltValue = 0;
            // This follows the same compare-or-revert rule as the EXC row handler, using
            // m_fltSupOrBalValue and parameter code 1215.
            if (float.TryParse(tb.Text, out fltValue) && SelectedChParam.m_fltSupOrBalValue != fltValue)
            {
                ModifyParam(1215, strValue, vm);
            }
            else
            {
                vm.SupOrBalValue = SelectedChParam.m_fltSupOrBalValue;
            }
        }
        public void tbSupOrBalValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbSupOrBalValue_LostFocus(sender, e);
            }
        }
        public void tbSupOrBalValueHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string strValue = (sender as TextBox).Text;
            float fltValue = 0;
            // As in the EXC header handler, any parseable value goes to the selected channels, or
            // to all channels when none are selected.
            if (float.TryParse(tb.Text, out fltValue)) 
            {
                ModifyParam(1215, strValue, GetSelectedChannels());
            }
        }
        public void tbSupOrBalValueHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbSupOrBalValueHeader_LostFocus(sender, e);
            }
        }
        
        //选择通道及其对应参数
        public override List<WpfBaseChannelInfo> GetSelectedChannels()
        {
            // An empty grid selection makes a header edit apply to every row. Otherwise only the
            // selected rows are collected, in selection order.
            if (datagrid.SelectedItems.Count == 0)
            {
                // ToList returns a new list, so the caller gets a snapshot and not the live
                // ShowChannels collection.
                return ShowChannels.ToList();
            }
            else
            {
                List<WpfBaseChannelInfo> lstChn = new List<WpfBaseChannelInfo>();
                foreach (object chn in datagrid.SelectedItems)
                {
                    lstChn.Add(chn as WpfBaseChannelInfo);
                }
                return lstChn;
            }
        }
    }
}
