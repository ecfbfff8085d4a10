/*
 * Builds a chart settings panel whose column count and check boxes forward their events to a
 * shared ParamControlUtil, and fills those controls from values queried on
 * ParamCtrlUtil.ParamChat. ParamCtrlUtil must be assigned before AddEvents or ReloadParam runs.
 * Hosts call HideCtrl or SetupForUncommonChat to switch the panel between its line detach and same
 * X/Y coordinate mode and its caption mode. ReloadParam reads a different set of values depending
 * on which mode the caption box's visibility shows, while ShowDetail and DisposeControl attach and
 * detach the caption box's own handlers that show or collapse the description box.
 */
namespace ViewControl
{
    using System.Windows;
    using System.Windows.Controls;
    using Display;
    using FenbeVel;

    /// <summary>
    /// CommonSetup.xaml 的交互逻辑
    /// </summary>
    public partial class CommonSetup : UserControl
    {
        /// <summary>
        /// Names the controls a host may ask HideCtrl to collapse; only LineDetach, SameXCoord and
        /// SameYCoord act on this panel, and every other member falls through to the default
        /// branch.
        /// </summary>
        public enum CtrlType
        {
            /// <summary>
            /// 同步属性
            /// </summary>
            Sync = 0,

            /// <summary>
            /// 列数
            /// </summary>
            ColumnCount = 1,

            /// <summary>
            /// 线条分离处理
            /// </summary>
            LineDetach = 2,

            /// <summary>
            /// X轴相同
            /// </summary>
            SameXCoord = 3,

            /// <summary>
            /// Y轴相同
            /// </summary>
            SameYCoord = 4,

            /// <summary>
            /// 上次尺寸、窗口移动、帮助文件（本面板无此项，HideCtrl不做处理）
            /// </summary>
            LastSize = 5,
            WinMove = 6,
            HelpFile = 7,

            /// <summary>
            /// 显示实时、绘图锚点（本面板无此项，HideCtrl不做处理）
            /// </summary>
            CT_DISPLAY_INFO = 8,
            CT_FX_INFO = 9,

            // the coupling and voltage range that OctaveAlgorithmChat's view hides: this panel holds neither, so HideCtrl leaves them
            coupling = 10,
            voltrange = 11,

            // the time display and time length that XYRecorderChat's view hides: this panel holds neither, so HideCtrl leaves them
            kTimeDisplay = 12,
            kTimeLength = 13,
            // the highlight and jump tool bars that ScatterChat's view hides: this panel holds neither, so HideCtrl leaves them
            HighlightToolBar = 14,
            JumpToolBar = 15,
         }
        /// <summary>
        /// One query object is reused for every query, so each result in m_wParam or m_lParam is
        /// read right after its QueryCmd call, before the next call overwrites it.
        /// </summary>
        QueryCommand qCmd = new QueryCommand(QUERY_CHARCTCMDID.QCmd_GETQUERYPARAM);

        /// <summary>
        /// Assigned from outside; AddEvents, DeleteEvents and ReloadParam dereference it without a
        /// null check.
        /// </summary>
        public ParamControlUtil ParamCtrlUtil;

        public CommonSetup()
        {
            InitializeComponent();
        }

        public void AddEvents()
        {
            // Each handler is wrapped in a new delegate here and in DeleteEvents; removal still
            // matches because delegates with the same target and method compare equal.
            nr_ColCount.ValueChanged += new RoutedEventHandler(ParamCtrlUtil.ColumnCount_ValueChanged);
            ckbox_SameXCoord.Click += new RoutedEventHandler(ParamCtrlUtil.SameXCoord_Click);
            ckbox_SameYCoord.Click += new RoutedEventHandler(ParamCtrlUtil.SameYCoord_Click);
            ckbox_Sync.Click += new RoutedEventHandler(ParamCtrlUtil.SyncAttribute_Click);
            ckbox_LineDetach.Click += new RoutedEventHandler(ParamCtrlUtil.LineDetach_Click);
            // Line detach gets two handlers, invoked in the order added: ParamCtrlUtil's first,
            // then Click_Reload, which rereads the panel after it.
            ckbox_LineDetach.Click += new RoutedEventHandler(this.Click_Reload);
            ckbox_Caption.Click += new RoutedEventHandler(this.Click_Caption);
            ckbox_Discription.Click += new RoutedEventHandler(ParamCtrlUtil.Discription_Click);
        }

        public void DeleteEvents()
        {
            nr_ColCount.ValueChanged -= new RoutedEventHandler(ParamCtrlUtil.ColumnCount_ValueChanged);
            ckbox_SameXCoord.Click -= new RoutedEventHandler(ParamCtrlUtil.SameXCoord_Click);
            ckbox_SameYCoord.Click -= new RoutedEventHandler(ParamCtrlUtil.SameYCoord_Click);
            ckbox_Sync.Click -= new RoutedEventHandler(ParamCtrlUtil.SyncAttribute_Click);
            ckbox_LineDetach.Click -= new RoutedEventHandler(ParamCtrlUtil.LineDetach_Click);
            ckbox_LineDetach.Click -= new RoutedEventHandler(this.Click_Reload);
            ckbox_Caption.Click -= new RoutedEventHandler(this.Click_Caption);
            ckbox_Discription.Click -= new RoutedEventHandler(ParamCtrlUtil.Discription_Click);
        }

        public void Click_Reload(object sender, RoutedEventArgs e)
        {
            // Handlers stay detached while ReloadParam writes the controls, so the values it sets
            // are not sent back through ParamCtrlUtil, and are attached again afterwards.
            DeleteEvents();
            ReloadParam();
            AddEvents();
        }

        public void Click_Caption(object sender, RoutedEventArgs e)
        {
            ParamCtrlUtil.Caption_Click(sender, e);
        }

        public void ReloadParam()
        {
            // Without a chart there is nothing to query, and the controls keep their current
            // values.
            if (ParamCtrlUtil.ParamChat == null)
                return;
            ExtFun.QueryCmd(ParamCtrlUtil.ParamChat, qCmd, 2, 'C', null);
            // The maximum changes only when the query put an int in m_lParam; otherwise the
            // previous maximum stays.
            if (qCmd.m_lParam is int)
                nr_ColCount.MaxValue = (int)qCmd.m_lParam;
            nr_ColCount.Value = (int)qCmd.m_wParam;
            // A collapsed caption box means the panel is in its default mode, so the three layout
            // check boxes are read; after SetupForUncommonChat the caption box is visible and only
            // its own state is read.
            if (ckbox_Caption.Visibility == Visibility.Collapsed)
            {
                ExtFun.QueryCmd(ParamCtrlUtil.ParamChat, qCmd, 10, null, null);
                ckbox_LineDetach.IsChecked = (bool)qCmd.m_wParam;
                ExtFun.QueryCmd(ParamCtrlUtil.ParamChat, qCmd, 12, null, null);
                ckbox_SameXCoord.IsChecked = (bool)qCmd.m_wParam;
                ExtFun.QueryCmd(ParamCtrlUtil.ParamChat, qCmd, 11, null, null);
                ckbox_SameYCoord.IsChecked = (bool)qCmd.m_wParam;
            }
            else
            {
                ExtFun.QueryCmd(ParamCtrlUtil.ParamChat, qCmd, 57, null, null);
                ckbox_Caption.IsChecked = (bool)qCmd.m_wParam;
            }
        }

        /// <summary>
        /// Only collapses controls; nothing here makes one visible again.
        /// </summary>
        public void HideCtrl(CtrlType ct)
        {
            switch (ct)
            {
                case CtrlType.LineDetach:
                    ckbox_LineDetach.Visibility = Visibility.Collapsed;
                    break;

                case CtrlType.SameXCoord:
                    ckbox_SameXCoord.Visibility = Visibility.Collapsed;
                    break;

                case CtrlType.SameYCoord:
                    ckbox_SameYCoord.Visibility = Visibility.Collapsed;
                    break;

                default:
                    break;
            }
        }

        public void SetupForUncommonChat(bool isExponential = false)
        {
            HideCtrl(CtrlType.LineDetach);
            HideCtrl(CtrlType.SameXCoord);
            HideCtrl(CtrlType.SameYCoord);
            // Line detach is switched on even though its box is now hidden.
            ckbox_LineDetach.IsChecked = true;
            tbcolcount.Visibility = Visibility.Visible;
            nr_ColCount.Visibility = Visibility.Visible;
            ckbox_Caption.Visibility = Visibility.Visible;
            // In exponential mode the column count may go down to zero and is preset to 8.
            if (isExponential)
            {
                nr_ColCount.IsExponential = isExponential;
                nr_ColCount.MinValue = 0;
                nr_ColCount.Value = 8;
            }
        }

        public void ShowDetail()
        {
            // Checked only ever shows the description box, while Click also collapses it when the
            // box is cleared, so both are attached to cover a programmatic check and a user
            // toggle.
            ckbox_Caption.Checked += Tital_Checked;
            ckbox_Caption.Click += new RoutedEventHandler(Tital_Click);
        }

        public void Tital_Checked(object sender, RoutedEventArgs e)
        {
            ckbox_Discription.Visibility = Visibility.Visible;
        }

        public void Tital_Click(object sender, RoutedEventArgs e)
        {
            if (ckbox_Caption.IsChecked == true)
                ckbox_Discription.Visibility = Visibility.Visible;
            else
                ckbox_Discription.Visibility = Visibility.Collapsed;
        }

        public void DisposeControl()
        {
            ckbox_Caption.Checked -= Tital_Checked;
            ckbox_Caption.Click -= Tital_Click;
        }
    }
}
