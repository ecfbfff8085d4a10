/*
 * Small floating window that can be dragged only by a 20-pixel strip along its top. Its buttons
 * are wired by the code that creates it, and SetButtonEnable shows or hides the whole window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using ViewControl;
using ZalneBex;

namespace MilaRix
{
    public partial class FloatWindow : Window
    {
        /// <summary>
        /// 浮动窗体
        /// </summary>
        public FloatWindow()
        {
            this.InitializeComponent();
        }

        private void FloatWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press below the top 20 pixels does not start a drag.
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
                this.Show();
            }
            else
            {
                this.Hide();
            }
        }
    }
}
