/*
 * Edits one channel's calibration coefficients, either as two point pairs (m_dbFirstMV/m_dbFirstEU
 * and m_dbSecondMV/m_dbSecondEU) or as a rate and zero (m_dbKCoief/m_dbBCoief). SetParam stores
 * the channel, its CalibrateCoief, the hardware and main controllers and the channel key, then
 * Init fills the unit labels and text boxes and attaches handlers. When a box loses focus or Enter
 * is pressed, its number is written into coief and the other form is recomputed. Sampling is then
 * stopped, the coefficients are sent through ModifyParam, CalResultChanged is raised and
 * ScopSample is called. Changing the tab stores the coefficient type through the same sequence.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
using Common;
using ObdeVio;
namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for DemarcateQuotietyView.xaml
    /// </summary>
    public partial class DemarcateQuotietyView : UserControl
    {
        private const int CALMAXVALUE = 1;
        private WPFChannel m_WPFChannel;
        /// <summary>
        /// This stays null until SetParam runs, and both edit handlers return early while it is
        /// null.
        /// </summary>
        private CalibrateCoief coief;
        private IHardWareCtrl HardWareCtrl;
        private IMainController mainController;
        private Channel_Key ChannelInfo;

        public DemarcateQuotietyView()
        {
            InitializeComponent();
            // Validation bindings are attached once here. The LostFocus handler later skips any
            // box for which Validation.GetErrors reports errors, so invalid text never reaches
            // coief.
            ValidBinding();
            this.Unloaded += DemarcateQuotietyView_Unloaded;
        }

        public event Action CalResultChanged;

        /// <summary>
        /// This must run before any edit has an effect. chn must not be null, because its
        /// m_HardChannel is read immediately.
        /// </summary>
        public void SetParam(WPFChannel chn, IHardWareCtrl m_HardWareCtrl, IMainController m_mainController, Channel_Key m_ChannelInfo)
        {
            m_WPFChannel = chn;
            coief = m_WPFChannel.m_HardChannel.m_CalirateCoief;
            HardWareCtrl = m_HardWareCtrl;
            mainController = m_mainController;
            ChannelInfo = m_ChannelInfo;
            Init();
        }

        void DemarcateQuotietyView_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveEvent();
        }

        /// <summary>
        /// All six boxes share one LostFocus handler and one KeyDown handler. Init always calls
        /// RemoveEvent first, so repeated Init calls never subscribe twice.
        /// </summary>
        private void AddEvent()
        {
            this.tabcontrol.SelectionChanged += tabcontrol_SelectionChanged;
            this.txtFirstEle.LostFocus += txtFirstEle_LostFocus;
            this.txtSecondEle.LostFocus += txtFirstEle_LostFocus;
            this.txtFirstProj.LostFocus += txtFirstEle_LostFocus;
            this.txtSecondProj.LostFocus += txtFirstEle_LostFocus;
            this.txtRate.LostFocus += txtFirstEle_LostFocus;
            this.txtZero.LostFocus += txtFirstEle_LostFocus;
            this.txtFirstEle.KeyDown += this.CalibrateCoief_KeyDown;
            this.txtSecondEle.KeyDown += this.CalibrateCoief_KeyDown;
            this.txtFirstProj.KeyDown += this.CalibrateCoief_KeyDown;
            this.txtSecondProj.KeyDown += this.CalibrateCoief_KeyDown;
            this.txtRate.KeyDown += this.CalibrateCoief_KeyDown;
            this.txtZero.KeyDown += this.CalibrateCoief_KeyDown;
        }

        void txtFirstEle_LostFocus(object sender, RoutedEventArgs e)
        {           
            if (coief == null)
            {
                return;
            }
            // OriginalSource is used rather than sender, so the Enter-key path, which passes a
            // KeyEventArgs, resolves to the same box.
            if (!(e.OriginalSource is TextBox))
            {
                return;
            }
            if (Validation.GetErrors(e.OriginalSource as TextBox).Count > 0)
            {
                return;
            }
            TextBox tbName = e.OriginalSource as TextBox;
            float dValueTemp = 0.00f;
            if (tbName == this.txtFirstEle)
            {
                dValueTemp = ExtFun.ToFloat(txtFirstEle.Text);
                // An unchanged value returns before any hardware call. Example: with m_dbFirstMV
                // at 2.5 and the text "2.5", the difference is 0, so leaving the box does not stop
                // sampling or write parameters.
                if (Math.Abs(coief.m_dbFirstMV - dValueTemp) < 0.0000000001) return;
                coief.m_dbFirstMV = ExtFun.ToFloat(txtFirstEle.Text);
            }
            else if (tbName == this.txtSecondEle)
            {
                dValueTemp = ExtFun.ToFloat(txtSecondEle.Text);
                if (Math.Abs(coief.m_dbSecondMV - dValueTemp) < 0.0000000001) return;
                coief.m_dbSecondMV = ExtFun.ToFloat(txtSecondEle.Text);
            }
            else if (tbName == this.txtFirstProj)
            {
                dValueTemp = ExtFun.ToFloat(txtFirstProj.Text);
                if (Math.Abs(coief.m_dbFirstEU - dValueTemp) < 0.0000000001) return;
                coief.m_dbFirstEU = ExtFun.ToFloat(txtFirstProj.Text);
            }
            else if (tbName == this.txtSecondProj)
            {
                dValueTemp = ExtFun.ToFloat(txtSecondProj.Text);
                if (Math.Abs(coief.m_dbSecondEU - dValueTemp) < 0.0000000001) return;
                coief.m_dbSecondEU = ExtFun.ToFloat(txtSecondProj.Text);
            }
            else if (tbName == this.txtRate)
            {
                dValueTemp = ExtFun.ToFloat(txtRate.Text);
                if (Math.Abs(dValueTemp - coief.m_dbKCoief) < 0.0000000001) return;
                coief.m_dbKCoief = ExtFun.ToFloat(txtRate.Text);
            }
            else if (tbName == this.txtZero)
            {
                dValueTemp = ExtFun.ToFloat(txtZero.Text);
                if (Math.Abs(coief.m_dbBCoief - dValueTemp) < 0.0000000001) return;
                coief.m_dbBCoief = ExtFun.ToFloat(txtZero.Text);
            }
            // An edit to any of the four point boxes recomputes rate and zero through CalKBValue
            // and displays them. An edit to rate or zero recomputes the four point values through
            // CalTwoPoint. Setting Text here does not raise LostFocus, so these updates do not
            // re-enter the handler.
            if (tbName == this.txtFirstEle || tbName == this.txtSecondEle || tbName == this.txtFirstProj || tbName == this.txtSecondProj)
            {
              
                coief.CalKBValue();
                txtRate.Text = Convert.ToString(coief.m_dbKCoief);
                txtZero.Text = Convert.ToString(coief.m_dbBCoief);
            }
            else if (tbName == this.txtRate || tbName == this.txtZero)
            {

                coief.CalTwoPoint(CALMAXVALUE);
                txtFirstEle.Text = Convert.ToString(coief.m_dbFirstMV);
                txtSecondEle.Text = Convert.ToString(coief.m_dbSecondMV);
                txtFirstProj.Text = Convert.ToString(coief.m_dbFirstEU);
                txtSecondProj.Text = Convert.ToString(coief.m_dbSecondEU);
            }
            // The parameter write happens between StopSample and ScopSample, and CalResultChanged
            // subscribers run before sampling is restarted.
            mainController.StopSample(false);
            HardWareCtrl.ModifyParam(ChannelInfo, coief);
            if (CalResultChanged != null) CalResultChanged();
            mainController.ScopSample();
        }


        private void tabcontrol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler is detached while the coefficient type is written and sent to the
            // hardware, then reattached before listeners are notified.
            this.tabcontrol.SelectionChanged -= tabcontrol_SelectionChanged;
            if (this.tabcontrol.SelectedIndex == -1)
            {
                return;
            }
            if (coief == null)
            {
                return;
            }
            // The selected tab index is stored directly as the coefficient type: 0 for the first
            // tab and 1 for the second.
            coief.m_nCoiefType = this.tabcontrol.SelectedIndex;
            mainController.StopSample(false);
            HardWareCtrl.ModifyParam(ChannelInfo, coief);
            this.tabcontrol.SelectionChanged += tabcontrol_SelectionChanged;
            if (CalResultChanged != null) CalResultChanged();
            mainController.ScopSample();

        }



        private void RemoveEvent()
        {
            this.tabcontrol.SelectionChanged -= tabcontrol_SelectionChanged;
            this.txtFirstEle.LostFocus -= txtFirstEle_LostFocus;
            this.txtSecondEle.LostFocus -= txtFirstEle_LostFocus;
            this.txtFirstProj.LostFocus -= txtFirstEle_LostFocus;
            this.txtSecondProj.LostFocus -= txtFirstEle_LostFocus;
            this.txtRate.LostFocus -= txtFirstEle_LostFocus;
            this.txtZero.LostFocus -= txtFirstEle_LostFocus;
            this.txtFirstEle.KeyDown -= this.CalibrateCoief_KeyDown;
            this.txtSecondEle.KeyDown -= this.CalibrateCoief_KeyDown;
            this.txtFirstProj.KeyDown -= this.CalibrateCoief_KeyDown;
            this.txtSecondProj.KeyDown -= this.CalibrateCoief_KeyDown;
            this.txtRate.KeyDown -= this.CalibrateCoief_KeyDown;
            this.txtZero.KeyDown -= this.CalibrateCoief_KeyDown;
        }

        private void ValidBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(this.txtFirstEle, "Coief", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.txtSecondEle, "Coief", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.txtFirstProj, "Coief", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.txtSecondProj, "Coief", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.txtRate, "FunK", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.txtZero, "FunCoief", true);
        }

        /// <summary>
        /// Other keys are ignored. Enter runs the same commit path as losing focus, without moving
        /// focus.
        /// </summary>
        void CalibrateCoief_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            this.txtFirstEle_LostFocus(sender, e);
        }

        /// <summary>
        /// Handlers are detached while InitParam sets SelectedIndex and the box texts, so loading
        /// values does not itself trigger a hardware write.
        /// </summary>
        public void Init()
        {
            RemoveEvent();
            if (this.m_WPFChannel != null && coief != null)
            {
                this.InitUnit();
                this.InitParam(coief.m_nCoiefType);
            }
            AddEvent();
        }

        private void InitUnit()
        {
            this.tbFirstEleUnit.Text = this.m_WPFChannel.EUnit;
            this.tbSecondEleUnit.Text = this.m_WPFChannel.EUnit;
            this.tbFirstProj.Text = this.m_WPFChannel.RandUnit;
            this.tbSecondProj.Text = this.m_WPFChannel.RandUnit;
            // The rate unit is built as RandUnit followed by "/" and EUnit, matching the point
            // units on either side.
            this.tbRateUnit.Text = this.m_WPFChannel.RandUnit + "/" + this.m_WPFChannel.EUnit;
            this.tbZeroUnit.Text = this.m_WPFChannel.RandUnit;
        }

        private void InitParam(int _CoiefType)
        {
            // Any nonzero type selects tab 1. Example: type 2 shows tab 1, and coief.m_nCoiefType
            // keeps the value 2 until the user changes tabs.
            if (_CoiefType == 0)
            {
                this.tabcontrol.SelectedIndex = 0;
            }
            else
            {
                this.tabcontrol.SelectedIndex = 1;
            }
            txtFirstEle.Text = Convert.ToString(coief.m_dbFirstMV);
            txtSecondEle.Text = Convert.ToString(coief.m_dbSecondMV);
            txtFirstProj.Text = Convert.ToString(coief.m_dbFirstEU);
            txtSecondProj.Text = Convert.ToString(coief.m_dbSecondEU);
            txtRate.Text = Convert.ToString(coief.m_dbKCoief);
            txtZero.Text = Convert.ToString(coief.m_dbBCoief);
        }

    }
}
