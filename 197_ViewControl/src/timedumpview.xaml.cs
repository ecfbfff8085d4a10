/*
 * Parameter panel for a time-dump chart. SetChat binds a chat and its TimeDumpControl, shares one
 * ParamControlUtil with the setup sub-control, and then calls ReloadParam. ReloadParam writes the
 * current settings into the child controls. Event handlers are detached before that refresh and
 * reattached after it, so writing values into the controls is not routed to the util's change
 * handlers. The calculate button and AutoReCal forward to the bound control's AutoCal.
 */
namespace ViewControl {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using FenbeVel;
    using Display;
    
    
    /// <summary>
    /// TimeDumpView
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TimeDumpView : System.Windows.Controls.UserControl, ViewControl.IParamControl, System.Windows.Markup.IComponentConnector {

        private Chat chat;
        
        private ParamControlUtil pcUtil;

        private TimeDumpControl m_Control;

        public TimeDumpView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 매개 변수 컨트롤을 가져오는 메소드
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetParamControl() { return this; }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;

            // The cast yields null when the control is not a TimeDumpControl, and AutoReCal then
            // does nothing.
            m_Control = control as TimeDumpControl;

            // The util is created once and reused, so later SetChat calls only rebind the chat.
            if (pcUtil == null)
                pcUtil = new ParamControlUtil();
            pcUtil.SetChat(chat);

            commonSetup.ParamCtrlUtil = pcUtil;

            commonCurStat.SetChat(chat);

            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }
        
        public CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }

        private void ReloadParam()
        {
            // Without a chat there is nothing to load, and the controls keep their values.
            if (null == chat)
                return;

            // Detaching first keeps the values written below from reaching the pcUtil change
            // handlers.
            DeleteEvents();

            commonCurStat.ShowHideStat();
            commonSetup.ReloadParam();
            commonCurStat.SetCurStatTypes();

            pcUtil.SetXDotLen(nr_XDotLen); pcUtil.SetYDotLen(nr_YDotLen);

            pcUtil.SetXCalType(cmb_XCalType);
            pcUtil.SetEventShow(ckbox_EventShow);
            AXISX_FORMAT_TYPE eFormatType = pcUtil.GetXAxisEditType();
            // Each radio button is checked only for its own format type, so for any other type
            // both stay unchecked.
            rb_XAxisEdit1.IsChecked = (eFormatType == AXISX_FORMAT_TYPE.SECOND);
            rb_XAxisEdit2.IsChecked = (eFormatType == AXISX_FORMAT_TYPE.FULLTIME);

            // Reattaching at the end also stops handlers from piling up, because every reload
            // detaches before it adds.
            AddEvents();
        }

        // 자료 재 계산 호출
        private void AutoReCal()
        {
            if (m_Control != null)
                m_Control.AutoCal();
        }

        /// <summary>
        /// Event를 추가
        /// </summary>
        private void AddEvents()
        {
            commonSetup.AddEvents();

            commonCurStat.AddEvents();
            
            rb_XAxisEdit1.Click += new RoutedEventHandler(pcUtil.XAxisEditType_Click);
            rb_XAxisEdit2.Click += new RoutedEventHandler(pcUtil.XAxisEditType_Click);

            nr_YDotLen.ValueChanged += new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);

            btCal.Click += new RoutedEventHandler(btCal_Click);

            ckbox_EventShow.Click += new RoutedEventHandler(pcUtil.EventShow_Click);

            cmb_XCalType.SelectionChanged += new SelectionChangedEventHandler(pcUtil.XCalType_SelectionChanged);
            nr_XDotLen.ValueChanged += new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);

        }

        public void btCal_Click(object sender, RoutedEventArgs e)
        {
            AutoReCal();
        }

        /// <summary>
        /// Event 제거
        /// </summary>
        private void DeleteEvents()
        {
            // Before the first SetChat no handlers were attached and pcUtil is null, so there is
            // nothing to remove.
            if (null == pcUtil)
                return;

            commonSetup.DeleteEvents();

            commonCurStat.DeleteEvents();
            
            // Removing works with a fresh delegate because delegates compare equal when their
            // target and method match, which here is the same pcUtil instance.
            rb_XAxisEdit1.Click -= new RoutedEventHandler(pcUtil.XAxisEditType_Click);
            rb_XAxisEdit2.Click -= new RoutedEventHandler(pcUtil.XAxisEditType_Click);

            nr_YDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);

            btCal.Click -= new RoutedEventHandler(btCal_Click);

            ckbox_EventShow.Click -= new RoutedEventHandler(pcUtil.EventShow_Click);

            cmb_XCalType.SelectionChanged -= new SelectionChangedEventHandler(pcUtil.XCalType_SelectionChanged);
            nr_XDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
        }

        public void DisposeControl()
        {
            // Only detaches handlers; the chat, control and util references are kept.
            DeleteEvents();
        }

        public void AddChildControl(UserControl control)
        {
            TabItem ti = new TabItem();
            // The tab header shows whatever object the child control carries in its Tag.
            ti.Header = control.Tag;
            ti.Content = control;
            ti.Style = (Application.Current.Resources["{StaticResource DHTabItemViewStyle}"] as System.Windows.Style);

            tabControl.Items.Add(ti);
        }

        /// <summary>
        /// 파라미터 변경시 재로딩해 주는 함수
        /// </summary>
        public void ResetParam()
        {
            // Detaches, reloads and reattaches handlers through the same path SetChat uses.
            ReloadParam();
        }

        /// <summary>
        /// Event를 Display
        /// </summary>
        private void SetDisplay()
        {
            tabitem_setup.Header = ObdeVio.MultiLanguage.GetText(751);
            ti_CurStat.Header = ObdeVio.MultiLanguage.GetText(753);

            tbType.Text = ObdeVio.MultiLanguage.GetText(222);
            ckbox_EventShow.Content = ObdeVio.MultiLanguage.GetText(799);
        }
    }
}
