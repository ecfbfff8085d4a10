/*
 * Small floating window that is dragged by its top strip, and whose SetButtonEnable shows or hides
 * the whole window instead of enabling individual controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// FloatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FloatWindow : Window
    {
        public FloatWindow()
        {
            InitializeComponent();
        }

        private void FloatWindow_MouseLeftButtonDown(object sender,MouseButtonEventArgs e)
        {
            // The drag area is the full width by the top 20 pixels; clicks below it do not move
            // the window.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        public void SetButtonEnable(bool isEnable)
        {
            if (isEnable)
            {
                Show();
            }

            else
            {
                Hide();
            }
        }
    }
}
