/*
 * Pairs a display name with the signal it refers to.
 */
using System.Windows.Controls;
using System.Windows;
using ObdeVio;


namespace Algorithm
{
    public class SignalChannel
    {
        public string DisplayName { get; set; }
        public Signal TargetSignal { get; set; }
    }
}
