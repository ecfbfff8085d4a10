/*
 * Toggles an in-place editor inside a Grid whose first child is the display element and whose
 * second child is the editor. ShowTextBox swaps them and focuses the editor, and HideTextBox swaps
 * them back when it is given the editor TextBox.
 */
using System.Windows.Controls;
using System.Windows;
using FenbeVel;

namespace ParamCommonControl
{
    public static class CtlHelper
    {
        public static void ShowTextBox(this object sender)
        {
            if (sender == null)
            {
                return;
            }
            Grid grid = sender as Grid;
            if (grid == null)
            {
                return;
            }
            grid.Children[0].Visibility = Visibility.Hidden;
            grid.Children[1].Visibility = Visibility.Visible;
            grid.Children[1].Focus();
            // Removing before adding keeps exactly one numeric-key filter subscribed even when the
            // grid is shown again and again.
            grid.Children[1].PreviewKeyDown -= WpfExtFun.FloatGreaterZeroNumKeys_PreviewKeyDown;
            grid.Children[1].PreviewKeyDown += WpfExtFun.FloatGreaterZeroNumKeys_PreviewKeyDown;
        }

        public static void HideTextBox(this object sender)
        {
            if (sender == null)
            {
                return;
            }
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }
            Grid grid = txtBox.Parent as Grid;
            grid.Children[0].Visibility = Visibility.Visible;
            grid.Children[1].Visibility = Visibility.Hidden;
        }
    }
}
