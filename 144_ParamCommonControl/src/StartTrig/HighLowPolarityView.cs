using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Channel;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// IO 通道的触发极性编辑：高电平/低电平，写入所选触发条件的 m_TrigType
    /// （取值同 enIOInputTrigType：1 高电平，0 低电平）
    /// </summary>
    public class HighLowPolarityView : BaseTrigSetup
    {
        private RadioButton rbHigh = new RadioButton() { Margin = new Thickness(0, 0, 10, 0) };
        private RadioButton rbLow = new RadioButton();

        public HighLowPolarityView()
        {
            rbHigh.Content = ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_HighLevel);
            rbLow.Content = ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_LowLevel);
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
            panel.Children.Add(rbHigh);
            panel.Children.Add(rbLow);
            Content = panel;
        }

        public override void Init(LevelTrigCondition trigCondition, List<TriggerCondition> lst)
        {
            base.Init(trigCondition, lst);
            rbHigh.Checked -= Polarity_Checked;
            rbLow.Checked -= Polarity_Checked;
            bool isHigh = trigCondition == null || trigCondition.m_TrigType == (int)enIOInputTrigType.eIOInputTrigType_HighLevel;
            rbHigh.IsChecked = isHigh;
            rbLow.IsChecked = !isHigh;
            rbHigh.Checked += Polarity_Checked;
            rbLow.Checked += Polarity_Checked;
        }

        private void Polarity_Checked(object sender, RoutedEventArgs e)
        {
            SetPolarity();
        }

        private void SetPolarity()
        {
            int type = rbHigh.IsChecked == true ? (int)enIOInputTrigType.eIOInputTrigType_HighLevel : (int)enIOInputTrigType.eIOInputTrigType_LowLevel;
            foreach (LevelTrigCondition trig in GetModifyLevelTrigConditions())
            {
                trig.m_TrigType = type;
            }
        }

        /// <summary>
        /// 把界面上的极性写入新选中的通道
        /// </summary>
        public override void ResetValueWhenSelectChannelChanged()
        {
            SetPolarity();
        }
    }
}
