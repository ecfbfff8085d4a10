/*
 * Trigger item variant that opens HLSampleTriggerSetupWindow instead of the base setup window and
 * writes a channel-type-aware summary. The summary covers analog level, dB level or IO edge,
 * followed by the action taken when the alarm is exceeded.
 */
using Algorithm;
using Channel;
using ObdeVio;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 声发射高低速率波形记录器起动触发
    /// </summary>
    class DHHLSampleTrigger : DHTrigger
    {
        /// <summary>
        /// Factory used by the base class's Setup_click, so the inherited setup flow shows this
        /// window.
        /// </summary>
        protected override TriggerSetupWindow CreateTriggerSetupWindow()
        {
          TriggerSetupWindow w=  new HLSampleTriggerSetupWindow();
            return w;
        }

        public override void SetUPDownText()
        {
            string trigInfo = "";
            Signal sig = m_SignalTrig.GetDefaultSignal(levelTrigCondition);
            if (sig != null)
            {
                trigInfo = string.Format("{0}{1}", ObdeVio.MultiLanguage.GetText((int)IDs.Id_TriggerSetup_DefaultSignal), sig.GetName());
            }
            tbUp.Text = trigInfo;
            // Reads IsBetonProject from the SystemParameter section of the hardware config on
            // every call. A missing key reads as 0 (false), and any nonzero value counts as true.
            CommonIniFile hardWare = new CommonIniFile(ValteRio.HardWareCfgPath);
            bool isBetone = hardWare.ReadInt("SystemParameter", "IsBetonProject", 0) != 0;
            ChannelType type=  SignalTrigHelper.GetChannelType(this.levelTrigCondition.m_SignalType);
            trigInfo = "";
            if (type == ChannelType.AnalogChannel)
            {
                if (isBetone)
                {
                    trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Trigger_HLSampleLevel) + this.levelTrigCondition.m_fltDbTriggerLevel;
                }
                else
                {
                    // For example, a level of 1.0 gives 0, which is below 0.00001, so the
                    // max-amplitude text is shown. A level of 0.5 gives the level text followed by
                    // 0.5. Levels above 1 also take the max-amplitude branch.
                    if (1 - this.levelTrigCondition.m_fltTriggerLevel < 0.00001)
                    {
                        trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Triger_Max_Amp);
                    }
                    else
                    {
                        trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Triger_Level) + this.levelTrigCondition.m_fltTriggerLevel;
                    }
                }
            }
            else if(type == ChannelType.ValrolorIo|| type== ChannelType.IoChannel)
            {
                // An IO trigger of type RtTrig_IoTrigger shows the rising-edge text. Every other
                // trigger type on an IO channel shows the falling-edge text.
                if (this.levelTrigCondition.m_TrigType == (int)LevelTrigTypes.RtTrig_IoTrigger)
                {
                    trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Triger_IoRising);
                }
                else
                {
                    trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Triger_IoDropping);
                }
            }
            else if (type == ChannelType.OutChannel)
            {
                trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Trigger_HLSampleLevel) + this.levelTrigCondition.m_fltDbTriggerLevel;
            }
            // The alarm suffix is always appended, even for channel types that left the level text
            // empty.
            trigInfo = trigInfo + "  "+ ObdeVio.MultiLanguage.GetText((int)IDs.Id_Trige_AlmBeyond) + ":";
            // A deal type of 0 shows continue-running. Any other value shows the
            // storage-into-cycle text.
            if (this.levelTrigCondition.m_DealType == 0)
            {
                trigInfo += ObdeVio.MultiLanguage.GetText((int)IDs.Id_Trige_ContinueRun);
            }
            else
            {
                trigInfo += ObdeVio.MultiLanguage.GetText((int)IDs.Id_StorageIntoCycle);
            }
            tbDown.Text = trigInfo;
        }

    }
}
