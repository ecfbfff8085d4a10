/*
 * Declares two routed UI commands, ShowSetup and ShowColor, which the static constructor creates
 * once with SpectrumListView as their owner type.
 */
using System.Windows.Input;

namespace Algorithm
{
    public class ShowCommond
    {
        public static RoutedUICommand ShowSetup;

        public static RoutedUICommand ShowColor;

        static ShowCommond()
        {
            ShowSetup = new RoutedUICommand("ShowSetup", "ShowSetup", typeof(SpectrumListView));
            ShowColor = new RoutedUICommand("ShowColor", "ShowColor", typeof(SpectrumListView));
        }
    }
}
