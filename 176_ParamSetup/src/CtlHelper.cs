/*
 * Extension methods on object that switch a Grid between its display child and its TextBox child.
 * ShowTextBox takes the Grid, while HideTextBox takes the TextBox and reaches the Grid through
 * Parent. A sender of any other type is ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
	public static class CtlHelper
	{
        /// <summary>
        ///  输入框显示，按钮隐藏
        /// </summary>
        /// <param name="sender"></param>
		public static void ShowTextBox(this object sender)
		{
            if (sender != null)
            {
                Grid grid = sender as Grid;

                if (grid != null)
                {
                    // Child 0 must be the display element and child 1 the text box, and the Grid
                    // needs at least two children.
                    grid.Children[0].Visibility = Visibility.Collapsed;
                    grid.Children[1].Visibility = Visibility.Visible;
                    grid.Children[1].Focus();
                 }
            }
		}
		/// <summary>
        ///  输入框隐藏，按钮显示
        /// </summary>
        /// <param name="sender"></param>
		public static void HideTextBox(this object sender)
		{
            TextBox textBox = sender as TextBox;
            if (sender != null)
            {
                if (textBox != null)
                {
                    Grid grid = textBox.Parent as Grid;
                    grid.Children[0].Visibility = Visibility.Visible;
                    grid.Children[1].Visibility = Visibility.Collapsed;
                }
            }

		}
	}
}
