/*
 * Builds the setup window for a trigger that supports four channel types and picks a matching
 * editor for the selected type. The constructor adds a quick-select view below the base panel
 * content. The base class's channel-type selector then drives both the editor choice and the data
 * loaded into that view. Base steps run before this class's own steps so the view reads values the
 * base has just updated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using ObdeVio;
using FenbeVel;
using ParamCommonControl.StartTrig;

namespace ParamCommonControl
{
    class ValrolorTriggerSetupWindow : TriggerSetupWindow
    {
        #region Field

        /// <summary>
        /// 触发条件参数
        /// </summary>
        private SnapFastSelectView m_SnapFastSelectView;

        #endregion

        #region Costructor

        public ValrolorTriggerSetupWindow()
        {
            this.m_SnapFastSelectView = new SnapFastSelectView();
            this.m_SnapFastSelectView.Margin = new Thickness(0, 5, 0, 0);
            // Added after the base constructor has run, so the view sits below the controls the
            // base put in m_Panel.
            this.m_Panel.Children.Add(this.m_SnapFastSelectView);
        }

        #endregion

        #region Method

        protected override void ChangeParam()
        {
            base.ChangeParam();

            // Called after base.ChangeParam, so the quick-select view reads the origin level and
            // the trigger condition for the channel type just selected.
            m_SnapFastSelectView.Init(m_ChannelTypeSelect.GetCurrentOriginLevel(),
                                      m_ChannelTypeSelect.GetCurrentChannelTypeTriggerCondition());
        }

        protected override void ResetValueWhenSelectChannelChanged()
        {
            base.ResetValueWhenSelectChannelChanged();
            // The base resets its values first, then the quick-select view clears its own state
            // for the new channel.
            m_SnapFastSelectView.ResetValueWhenSelectChannelChanged();
        }

        protected override List<ChannelType> GetSupportChannelType()
        {
            List<ChannelType> lstChannelType = new List<ChannelType>()
                                                   {
                                                       ChannelType.AnalogChannel,
                                                       ChannelType.OutChannel,
                                                       ChannelType.ValrolorIo,
                                                       ChannelType.IoChannel
                                                   };
            return lstChannelType;
        }


        /// <summary>
        /// Picks the editor for the selected channel type: analog gets TrigLevelView, output gets
        /// ValrolorTrigValue, and both IO types get HighLowPolarityView, each with a 5-unit top
        /// margin. Any other type returns null.
        /// </summary>
        protected override BaseTrigSetup CreateBaseTrigSetup()
        {
            ChannelType chType  = m_ChannelTypeSelect.GetChannelType();
            BaseTrigSetup ui = null;
            if (chType == ChannelType.AnalogChannel)
            {
                ui = new TrigLevelView { Margin = new Thickness(0, 5, 0, 0) };
            }
            else if (chType == ChannelType.OutChannel)
            {
                ui = new ValrolorTrigValue { Margin = new Thickness(0, 5, 0, 0) };
            }
            else if(chType == ChannelType.ValrolorIo ||
                    chType == ChannelType.IoChannel)
            {
                ui = new HighLowPolarityView { Margin = new Thickness(0, 5, 0, 0) }; 
            }

            return ui;
        }
       
        #endregion
    }
}
