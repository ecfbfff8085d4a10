/*
 * Builds the two summary lines for a level trigger that uses the Valrolor setup window. tbUp shows
 * a label and the default signal's name. tbDown shows a threshold part that depends on the channel
 * type, then a label and the handling mode. Both read levelTrigCondition and m_SignalTrig from the
 * DHTrigger base.
 */
using System.Windows.Controls;
using Microsoft.Win32;
using Algorithm;
using ZalneBex;
using ObdeVio;
using FenbeVel;


namespace ParamCommonControl.StartTrig
{
    class DHValrolorTrigger : DHTrigger
    {
        protected override TriggerSetupWindow CreateTriggerSetupWindow()
        {
            TriggerSetupWindow pw = new ValrolorTriggerSetupWindow();
            return pw;
        }

        public override void SetUPDownText()
        {
            // Left empty when the condition has no default signal.
            string strUp = "";
            Signal sign = m_SignalTrig.GetDefaultSignal(this.levelTrigCondition);
            if (sign != null)
            {
                strUp = string.Format("{0}{1}", MultiLanguage.GetText(622), sign.GetName());

            }
            tbUp.Text = strUp;

            ChannelType ct = SignalTrigHelper.GetChannelType(this.levelTrigCondition.m_SignalType);
            //Threshold
            strUp = "";
            if (ct == ChannelType.AnalogChannel)
            {
                // True when the level is 1 or above within a small tolerance: 1.0 gives 0, below
                // 0.00001, so only text 1581 is used; 0.5 gives 0.5, so text 1582 is followed by
                // "0.5".
                if (1.0f - this.levelTrigCondition.m_fltTriggerLevel < 0.00001)
                {
                    strUp = MultiLanguage.GetText(1581);
                }
                else
                {
                    strUp = MultiLanguage.GetText(1582) + this.levelTrigCondition.m_fltTriggerLevel;
                }
            }
            else if (ct == ChannelType.ValrolorIo || ct == ChannelType.IoChannel)
            {
                if (this.levelTrigCondition.m_TrigType == 5)
                {
                    strUp = MultiLanguage.GetText(31221); 
                }
                else
                {
                    strUp = MultiLanguage.GetText(31220); 
                }
            }
            else if (ct == ChannelType.OutChannel)
            {
                strUp = MultiLanguage.GetText(31219) + this.levelTrigCondition.m_fltDbTriggerLevel;
            }

            // For a channel type matched by none of the branches, the threshold part is empty and
            // the line starts with the two spaces.
            strUp = strUp + "  " + MultiLanguage.GetText(31234) + ":";

            //Manage
            if (this.levelTrigCondition.m_DealType == 0)
            {
                strUp += MultiLanguage.GetText(31232);
            }
            else
            {
                strUp += MultiLanguage.GetText(31233);
            }

            tbDown.Text = strUp;

        }       

    }
}
