/*
 * Specializes TriggerSetupWindow so that its trigger setup area is a TrigValueView with a top
 * margin of 5.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Channel;

namespace ParamCommonControl
{
    internal class SoundTriggerSetupWindow : TriggerSetupWindow
    {
        protected override StartTrig.BaseTrigSetup CreateBaseTrigSetup()
        {
            return new StartTrig.TrigValueView() { Margin = new Thickness(0, 5, 0, 0) };
        }
    }
}
