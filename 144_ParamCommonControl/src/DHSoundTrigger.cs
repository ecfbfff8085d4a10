/*
 * Sound-level trigger that opens a SoundTriggerSetupWindow for setup and fills the up and down
 * captions from the trigger's default signal and its dB level.
 */
using System.Windows.Controls;
using System.Windows;
using Common;
using MessageBox = System.Windows.MessageBox;
using Algorithm;
using Channel;

namespace ParamCommonControl
{
    /// <summary>
    /// 声级触发DH所属项目
    /// </summary>
    class DHSoundTrigger : DHTrigger
    {
        /// <summary>
        /// 创建触发设置窗体
        /// </summary>
        /// <returns></returns>
        protected override TriggerSetupWindow CreateTriggerSetupWindow()
        {
            return new SoundTriggerSetupWindow();
        }

        /// <summary>
        /// 设置上下触发文本
        /// </summary>
        public override void SetUPDownText()
        {
            // The up caption stays empty when the trigger condition has no default signal;
            // otherwise it is a localized prefix followed by the signal name.
            string upText = "";
            Signal signal = m_SignalTrig.GetDefaultSignal(levelTrigCondition);
            if (signal != null)
            {
                upText = string.Format("{0}{1}", ObdeVio.MultiLanguage.GetText(622), signal.GetName());
            }
            tbUp.Text = upText;

            // The down caption is a localized prefix followed by the condition's dB trigger level.
            tbDown.Text = ObdeVio.MultiLanguage.GetText(31216) + levelTrigCondition.m_fltDbTriggerLevel;
        }
    }
}
