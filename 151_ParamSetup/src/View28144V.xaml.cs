/*
 * Code-behind for a WPF view that edits channel parameters. SetParam turns each ChannelInfo28000
 * into a WpfChannel28144V row in ShowChannels, which the datagrid shows, and then InitUI fills the
 * header controls from the selected row, or from the first row if none is selected. Edits made in
 * the header go through ModifyParam to the channels from GetSelectedChannels, or to all rows for
 * the balance settings. Edits made in a row's own text box change only that row. Handlers are
 * detached while the header is filled from code, so those assignments do not write parameters
 * back.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
using Common;
using ObdeVio;

#endregion

namespace ParamSetup
{
    public partial class View28144V : BaseView
    {
        #region -- Initialize --

        /// <summary>
        /// A BalMode containing this text means balance mode. Any other BalMode means suppression
        /// mode, and the range combo then lists SupRangeItems.
        /// </summary>
        private const string BAL_STRING = "BAL";
        /// <summary>
        /// Labels shown for the two balance ranges. The stored value "10" is shown as EXC2, and any
        /// other stored value, such as "0.625", is shown as EXC32.
        /// </summary>
        private const string EXC32 = "EXC/32";
        private const string EXC2 = "EXC/2";

        public View28144V()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call runs first, and the grid is bound before ShowChannels is rebuilt. Rows
        /// come out in the same order as lstChn, and InitUI then refreshes the header from the new
        /// rows.
        /// </summary>
        public override void SetParam(List<ChannelInfo28000> lstChn, List<ChannelParamList28000> _ChannelParamList, IPFIControl _IPFIControl)
        {
            base.SetParam(lstChn, _ChannelParamList, _IPFIControl);
            datagrid.ItemsSource = ShowChannels;

            ShowChannels.Clear();
            foreach (var channelInfo in lstChn)
            {
                // Each row is built from its channel info plus the whole parameter list passed in.
                var channel1 = WpfChannel28144V.CreateWpfBaseChannelInfo(channelInfo, _ChannelParamList);
                ShowChannels.Add(channel1);
            }
            InitUI();
        }

        public override void SetHeaderDetail()
        {
            // With no rows the header keeps its old values, and the return also keeps the code
            // below from reading ShowChannels[0].
            if (ShowChannels.Count == 0) return;

            // With several rows selected, WPF's SelectedItem is the first one selected, so the
            // header shows that row's values.
            WpfChannel28144V clickedChannel = null;
            if (datagrid.SelectedItem == null)
                clickedChannel = ShowChannels[0] as WpfChannel28144V;
            else
                clickedChannel = datagrid.SelectedItem as WpfChannel28144V;

            // Item sources are assigned before any SelectedItem below, so each selection can match
            // an entry in its list.
            cmbWizardMode.ItemsSource = clickedChannel.WizardModeItems;
            cmbFTYPEHeader.ItemsSource = clickedChannel.FTYPEItems;
            cmbBYPHeader.ItemsSource = clickedChannel.BYPItems;
            cmbCPLHeader.ItemsSource = clickedChannel.CPLItems;
            cmbPRGHeader.ItemsSource = clickedChannel.PRGItems;
            cmbREQHeader.ItemsSource = clickedChannel.REQItems;
            cmbBalMode.ItemsSource = clickedChannel.BalModeItems;
            cmbBalMode.SelectedItem = clickedChannel.BalMode;
            // In balance mode the stored range is a number that is mapped to a label: "10" becomes
            // EXC/2, and anything else becomes EXC/32. In suppression mode the stored string is
            // selected as it is.
            if (clickedChannel.BalMode.Contains(BAL_STRING))
            {
                tbBalMode.Text = MultiLanguage.GetText(52530);
                cmbBalOrSupRange.ItemsSource = clickedChannel.BalRangeItems;
                String strBalRange;
                if (clickedChannel.SupOrBalRange == "10")
                {
                    strBalRange = EXC2;
                }
                else
                {
                    strBalRange = EXC32;
                }
                cmbBalOrSupRange.SelectedItem = strBalRange;
            }
            else
            {
                tbBalMode.Text = MultiLanguage.GetText(52529);
                cmbBalOrSupRange.ItemsSource = clickedChannel.SupRangeItems;
                cmbBalOrSupRange.SelectedItem = clickedChannel.SupOrBalRange;
            }

            // WizardMode, PRG and REQ are set through Text rather than SelectedItem.
            cmbWizardMode.Text = clickedChannel.WizardMode;
            tbEXCHeader.Text = clickedChannel.EXC.ToString();
            tbGainHeader.Text = clickedChannel.Gain.ToString();
            tbFSINHeader.Text = clickedChannel.FSIN.ToString();
            tbFSOUTHeader.Text = clickedChannel.FSOUT.ToString();
            tbSENHeader.Text = clickedChannel.SEN.ToString();

            cmbFTYPEHeader.SelectedItem = clickedChannel.FTYPE;
            tbFCHeader.Text = clickedChannel.FC.ToString();
            cmbBYPHeader.SelectedItem = clickedChannel.BYP;
            cmbCPLHeader.SelectedItem = clickedChannel.CPL;
            cmbPRGHeader.Text = clickedChannel.PRG;
            tbPOGHeader.Text = clickedChannel.POG.ToString();
            cmbREQHeader.Text = clickedChannel.REQ;
            tbACTHeader.Text = clickedChannel.ACT.ToString();

        }

        /// <summary>
        /// DelEvent must run before SetHeaderDetail, or assigning SelectedItem and Text would fire
        /// the change handlers and write values back through ModifyParam. Removing handlers that
        /// are not attached does nothing, so calling InitUI again does not attach them twice.
        /// </summary>
        public override void InitUI()
        {
            DelEvent();
            SetHeaderDetail();
            AddEvent();
        }

        /// <summary>
        /// Keep this list in step with DelEvent. A handler added here but not removed there would
        /// be attached once more on every InitUI call and then run several times per edit.
        /// </summary>
        public override void AddEvent()
        {
            cmbWizardMode.SelectionChanged += cmbWizardMode_SelectionChanged;
            cmbBalMode.SelectionChanged += cmbBalMode_SelectionChanged;
            cmbBalOrSupRange.SelectionChanged += cmbBalOrSupRange_SelectionChanged;

            tbFSINHeader.LostFocus += tbFSINHeader_LostFocus;
            tbFSINHeader.KeyDown += tbFSINHeader_KeyDown;
            tbEXCHeader.LostFocus += tbEXCHeader_LostFocus;
            tbEXCHeader.KeyDown += tbEXCHeader_KeyDown;
            tbGainHeader.LostFocus += tbGainHeader_LostFocus;
            tbGainHeader.KeyDown += tbGainHeader_KeyDown;
            tbFSOUTHeader.LostFocus += tbFSOUTHeader_LostFocus;
            tbFSOUTHeader.KeyDown += tbFSOUTHeader_KeyDown;
            tbSENHeader.LostFocus += tbSENHeader_LostFocus;
            tbSENHeader.KeyDown += tbSENHeader_KeyDown;
            cmbFTYPEHeader.SelectionChanged += cmbFTYPEHeader_SelectionChanged;
            tbFCHeader.LostFocus += tbFCHeader_LostFocus;
            tbFCHeader.KeyDown += tbFCHeader_KeyDown;
            cmbBYPHeader.SelectionChanged += cmbBYPHeader_SelectionChanged;
            cmbCPLHeader.SelectionChanged += cmbCPLHeader_SelectionChanged;
            cmbPRGHeader.SelectionChanged += cmbPRGHeader_SelectionChanged;
            tbPOGHeader.LostFocus += tbPOGHeader_LostFocus;
            tbPOGHeader.KeyDown += tbPOGHeader_KeyDown;
            cmbREQHeader.SelectionChanged += cmbREQHeader_SelectionChanged;
            tbACTHeader.LostFocus += tbACTHeader_LostFocus;
            tbACTHeader.KeyDown += tbACTHeader_KeyDown;
        }

        public override void DelEvent()
        {
            cmbWizardMode.SelectionChanged -= cmbWizardMode_SelectionChanged;
            cmbBalMode.SelectionChanged -= cmbBalMode_SelectionChanged;
            cmbBalOrSupRange.SelectionChanged -= cmbBalOrSupRange_SelectionChanged;

            tbFSINHeader.LostFocus -= tbFSINHeader_LostFocus;
            tbFSINHeader.KeyDown -= tbFSINHeader_KeyDown;
            tbEXCHeader.LostFocus -= tbEXCHeader_LostFocus;
            tbEXCHeader.KeyDown -= tbEXCHeader_KeyDown;
            tbGainHeader.LostFocus -= tbGainHeader_LostFocus;
            tbGainHeader.KeyDown -= tbGainHeader_KeyDown;
            tbFSOUTHeader.LostFocus -= tbFSOUTHeader_LostFocus;
            tbFSOUTHeader.KeyDown -= tbFSOUTHeader_KeyDown;
            tbSENHeader.LostFocus -= tbSENHeader_LostFocus;
            tbSENHeader.KeyDown -= tbSENHeader_KeyDown;
            cmbFTYPEHeader.SelectionChanged -= cmbFTYPEHeader_SelectionChanged;
            tbFCHeader.LostFocus -= tbFCHeader_LostFocus;
            tbFCHeader.KeyDown -= tbFCHeader_KeyDown;
            cmbBYPHeader.SelectionChanged -= cmbBYPHeader_SelectionChanged;
            cmbCPLHeader.SelectionChanged -= cmbCPLHeader_SelectionChanged;
            cmbPRGHeader.SelectionChanged -= cmbPRGHeader_SelectionChanged;
            tbPOGHeader.LostFocus -= tbPOGHeader_LostFocus;
            tbPOGHeader.KeyDown -= tbPOGHeader_KeyDown;
            cmbREQHeader.SelectionChanged -= cmbREQHeader_SelectionChanged;
            tbACTHeader.LostFocus -= tbACTHeader_LostFocus;
            tbACTHeader.KeyDown -= tbACTHeader_KeyDown;
        }

        /// <summary>
        /// The new mode is compared with the first row's BalMode, not with the selected rows. When
        /// it differs, it is written to every row in ShowChannels, whatever is selected.
        /// </summary>
        private void cmbBalMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            WpfChannel28144V firstSelectedChannel = ShowChannels[0] as WpfChannel28144V;

            String balMode = combox.SelectedItem.ToString();

            if (balMode == firstSelectedChannel.BalMode) return;

            ModifyParam(ParamName.BAL_MODE, balMode, ShowChannels.ToList());

            // The range handler is detached while its ItemsSource and selection are replaced.
            // Otherwise the reset would fire cmbBalOrSupRange_SelectionChanged and write
            // BAL_OFFSET again.
            cmbBalOrSupRange.SelectionChanged -= cmbBalOrSupRange_SelectionChanged;
            if (cmbBalMode.SelectedItem.ToString().Contains(BAL_STRING))
            {
                tbBalMode.Text = MultiLanguage.GetText(52530);
                cmbBalOrSupRange.ItemsSource = firstSelectedChannel.BalRangeItems;
                String strBalRange;
                if (firstSelectedChannel.SupOrBalRange == "10")
                {
                    strBalRange = EXC2;
                }
                else
                {
                    strBalRange = EXC32;
                }
                cmbBalOrSupRange.SelectedItem = strBalRange;
            }
            else
            {
                tbBalMode.Text = MultiLanguage.GetText(52529);
                cmbBalOrSupRange.ItemsSource = firstSelectedChannel.SupRangeItems;
                cmbBalOrSupRange.SelectedItem = firstSelectedChannel.SupOrBalRange;
            }
            cmbBalOrSupRange.SelectionChanged += cmbBalOrSupRange_SelectionChanged;
        }

        /// <summary>
        /// The chosen range is written to all rows under BAL_OFFSET in either mode, but only when
        /// it differs from the first row's SupOrBalRange.
        /// </summary>
        private void cmbBalOrSupRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            WpfChannel28144V firstSelectedChannel = ShowChannels[0] as WpfChannel28144V;
            String balOrSupStrValue = combox.SelectedItem.ToString();

            // In balance mode the label is turned back into the stored value: EXC/32 gives
            // "0.625", and any other label gives "10". For example, picking EXC/2 while the first
            // row holds "0.625" writes "10" to every row.
            if (cmbBalMode.SelectedItem.ToString().Contains(BAL_STRING))
            {
                String balValue;
                if (balOrSupStrValue == EXC32)
                {
                    balValue = "0.625";
                }
                else
                {
                    balValue = "10";
                }

                if (balValue != firstSelectedChannel.SupOrBalRange)
                    ModifyParam(ParamName.BAL_OFFSET, balValue, ShowChannels.ToList());
            }
            else
            {
                // In suppression mode the selected item's text is stored unchanged.
                if (balOrSupStrValue != firstSelectedChannel.SupOrBalRange)
                    ModifyParam(ParamName.BAL_OFFSET, balOrSupStrValue, ShowChannels.ToList());
            }
        }

        /// <summary>
        /// Edits to one row's EXC cell. The row is taken from the text box's DataContext. A number
        /// that differs from the stored m_fltEXC is written to that row only, and an equal number
        /// writes nothing.
        /// </summary>
        public void tbEXC_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            var wpfChannel28144V = textBox.DataContext as WpfChannel28144V;
            var chnParam = wpfChannel28144V.m_ChannelInfo28000.m_pChannelParam as ChannelParam28144V;
            string strNew = (sender as System.Windows.Controls.TextBox).Text;

            float Num;
            bool isNum = float.TryParse(strNew, out Num);

            if (isNum)
            {
                if (chnParam.m_fltEXC != Num)
                {
                    ModifyParam(ParamName.EXC_VOLTAGE, strNew, wpfChannel28144V);
                }
            }
            else
            {
                // Text that does not parse makes the row take back the stored EXC value, so the
                // bad entry is dropped.
                wpfChannel28144V.EXC = chnParam.m_fltEXC;
            }

        }

        /// <summary>
        /// Enter commits the value the same way as leaving the field. The KeyEventArgs is passed on
        /// as RoutedEventArgs.
        /// </summary>
        public void tbEXC_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbEXC_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The header version applies the text to GetSelectedChannels without comparing it with
        /// current values. Text that does not parse is ignored and is not reset.
        /// </summary>
        public void tbEXCHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;

            string strNew = (sender as System.Windows.Controls.TextBox).Text;

            float Num;
            bool isNum = float.TryParse(textBox.Text, out Num);
            if (isNum)
            {
                ModifyParam(ParamName.EXC_VOLTAGE, strNew, GetSelectedChannels());
            }
        }

        public void tbEXCHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbEXCHeader_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as tbEXC_LostFocus, applied to SupOrBalValue and written under
        /// IMMITTANCE_SUP_BAL for the row under edit.
        /// </summary>
        public void tbSupOrBalValue_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            var wpfChannel28144V = textBox.DataContext as WpfChannel28144V;
            var chnParam = wpfChannel28144V.m_ChannelInfo28000.m_pChannelParam as ChannelParam28144V;
            string strNew = (sender as System.Windows.Controls.TextBox).Text;

            float Num;
            bool isNum = float.TryParse(textBox.Text, out Num);

            if (isNum)
            {
                if (chnParam.m_fltSupOrBalValue != Num)
                {
                    ModifyParam(ParamName.IMMITTANCE_SUP_BAL, strNew, wpfChannel28144V);
                }
            }
            else
            {
                // A value that does not parse is replaced by the stored m_fltSupOrBalValue.
                wpfChannel28144V.SupOrBalValue = chnParam.m_fltSupOrBalValue;
            }

        }

        public void tbSupOrBalValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbSupOrBalValue_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Header edit for IMMITTANCE_SUP_BAL, applied to the selected rows, or to all rows when
        /// none is selected. Text that does not parse is left as it is.
        /// </summary>
        public void tbSupOrBalValueHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            string strNew = (sender as System.Windows.Controls.TextBox).Text;

            float Num;
            bool isNum = float.TryParse(strNew, out Num);

            if (isNum)
            {
                ModifyParam(ParamName.IMMITTANCE_SUP_BAL, strNew, GetSelectedChannels());
            }
        }

        /// <summary>
        /// Enter in the header field commits the same way as losing focus.
        /// </summary>
        public void tbSupOrBalValueHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbSupOrBalValueHeader_LostFocus(sender, e);
            }
        }

        #endregion

        /// <summary>
        /// The header handlers use this to decide which channels they change. With nothing selected
        /// every row is returned, so a header edit applies to all channels. Otherwise the selected
        /// items are returned in the grid's selection order.
        /// </summary>
        public override List<WpfBaseChannelInfo> GetSelectedChannels()
        {
            if (datagrid.SelectedItems.Count == 0)
            {
                return ShowChannels.ToList();
            }
            List<WpfBaseChannelInfo> lst = new List<WpfBaseChannelInfo>();
            foreach (object item in datagrid.SelectedItems)
            {
                lst.Add(item as WpfBaseChannelInfo);
            }
            return lst;
        }
    }
}
