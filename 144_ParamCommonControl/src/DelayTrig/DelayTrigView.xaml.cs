/*
 * Edits and shows the delay-trigger settings of the current team: the delay mode (minus or add),
 * the delay amount and its unit. Each handler compares the control's value with the one
 * m_InstrumentManage holds for that team. It writes back and raises OnParamChangedEvent with a
 * status code only when the two differ. Refresh detaches the handlers, loads the controls from
 * stored state, decides whether the add option is shown and whether the panel is enabled, then
 * reattaches them, so its own control updates are never treated as user edits. Handlers are
 * attached only by Refresh. GetVisibility decides from the store rule and the start and stop store
 * types whether the view appears at all.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Channel;
using Common;
using FenbeVel;

namespace ParamCommonControl.DelayTrig
{
    /// <summary>
    /// DelayTrigView.xaml 的交互逻辑
    /// </summary>
    public partial class DelayTrigView : IParamView
    {
        public DelayTrigView()
            : base()
        {
            InitializeComponent();
            // Ties tbDelayValue to the DelayCount binding check; tbDelayValue_LostFocus reads
            // Validation.GetErrors on this box to reject bad input.
            ValidateBinding();
        }

        private void ValidateBinding()
        {
            WpfExtFun.ValidateBinding(tbDelayValue, "DelayCount");
        }

        /// <summary>
        /// Pairs with RemoveEvent; Refresh calls RemoveEvent before setting controls and this
        /// method after, and the handlers must be removed with the same method targets they were
        /// added with.
        /// </summary>
        private void AddEvent()
        {
            tbDelayValue.LostFocus += new RoutedEventHandler(tbDelayValue_LostFocus);
            rbMinusDelay.Checked += new RoutedEventHandler(rbDelay_Checked);
            rbAddDelay.Checked += new RoutedEventHandler(rbDelay_Checked);
            cmbPostUnit.SelectionChanged += new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }

        private void RemoveEvent()
        {
            tbDelayValue.LostFocus -= new RoutedEventHandler(tbDelayValue_LostFocus);
            rbMinusDelay.Checked -= new RoutedEventHandler(rbDelay_Checked);
            rbAddDelay.Checked -= new RoutedEventHandler(rbDelay_Checked);
            cmbPostUnit.SelectionChanged -= new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }

        /// <summary>
        /// The sample frequency handed to SetDelayDataType is the largest over all teams when
        /// grouping is on, otherwise the single instrument rate. The 1000 default is replaced on
        /// both paths.
        /// </summary>
        void cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            int nSelectIndex = cmb.SelectedIndex;

            float fSampleFreq = 1000.0f;
            if (m_HardWareCtrl.IsUseGrouping())
            {
                fSampleFreq = m_InstrumentManage.GetAllTeamMaxSampleFreq();
            }
            else
            {
                fSampleFreq = m_InstrumentManage.GetSampleFreq();
            }

            int nTeamId = GetCurrentTeamId();
            int nPreSelect = m_InstrumentManage.GetDelayDataType(nTeamId);
            // Re-selecting the stored unit writes nothing and raises no change event.
            if (nPreSelect != nSelectIndex)
            {
                m_InstrumentManage.SetDelayDataType(nTeamId,
                    nSelectIndex, fSampleFreq);
                
                OnParamChangedEvent((int)Channel.RefreshParamViewStatusCode.DELAY_UNIT, sender as FrameworkElement);
            }
        }

        /// <summary>
        /// The radio button's TabIndex picks the mode: 0 is the minus button and maps to
        /// IsUseDelayTime true, any other index maps to false.
        /// </summary>
        private void rbDelay_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            bool bSelect;
            if (rb.TabIndex == 0) bSelect = true;
            else bSelect = false;

            //获取当前的延迟模式
            int nTeamId = GetCurrentTeamId();
            bool m_bSelect = m_InstrumentManage.IsUseDelayTime(nTeamId);

            if (m_bSelect != bSelect)
            {
                m_InstrumentManage.SetUseDelayTime(nTeamId, bSelect);

                OnParamChangedEvent((int)Channel.RefreshParamViewStatusCode.DELAY_MODE, sender as FrameworkElement);
            }

            // The preview image is swapped even when the stored mode did not change, so the
            // picture always follows the checked button.
            if (rb.TabIndex == 0)//choose minus
            {
                string strNegBitmap = ObdeVio.MultiLanguage.LanguageType + "\\NegativePost.png";
                postImage.Source = DHNode.LoadBitmap(1, strNegBitmap);

                //不告诉硬件是正向延迟触发还是负向延迟触发
                //备注：由于硬件只关心衍生延迟触发，所以硬件的 Start 和 Stop 其实是正反向
                //触发决定的；而正负延迟，其实只是显示视图上的改变，所以不需向硬件下发任何东西。
            }
            else//choose add
            {
                string strPosBitmap = ObdeVio.MultiLanguage.LanguageType + "\\PositivePost.png";
                postImage.Source = DHNode.LoadBitmap(1, strPosBitmap);

                //不告诉硬件是正向延迟触发还是负向延迟触发
            }
        }

        /// <summary>
        /// Also called with null event args from the Enter key handler. It uses only sender and the
        /// box text, so null args are fine.
        /// </summary>
        private void tbDelayValue_LostFocus(object sender, RoutedEventArgs e)
        {
            int nTeamId = GetCurrentTeamId();
            TextBox tb = sender as TextBox;

            float fHistoryValue = m_InstrumentManage.GetDelayDataValue(nTeamId);
            float fCurrentValue = ObdeVio.ExtFun.ToFloat(tbDelayValue.Text);

            // On a validation error the text goes back to the stored value and nothing is written.
            if (Validation.GetErrors(tb).Count > 0)
            {
                tb.Text = fHistoryValue.ToString();

                return;
            }

            // Values within 1e-10 of the stored one count as unchanged, so refocusing without
            // editing raises no change event.
            if (System.Math.Abs(fHistoryValue - fCurrentValue) > 1.0E-10)
            {
                m_InstrumentManage.SetDelayDataValue(nTeamId, fCurrentValue);

                OnParamChangedEvent((int)Channel.RefreshParamViewStatusCode.DELAYTIME, sender as FrameworkElement);
            }
        }

        /// <summary>
        /// Keys outside FloatGreaterZeroNumKeys are swallowed. Enter reaches the commit branch only
        /// if that set contains Key.Enter, because the set test runs first.
        /// </summary>
        private void tbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
            {
                e.Handled = true;

                return;
            }

            if (e.Key == Key.Enter)
            {
                tbDelayValue_LostFocus(sender, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reloads every control from the per-team state in m_InstrumentManage, then applies the
        /// instrument-specific visibility and enable rules.
        /// </summary>
        public override void Refresh()
        {
            RemoveEvent();

            int nTeamId = GetCurrentTeamId();

            if (m_InstrumentManage.IsUseDelayTime(nTeamId))
            {
                //设置正负延迟状态
                rbMinusDelay.IsChecked = true;
                string strNegBitmap = ObdeVio.MultiLanguage.LanguageType + "\\NegativePost.png";
                postImage.Source = DHNode.LoadBitmap(1, strNegBitmap);
            }
            else
            {
                rbAddDelay.IsChecked = true;
                string strPosBitmap = ObdeVio.MultiLanguage.LanguageType + "\\PositivePost.png";
                postImage.Source = DHNode.LoadBitmap(1, strPosBitmap);
            }

            tbDelayValue.Text = m_InstrumentManage.GetDelayDataValue(nTeamId).ToString();

            cmbPostUnit.SelectedIndex = m_InstrumentManage.GetDelayDataType(nTeamId);

            //延迟是否支持正延迟，衍生分为特定的情况等
            rbAddDelay.Visibility = System.Windows.Visibility.Hidden;

            int iType, iModel;
            m_MainController.GetDefaultInstrumentInfo(out iType, out iModel);

            // True only when the default instrument is a KN5020 whose model is anything other than
            // CK and the team starts storing on a signal set.
            bool bIsKn5020CKOnly =
                (iType == (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_TYPE_KN5020 && iModel != (int)Channel.BAID_SET_TYPE.CK) &&
                m_InstrumentManage.GetStartStoreType(nTeamId) == (int)Channel.START_STORE_TYPE.SIGNAL_SET;

            if (!bIsKn5020CKOnly)
            {
                if (m_HardWareCtrl.IsSupportPositive())
                {
                    rbAddDelay.Visibility = System.Windows.Visibility.Visible;
                }

                if (m_InstrumentManage.IsContinueSample())
                {
                    rbAddDelay.Visibility = System.Windows.Visibility.Visible;
                }
            }

            // For a 5916L without continuous sampling, the panel is locked and shows 4000 with
            // unit index 2. These values go only to the controls and are not written to
            // m_InstrumentManage, since handlers are still detached here.
            if (Is5916L() && !m_InstrumentManage.IsContinueSample())
            {
                m_RootPanel.IsEnabled = false;
                //设置延迟量为 4000
                tbDelayValue.Text = "4000";

                //设置延迟时间量度为 ms
                cmbPostUnit.SelectedIndex = 2;
            }
            else
            {
                m_RootPanel.IsEnabled = true;
            }

            AddEvent();
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        /// <returns></returns>
        public override bool GetVisibility()
        {
            //大多数情形下延迟 DelayTrig 都是不显示的，少数情形要显示

            if (IsTTLContinue)
                return false;

            // Starts false. A FREE store rule shows the view, a WAVE rule defers to the start
            // store type, and any other rule leaves it hidden.
            bool bVisible = false;

            int nTeamId = GetCurrentTeamId();
            //判断是否为自由模式
            //自由模式条件下有延迟
            if (m_InstrumentManage.GetStoreType() == (int)STORE_RULE_TYPE.FREE)
            {
                bVisible = true;
            }
            //判断是否为波形模式，存储规则是信号触发
            else if (m_InstrumentManage.GetStoreType() == (int)STORE_RULE_TYPE.WAVE)
            {
                if (m_InstrumentManage.GetStartStoreType(nTeamId) == (int)START_STORE_TYPE.SIGNAL_SET)
                {
                    // A signal-set start shows the delay only when at least one signal trigger is
                    // configured.
                    if (m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig.Count > 0)
                    {
                        bVisible = true;
                    }
                }
                //判断是否为波形模式，存储规则是信号开始立即结束
                else if (m_InstrumentManage.GetStartStoreType(nTeamId) == (int)START_STORE_TYPE.IMMEDIATE)
                {
                    // An immediate start shows the delay only when the instrument type list
                    // contains a KN5016 and sampling is not continuous.
                    if (m_InstrumentManage.GetInstrumentType().Contains((int)Channel.INSTRUMENT_TYPE.INSTRUMENT_TYPE_KN5016)
                        && !m_InstrumentManage.IsContinueSample())
                    {
                        bVisible = true;
                    }
                }
                else if (m_InstrumentManage.GetStartStoreType(nTeamId) == (int)START_STORE_TYPE.MULTI_FUNCTION)
                {
                    if (!StartTrig.MultiFunctionTrig.IsLastTimeTrig)
                    {
                        bVisible = true;
                    }
                }
                else if (m_InstrumentManage.GetStartStoreType(nTeamId) == (int)START_STORE_TYPE.IMMEDIATE_SET 
                    && m_InstrumentManage.GetStopStoreType() == (int)STOP_STORE_TYPE.STOP_DELAY_SET)
                {
                    // An immediate-set start with a delayed stop shows the delay only if the
                    // hardware has an extra trigger instant.
                    bool isExistTrigInstant = m_HardWareCtrl.IsExistExtraTrigInstant();
                    if (isExistTrigInstant)
                    {
                        bVisible = true;
                    }
                }

                // Within the WAVE rule, hardware without continuous sampling hides the view
                // whatever the start type decided above.
                if (!m_HardWareCtrl.IsExistContinueSample())
                {
                    bVisible = false;
                }
            }

            return bVisible;
        }
    }
}
