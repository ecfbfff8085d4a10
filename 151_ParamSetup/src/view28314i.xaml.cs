/*
 * Shows and edits the per-channel parameters of one channel model in a WPF grid, with a row of
 * header controls that apply a value to many channels at once. SetParam wraps each incoming
 * ChannelInfo28000 in a WpfChannel28314I row inside ShowChannels, binds that collection to the
 * grid, and then calls InitUI. InitUI fills the header controls from the selected row, or from the
 * first row, while the header handlers are detached. A header combo change is written through
 * ModifyParam to every channel that GetSelectedChannels returns. A per-row combo change is written
 * only to the row in that combo's DataContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Channel;
using Common;
using AnalysisInterface;

namespace ParamSetup
{
    /// <summary>
    /// View28314I.xaml 的交互逻辑
    /// </summary>
    public partial class View28314I : BaseView
    {
        /// <summary>
        /// InitializeComponent builds the controls from the XAML, and every control referenced
        /// below is null until it has run.
        /// </summary>
        public View28314I()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call runs first so its state is in place before the rows are rebuilt: one
        /// WpfChannel28314I per element of lstChn, in input order. An empty lstChn leaves an empty
        /// grid, and SetHeaderDetail then returns without touching the header.
        /// </summary>
        public override void SetParam(List<ChannelInfo28000> lstChn, List<ChannelParamList28000> _ChannelParamList, IPFIControl _IPFIControl)
        {
            base.SetParam(lstChn, _ChannelParamList, _IPFIControl);

            // The same ShowChannels collection is bound on every call and then refilled in place,
            // so no new list object is created.
            datagrid.ItemsSource = ShowChannels;
            ShowChannels.Clear();
            foreach (var obj in lstChn)
            {
                var newchn = WpfChannel28314I.CreateWpfBaseChannelInfo(obj, _ChannelParamList);
                ShowChannels.Add(newchn);
            }
            // The header is refreshed only after all rows exist, because SetHeaderDetail reads
            // ShowChannels[0] when nothing is selected.
            InitUI();
        }

        /// <summary>
        /// Copies one row's values into the header controls: the grid's SelectedItem if set,
        /// otherwise the first row. With several rows selected, SelectedItem is only one of them,
        /// so the header shows a single channel's values.
        /// </summary>
        public override void SetHeaderDetail()
        {
            if (ShowChannels.Count == 0) { return; }
            WpfChannel28314I chn = null;
            if (datagrid.SelectedItem == null) { chn = ShowChannels[0] as WpfChannel28314I; }
            else { chn = datagrid.SelectedItem as WpfChannel28314I; }

            // Each combo gets its item list before its SelectedItem is assigned, so the selection
            // can match an entry of that channel's list.
            cmbWizardMode.ItemsSource = chn.WizardModeItems;
            cmbFTYPEHeader.ItemsSource = chn.FTYPEItems;
            cmbBYPHeader.ItemsSource = chn.BYPItems;
            cmbCPLHeader.ItemsSource = chn.CPLItems;
            cmbPRGHeader.ItemsSource = chn.PRGItems;
            cmbREQHeader.ItemsSource = chn.REQItems;
            cmbIEPEHeader.ItemsSource = chn.IEPEItems;
            cmbInputConfigHeader.ItemsSource = chn.InputConfigItems;

            cmbWizardMode.SelectedItem = chn.WizardMode;
            tbFSINHeader.Text = chn.FSIN.ToString();
            tbGainHeader.Text = chn.Gain.ToString();
            tbFSOUTHeader.Text = chn.FSOUT.ToString();
            tbSENHeader.Text = chn.SEN.ToString();
            // IEPE and InputConfig are selected through their string form, so they match only if
            // the item list holds the same text.
            cmbIEPEHeader.SelectedItem = chn.IEPE.ToString();
            cmbInputConfigHeader.SelectedItem = chn.InputConfig.ToString();
            cmbFTYPEHeader.SelectedItem = chn.FTYPE;
            tbFCHeader.Text = chn.FC.ToString();
            cmbBYPHeader.SelectedItem = chn.BYP;
            cmbCPLHeader.SelectedItem = chn.CPL;
            cmbPRGHeader.SelectedItem = chn.PRG;
            tbPOGHeader.Text = chn.POG.ToString();
            cmbREQHeader.SelectedItem = chn.REQ;
            tbACTHeader.Text = chn.ACT.ToString();
        }

        /// <summary>
        /// The order matters: the handlers are removed first so that the programmatic Text and
        /// SelectedItem assignments in SetHeaderDetail do not raise SelectionChanged. Otherwise
        /// those events would push the displayed values back to channels through ModifyParam. The
        /// handlers are then reattached.
        /// </summary>
        public override void InitUI()
        {
            DelEvent();
            SetHeaderDetail();
            AddEvent();
        }

        /// <summary>
        /// Text boxes get both LostFocus and KeyDown, and combos get SelectionChanged. Any control
        /// added here must also be removed in DelEvent, or InitUI would subscribe it again on each
        /// call.
        /// </summary>
        public override void AddEvent()
        {
            this.cmbWizardMode.SelectionChanged += new SelectionChangedEventHandler(cmbWizardMode_SelectionChanged);

            this.tbFSINHeader.LostFocus += new RoutedEventHandler(tbFSINHeader_LostFocus);
            this.tbFSINHeader.KeyDown += new KeyEventHandler(tbFSINHeader_KeyDown);

            this.tbGainHeader.LostFocus += new RoutedEventHandler(tbGainHeader_LostFocus);
            this.tbGainHeader.KeyDown += new KeyEventHandler(tbGainHeader_KeyDown);

            this.tbFSOUTHeader.LostFocus += new RoutedEventHandler(tbFSOUTHeader_LostFocus);
            this.tbFSOUTHeader.KeyDown += new KeyEventHandler(tbFSOUTHeader_KeyDown);

            this.tbSENHeader.LostFocus += new RoutedEventHandler(tbSENHeader_LostFocus);
            this.tbSENHeader.KeyDown += new KeyEventHandler(tbSENHeader_KeyDown);

            this.cmbIEPEHeader.SelectionChanged += new SelectionChangedEventHandler(cmbIEPEHeader_SelectionChanged);
            this.cmbInputConfigHeader.SelectionChanged += new SelectionChangedEventHandler(cmbInputConfigHeader_SelectionChanged);

            this.cmbFTYPEHeader.SelectionChanged += new SelectionChangedEventHandler(cmbFTYPEHeader_SelectionChanged);

            this.tbFCHeader.LostFocus += new RoutedEventHandler(tbFCHeader_LostFocus);
            this.tbFCHeader.KeyDown += new KeyEventHandler(tbFCHeader_KeyDown);

            this.cmbBYPHeader.SelectionChanged += new SelectionChangedEventHandler(cmbBYPHeader_SelectionChanged);
            this.cmbCPLHeader.SelectionChanged += new SelectionChangedEventHandler(cmbCPLHeader_SelectionChanged);
            this.cmbPRGHeader.SelectionChanged += new SelectionChangedEventHandler(cmbPRGHeader_SelectionChanged);

            this.tbPOGHeader.LostFocus += new RoutedEventHandler(tbPOGHeader_LostFocus);
            this.tbPOGHeader.KeyDown += new KeyEventHandler(tbPOGHeader_KeyDown);

            this.cmbREQHeader.SelectionChanged += new SelectionChangedEventHandler(cmbREQHeader_SelectionChanged);

            this.tbACTHeader.LostFocus += new RoutedEventHandler(tbACTHeader_LostFocus);
            this.tbACTHeader.KeyDown += new KeyEventHandler(tbACTHeader_KeyDown);
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal by target and method.
        /// Removing a handler that is not attached does nothing, so InitUI can call this before the
        /// first AddEvent.
        /// </summary>
        public override void DelEvent()
        {
            this.cmbWizardMode.SelectionChanged -= new SelectionChangedEventHandler(cmbWizardMode_SelectionChanged);

            this.tbFSINHeader.LostFocus -= new RoutedEventHandler(tbFSINHeader_LostFocus);
            this.tbFSINHeader.KeyDown -= new KeyEventHandler(tbFSINHeader_KeyDown);

            this.tbGainHeader.LostFocus -= new RoutedEventHandler(tbGainHeader_LostFocus);
            this.tbGainHeader.KeyDown -= new KeyEventHandler(tbGainHeader_KeyDown);

            this.tbFSOUTHeader.LostFocus -= new RoutedEventHandler(tbFSOUTHeader_LostFocus);
            this.tbFSOUTHeader.KeyDown -= new KeyEventHandler(tbFSOUTHeader_KeyDown);

            this.tbSENHeader.LostFocus -= new RoutedEventHandler(tbSENHeader_LostFocus);
            this.tbSENHeader.KeyDown -= new KeyEventHandler(tbSENHeader_KeyDown);

            this.cmbIEPEHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbIEPEHeader_SelectionChanged);
            this.cmbInputConfigHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbInputConfigHeader_SelectionChanged);

            this.cmbFTYPEHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbFTYPEHeader_SelectionChanged);

            this.tbFCHeader.LostFocus -= new RoutedEventHandler(tbFCHeader_LostFocus);
            this.tbFCHeader.KeyDown -= new KeyEventHandler(tbFCHeader_KeyDown);

            this.cmbBYPHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbBYPHeader_SelectionChanged);
            this.cmbCPLHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbCPLHeader_SelectionChanged);
            this.cmbPRGHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbPRGHeader_SelectionChanged);

            this.tbPOGHeader.LostFocus -= new RoutedEventHandler(tbPOGHeader_LostFocus);
            this.tbPOGHeader.KeyDown -= new KeyEventHandler(tbPOGHeader_KeyDown);

            this.cmbREQHeader.SelectionChanged -= new SelectionChangedEventHandler(cmbREQHeader_SelectionChanged);

            this.tbACTHeader.LostFocus -= new RoutedEventHandler(tbACTHeader_LostFocus);
            this.tbACTHeader.KeyDown -= new KeyEventHandler(tbACTHeader_KeyDown);
        }

        #region ==== IEPE  ====

        /// <summary>
        /// Handles a combo inside a grid row, whose DataContext is that row's channel. The text is
        /// written only if it parses as a float and differs from the stored m_fltIEPE. Otherwise
        /// the row's IEPE is reset to the stored value, so the cell shows the parameter that is
        /// actually in effect.
        /// </summary>
        public void cmbIEPE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = (sender as ComboBox);
            var chn = cmb.DataContext as WpfChannel28314I;
            var param = chn.m_ChannelInfo28000.m_pChannelParam as ChannelParam28314I;

            var value = cmb.SelectedItem.ToString();
            float nVal = 0;
            // For example, with m_fltIEPE stored as 4, choosing "4" skips ModifyParam and sets
            // IEPE back to "4". Choosing "0" calls ModifyParam with "0" for this channel only.
            if (float.TryParse(value, out nVal) && param.m_fltIEPE != nVal)
            {
                ModifyParam((int)FALSETUP_PARAM28314.FALSETUP_28314_IEPE, value, chn);
            }
            else
            {
                chn.IEPE = param.m_fltIEPE.ToString();
            }
        }

        /// <summary>
        /// Unlike the per-row handler, this one does not compare against stored values. Any
        /// parseable choice is sent to all channels from GetSelectedChannels, and a choice that
        /// does not parse is ignored without reverting the combo.
        /// </summary>
        private void cmbIEPEHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = (sender as ComboBox);
            var value = cmb.SelectedItem.ToString();
            float nVal = 0;
            if (float.TryParse(value, out nVal))
            {
                ModifyParam((int)FALSETUP_PARAM28314.FALSETUP_28314_IEPE, value, GetSelectedChannels());
            }
        }
        #endregion

        #region ==== InputConfig  ====

        /// <summary>
        /// Input configuration is compared as plain text with m_strInputConfig, with no parsing.
        /// Choosing the same text only reassigns InputConfig from the stored parameter.
        /// </summary>
        public void cmbInputConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = (sender as ComboBox);
            var chn = cmb.DataContext as WpfChannel28314I;
            var param = chn.m_ChannelInfo28000.m_pChannelParam as ChannelParam28314I;

            var value = cmb.SelectedItem.ToString();
            if (param.m_strInputConfig != value)
            {
                ModifyParam((int)FALSETUP_PARAM28314.FALSETUP_28314_INPUT_CONFIG, value, chn);
            }
            else
            {
                chn.InputConfig = param.m_strInputConfig;
            }
        }

        /// <summary>
        /// Every header selection is sent to all target channels, whether or not it differs from
        /// their current configuration.
        /// </summary>
        private void cmbInputConfigHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = (sender as ComboBox);
            var value = cmb.SelectedItem.ToString();
            ModifyParam((int)FALSETUP_PARAM28314.FALSETUP_28314_INPUT_CONFIG, value, GetSelectedChannels());
        }

        #endregion

        #region ==== 一些重要方法
        /// <summary>
        /// Decides which channels a header edit affects: the selected rows, or every row when none
        /// are selected.
        /// </summary>
        public override List<WpfBaseChannelInfo> GetSelectedChannels()
        {
            if (datagrid.SelectedItems.Count == 0)
            {
                // ToList returns a separate list, so later Clear or Add calls on ShowChannels do
                // not change the list a caller is iterating.
                return ShowChannels.ToList();
            }
            else
            {
                List<WpfBaseChannelInfo> temp = new List<WpfBaseChannelInfo>();
                foreach (var obj in datagrid.SelectedItems)
                {
                    // Rows are cast with as, which keeps the selection order of SelectedItems.
                    temp.Add(obj as WpfBaseChannelInfo);
                }
                return temp;
            }
        }
        #endregion
    }
}
