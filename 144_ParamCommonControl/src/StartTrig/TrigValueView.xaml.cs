/*
 * WPF view that edits the dB trigger level of the currently selected trigger conditions. Init
 * shows the given condition's m_fltDbTriggerLevel, or 0 when there is none. Pressing Enter, losing
 * focus or changing the selected channel parses the text box and writes the value into each
 * condition that the base class's GetModifyLevelTrigConditions returns.
 */
using Algorithm;
using Channel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// Interaction logic for TrigValueView.xaml
    /// </summary>
    public partial class TrigValueView : BaseTrigSetup
    {
        public TrigValueView()
        {
            InitializeComponent();
            m_tbHeader.Width = LengthHelper.GetMaxLength(this);
            
        }

        public override void Init(LevelTrigCondition trigCondition, List<TriggerCondition> lst)
        {
            base.Init(trigCondition, lst);
            // Handlers are detached before the text is set and reattached afterwards, so repeated
            // Init calls leave exactly one subscription each.
            this.txtTrigValue.LostFocus -= txtTrigValue_LostFocus;
            this.txtTrigValue.KeyDown -= txtTrigValue_KeyDown;

            if (trigCondition == null)
            {
                this.txtTrigValue.Text = 0.ToString();
            }
            else
            {
                this.txtTrigValue.Text = trigCondition.m_fltDbTriggerLevel.ToString();
            }

            this.txtTrigValue.LostFocus += txtTrigValue_LostFocus;
            this.txtTrigValue.KeyDown += txtTrigValue_KeyDown;
        }

        private void txtTrigValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtTrigValue_LostFocus(sender, e);
            }
        }

        void txtTrigValue_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDBTrigValue();
        }

        private void SetDBTrigValue()
        {
            string strValue = txtTrigValue.Text;
            float value = 0;
            // Only non-negative numbers parsed by float.TryParse are applied. Text such as "-3" or
            // "abc" leaves every condition unchanged, while the box keeps what was typed.
            if (!string.IsNullOrEmpty(strValue) && float.TryParse(strValue, out value) 
                && value>=0)
            {
                List<LevelTrigCondition> lstTrigCon = GetModifyLevelTrigConditions();
                if (lstTrigCon != null && lstTrigCon.Count > 0)
                {
                    foreach (LevelTrigCondition trig in lstTrigCon)
                    {
                        trig.m_fltDbTriggerLevel = value;
                    }
                }
            }
        }

        public override void ResetValueWhenSelectChannelChanged()
        {
            // Re-applies the value currently in the box to the conditions selected after the
            // channel change.
            SetDBTrigValue();
        }
    }
}
