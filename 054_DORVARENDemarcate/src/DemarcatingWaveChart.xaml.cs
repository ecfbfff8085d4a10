/*
 * Shows live waveforms for the channels being demarcated, in a WPF window that hosts a WinForms
 * CommonPreview chart through windowsFormsHost1. The caller sets CheckListSource before the window
 * loads. Window_Loaded turns each key that resolves to an online signal into a list item, ticks
 * only the item from the first source entry, and then calls ShowChart to draw every ticked item.
 * Each checkbox click redraws the whole chart from the items' IsSelect flags. Both the load path
 * and the redraw path resolve keys to signals through the online group-channel manager and the
 * online analysis time object.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using ViewControl;

using Channel;
using PreviewControl;
using Common;
using Display;
using Algorithm;


namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定过程中表格
    /// </summary>
    public partial class DemarcatingWaveChart : Window
    {
        #region Fields
        /// <summary>
        /// Operation ID sent to the chart once, in the constructor, with the arguments -1, false
        /// and 0.
        /// </summary>
        private const int CMD_AXIS_CHANGE_MODE = 178;

        private CommonPreview _waveChart;

        /// <summary>
        /// Keys of the channels to list, set through the write-only CheckListSource property. If it
        /// is still null when the window loads, Window_Loaded returns, the list stays empty and no
        /// chart is drawn.
        /// </summary>
        private List<Channel_Key> _CheckListSource;
        #endregion

        #region Properties
        public List<Channel_Key> CheckListSource
        {
            set { _CheckListSource = value; }
        }
        #endregion

        #region Construction
        public DemarcatingWaveChart()
        {
            InitializeComponent();

            // The chart is docked to fill a Panel, and that Panel becomes the host's child, so the
            // chart resizes with the window.
            System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
            _waveChart = new CommonPreview();
            _waveChart.Dock = System.Windows.Forms.DockStyle.Fill;
            _waveChart.InitChat(null);
            panel.Controls.Add(_waveChart);
            this.windowsFormsHost1.Child = panel;

            Command command = new Command(CMD_AXIS_CHANGE_MODE, -1, false, 0);
            _waveChart.GetChat().ReceiveOperateID(command);

            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            // With two or more monitors, the window fills the working area of the second entry in
            // Screen.AllScreens. With a single monitor it keeps its default placement.
            if (screens.Length > 1) //exist additional screen
            {
                System.Drawing.Rectangle rect = screens[1].WorkingArea;
                Top = rect.Top;
                Left = rect.Left;
                Width = rect.Width;
                Height = rect.Height;
            }
        }
        #endregion

        #region Event handlers
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_CheckListSource == null)
            {
                return;
            }
            GroupChannelManage AllSelChnMgr = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
            List<ChannelCheckedItem> items = new List<ChannelCheckedItem>();
            // Id keeps the index into the source list, so Ids can skip numbers. For keys A, B and
            // C where only B and C have signals, the items get Ids 1 and 2, and neither starts
            // ticked, because only source index 0 is ticked.
            for(int i = 0; i < _CheckListSource.Count; i ++)
            {
                ChannelGroup chngroup;
                HardChannel channel;
                AllSelChnMgr.GetChannel(_CheckListSource[i], out chngroup, out channel);
                Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channel);
                if (signal != null)
                {
                    ChannelCheckedItem item = new ChannelCheckedItem();
                    item.Id = i;
                    item.Channel = _CheckListSource[i];
                    item.ChannelName = signal.GetName();
                    item.IsSelect = i == 0;
                    items.Add(item);
                }
            } 
            this.listBoxChannels.ItemsSource = items;

            // Draws the initial chart, which at this point shows at most the first channel.
            ShowChart();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from anything other than a CheckBox are ignored.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            checkBox.IsChecked = checkBox.IsChecked;
            // Redraws from the IsSelect flags of the list items; ShowChart never reads the
            // checkbox itself.
            ShowChart();
        }

        private void ShowChart()
        {
            // Lines are cleared first. A redraw with no ticked channels therefore leaves an empty
            // chart and returns before the style and scale are reapplied.
            ExtFun.SendCmd(_waveChart.GetChat(), OPERATE_ID.OPERATE_CLEAR_LINE, null, null);
            GroupChannelManage AllSelChnMgr = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
            List<Signal> lstsignal = new List<Signal>();
            for(int i = 0; i < listBoxChannels.Items.Count; i++)
            {
                ChannelCheckedItem oSelectChannel = listBoxChannels.Items[i] as ChannelCheckedItem;
                if (oSelectChannel != null && oSelectChannel.IsSelect)
                {
                    ChannelGroup chngroup;
                    HardChannel channel;
                    AllSelChnMgr.GetChannel(oSelectChannel.Channel, out chngroup, out channel);
                    Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channel);
                    lstsignal.Add(signal);
                }
            }
            if (lstsignal.Count == 0)
            {
                return;
            }
            ChartStyleParamSet oChartStyleParam = new ChartStyleParamSet();
            oChartStyleParam.SetStyle(CHART_STYLE.CS_XYT, true);
            _waveChart.GetChat().SetStyleParam(oChartStyleParam.GetStyle());
            // After each clear the steps run in this order: the CS_XYT style, then the selected
            // signals, then no cursor and Y full scale.
            _waveChart.ChangeSelectLine(lstsignal, true);
            ExtFun.SendCmd(_waveChart.GetChat(), OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, CURSOR_TYPE.CURSOR_TYPE_NONE, null);
            ExtFun.SendCmd(_waveChart.GetChat(), OPERATE_ID.OPERATE_SCALE_CHANGE, SCALE_TYPE.ST_Y_FULLSCALE, null);
        }
        #endregion
    }
}
