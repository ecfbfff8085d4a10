// The settings controls (StrainBalanceScopeControl) name parameters by
// Channel.HardChannel.ChannelParameterIds.ChannelParameterId; these forms hand its show id on.
using System.Collections.Generic;
using System.Windows.Forms;
using Channel;
using ChannelParameterId = Channel.HardChannel.ChannelParameterIds.ChannelParameterId;

namespace DORVAREN.Demarcate
{
    public partial class ADemarcateParameterControl
    {
        protected void ModifyParameter(TextBox textbox, ChannelParameterId parameterId, List<ShowParamInfo> lstParamInfo)
        {
            ModifyParameter(textbox.Text, (int)parameterId, lstParamInfo);
        }

        protected void ModifyParameter(ComboBox combobox, ChannelParameterId parameterId, List<ShowParamInfo> lstParamInfo)
        {
            ModifyParameter(combobox.Text, (int)parameterId, lstParamInfo);
        }

        protected void ModifyParameter(string parameterValue, ChannelParameterId parameterId, List<ShowParamInfo> lstParamInfo)
        {
            ModifyParameter(parameterValue, (int)parameterId, lstParamInfo);
        }

        protected void BindTextBox(TextBox textBox, HardChannel channel, ChannelParameterId parameterId)
        {
            BindTextBox(textBox, channel, (int)parameterId);
        }

        protected void BindCombobox(ComboBox combobox, HardChannel channel, ChannelParameterId parameterId)
        {
            BindCombobox(combobox, channel, (int)parameterId);
        }
    }
}
