/*
 * Defines two WPF routed UI commands, ShowColor and ShowSetup, each registered with MathView as
 * its owner type.
 */
using System.Windows.Input;

namespace Algorithm
{
    public class ShowCommond
    {
        public static RoutedUICommand ShowSetup;
        public static RoutedUICommand ShowColor;
        /// <summary>
        /// The static constructor runs before either field is first read, so bindings never see
        /// them null.
        /// </summary>
        static ShowCommond()
        {
            ShowColor = new RoutedUICommand("ShowColor", "ShowColor", typeof(MathView));

            ShowSetup = new RoutedUICommand("ShowSetup", "ShowSetup", typeof(MathView));
        }
    }
}
