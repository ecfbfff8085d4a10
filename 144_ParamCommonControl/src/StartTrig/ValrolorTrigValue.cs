/*
 * Trigger value view that hides its base class's unit label when constructed.
 */
using System.Windows;
using Common;
using FenbeVel;

namespace ParamCommonControl.StartTrig
{
    class ValrolorTrigValue : TrigValueView
    {
        public ValrolorTrigValue() : base()
        {
            m_tbUnit.Visibility = Visibility.Hidden;
        }
    }
}
