/*
 * Shows and edits the external start-trigger settings for the current team. Refresh reads the
 * single-shot flag, then either hides all four trigger radios or checks the radio for the stored
 * trigger type. When the start store type is 3, it shows only the types the hardware reports,
 * under their reported names. The radio and checkbox handlers write back to the instrument manager
 * only when the value actually changes. GetVisibility relies on the single-shot flag left by the
 * most recent Refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// ExtraTrig.xaml 的交互逻辑
    /// </summary>
    public partial class ExtraTrig : IParamView
    {
        /// <summary>
        /// Only InitSingleExtraTrig sets this flag, so it holds the value read during the last
        /// Refresh.
        /// </summary>
        private bool m_isSingleExtraTrig = false; //是否为单次外触发
        public ExtraTrig()
        {
            InitializeComponent();
        }

        public override void Refresh()
        {
            // Handlers are detached while the controls are set up in code. Checking the stored
            // radio below therefore does not run rbHighTrig_Checked and write the same value back.
            // AddEvent reattaches them at the end.
            RemoveEvent();
            InitSingleExtraTrig();
            int nTeamID = GetCurrentTeamId();
            //启动触发
            if (m_isSingleExtraTrig)
            {
                // In single-shot mode the stored trigger type is not read at all, and no radio is
                // shown.
                rbHighTrig.Visibility = Visibility.Hidden;
                rbLowTrig.Visibility = Visibility.Hidden;
                rbOpenTrig.Visibility = Visibility.Hidden;
                rbShortTrig.Visibility = Visibility.Hidden;
            }
            else
            {
                int iTrigType = m_InstrumentManage.GetExtraTrigType(nTeamID);//获取外出发类型
                RadioButton radio;

                // A stored type outside 0 to 3 finds no radio, so the current check state is left
                // as it is.
                if (GetTriggerRadio(iTrigType, out radio))
                {
                    radio.IsChecked = true;
                }
                int parType = m_InstrumentManage.GetStartStoreType(nTeamID);
                switch (parType)
                {
                    case 3:
                        List<Channel.ExtraTrigInfo> infoList;
                        bool isSuccess;
                        // With grouping, the supported types are queried for this team. Otherwise
                        // one list is queried for the hardware as a whole.
                        if (m_HardWareCtrl.IsUseGrouping())//组网时用下面方法
                        {
                            isSuccess = m_HardWareCtrl.GetTeamSupportExtraTrigInfo(nTeamID, out infoList);
                        }
                        else
                        {
                            isSuccess = m_HardWareCtrl.GetSupportExtraTrigInfo(out infoList);
                        }
                        if (isSuccess)
                        {
                            // All radios are hidden first, so only the reported types become
                            // visible. If the query fails, every radio keeps the visibility it
                            // already had.
                            rbHighTrig.Visibility = Visibility.Hidden;
                            rbLowTrig.Visibility = Visibility.Hidden;
                            rbOpenTrig.Visibility = Visibility.Hidden;
                            rbShortTrig.Visibility = Visibility.Hidden;
                            for (int i = 0; i < infoList.Count; i++)
                            {
                                // Reported types outside 0 to 3 are skipped. For example, an entry
                                // with type 1 shows rbLowTrig, labelled with that entry's name.
                                if (GetTriggerRadio(infoList[i].nTrigType, out radio))
                                {
                                    radio.Visibility = Visibility.Visible;
                                    radio.Content = infoList[i].strTrigName;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            AddEvent();

        }

        /// <summary>
        /// 是否是单次外触发
        /// </summary>
        private void InitSingleExtraTrig()
        {
            int result;
            string strValue = m_MainController.GetQuery().GetDataValue("IsSingleExtraTrig");
            // If the value is missing or not an integer, the flag keeps its previous value. "1"
            // sets it true, and any other integer sets it false.
            if (!string.IsNullOrEmpty(strValue) && Int32.TryParse(strValue, out result))
            {
                m_isSingleExtraTrig = (result == 1);
            }
            // The checkbox is shown only when the stop store type is 2 and single-shot mode is on.
            if(m_InstrumentManage.GetStopStoreType() == 2 && m_isSingleExtraTrig)
            {
                cbSingleExtraTrig.Visibility = Visibility.Visible;
            }
            else
            {
                cbSingleExtraTrig.Visibility = Visibility.Hidden;
            }
            // The checkbox state is loaded whether or not it is visible. Its Click handler is
            // detached at this point.
            cbSingleExtraTrig.IsChecked = m_InstrumentManage.m_SoftSampleParam.m_bSingleExtraTrig;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            rbHighTrig.Checked += new RoutedEventHandler(rbHighTrig_Checked);
            rbLowTrig.Checked += new RoutedEventHandler(rbHighTrig_Checked);
            rbOpenTrig.Checked += new RoutedEventHandler(rbHighTrig_Checked);
            rbShortTrig.Checked += new RoutedEventHandler(rbHighTrig_Checked);
            cbSingleExtraTrig.Click += new RoutedEventHandler(cbSingleExtraTrig_Click);
        }

        private void RemoveEvent()
        {
            // Removing with a fresh delegate works because delegates compare by target and method.
            // This keeps repeated Refresh calls from stacking duplicate handlers.
            rbHighTrig.Checked -= new RoutedEventHandler(rbHighTrig_Checked);
            rbLowTrig.Checked -= new RoutedEventHandler(rbHighTrig_Checked);
            rbOpenTrig.Checked -= new RoutedEventHandler(rbHighTrig_Checked);
            rbShortTrig.Checked -= new RoutedEventHandler(rbHighTrig_Checked);
            cbSingleExtraTrig.Click -= new RoutedEventHandler(cbSingleExtraTrig_Click);
        }

        private void cbSingleExtraTrig_Click(object sender, RoutedEventArgs e)
        {
            bool cache = cbSingleExtraTrig.IsChecked.Value;
            bool oldValue = m_InstrumentManage.m_SoftSampleParam.m_bSingleExtraTrig;
            // The parameter is written and ChangeStartStopRule(0) is called only when the checkbox
            // really differs from the stored value.
            if (oldValue != cache)
            {
                m_InstrumentManage.m_SoftSampleParam.m_bSingleExtraTrig = cache;
                m_HardWareCtrl.ChangeStartStopRule(0);
            }
        }

        private void rbHighTrig_Checked(object sender, RoutedEventArgs e)
        {
            int nTeamID = GetCurrentTeamId();
            // The trigger type is taken from the button's TabIndex. For a round trip with
            // GetTriggerRadio, each radio's TabIndex has to equal the type that maps to it there,
            // for example rbOpenTrig at 2.
            int iTrigType = (sender as RadioButton).TabIndex;
            int oldTrigType = m_InstrumentManage.GetExtraTrigType(nTeamID);
            if (oldTrigType != iTrigType)
            {
                m_InstrumentManage.SetExtraTrigType(nTeamID, (byte)iTrigType);
                // Listeners are told only when the type actually changes, so re-checking the
                // current type stays silent.
                OnParamChangedEvent(0, sender as FrameworkElement);
            }
        }

        /// <summary>
        /// 根据外触发类型获取配置显示数据
        /// </summary>
        /// <param name="type">外触发类型，值范围为0-3</param>
        /// <param name="radio">外触档类型对应的控件对象</param>
        /// <returns>成功返回true,失败返回false</returns>
        private bool GetTriggerRadio(int type, out RadioButton radio)
        {
            bool result = true;
            radio = null;
            switch (type)
            {
                case 0:
                    radio = rbHighTrig; 
                    break;
                case 1:
                    radio = rbLowTrig;
                    break;
                case 2:
                    radio = rbOpenTrig;
                    break;
                case 3:
                    radio = rbShortTrig;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }


        public override void Dispose()
        {

        }

        public override bool GetVisibility()
        {
            int nTeamID = GetCurrentTeamId();
            bool isShow = false;
            // Single-shot mode always shows this view, whatever the store type is.
            if (m_isSingleExtraTrig)
            {
                isShow = true;
            }
            else if (m_InstrumentManage.GetStoreType() == 1)
            {
                // Otherwise the view shows only when the store type is 1, the start store type is
                // 3 and the support query succeeds. An empty list that comes back successfully
                // still counts.
                int parType = m_InstrumentManage.GetStartStoreType(nTeamID);
                switch (parType)
                {
                    case 3:
                        List<Channel.ExtraTrigInfo> infoList;
                        bool isSuccess;
                        if (m_HardWareCtrl.IsUseGrouping())//组网时用下面方法
                        {
                            isSuccess = m_HardWareCtrl.GetTeamSupportExtraTrigInfo(nTeamID, out infoList);
                        }
                        else
                        {
                            isSuccess = m_HardWareCtrl.GetSupportExtraTrigInfo(out infoList);
                        }
                        if (isSuccess)
                        {
                            isShow = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return isShow;
        }

    }
}
