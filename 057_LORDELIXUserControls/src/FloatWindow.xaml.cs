/*
 * A WPF window that can be dragged only by a strip along its top edge, and that callers show or
 * hide through one boolean method.
 */
namespace LORDELIX.UserControls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// FloatWindow
    /// </summary>
    public partial class FloatWindow : System.Windows.Window {
        public FloatWindow() {
            InitializeComponent();
        }
        private void FloatWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // The strip spans the full width and the top 20 units, so a press at y = 25 does not
            // start a drag.
            System.Windows.Rect dragArea = new System.Windows.Rect(0, 0, this.Width, 20);
            if(dragArea.Contains(e.GetPosition(this)))
                this.DragMove();
        }
        
        /// <summary>
        /// Hide keeps the window object alive, unlike Close, so a later call with true can show it
        /// again.
        /// </summary>
        public void SetButtonEnable(bool isEnable) {
            if(isEnable)
                this.Show();
            else
                this.Hide();
        }
    }
}
