/*
 * Code-behind for the animation panel: when the animation checkbox is unchecked, it raises
 * UncheckAnimation so that outside code can react.
 */
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// AnimationView.xaml 的交互逻辑
    /// </summary>
    public partial class AnimationView : UserControl
    {
        public AnimationView()
        {
            InitializeComponent();
        }

        private void cbAnimation_Unchecked(object sender, RoutedEventArgs e)
        {
            // Skips the call when no handler is attached.
            if (null != m_UncheckAnimation)
            {
                m_UncheckAnimation();
            }
        }

        /// <summary>
        /// Custom accessors store handlers in the private delegate, which cbAnimation_Unchecked
        /// invokes.
        /// </summary>
        public event System.Action UncheckAnimation
        {
            add
            {
                m_UncheckAnimation += value;
            }
            remove
            {
                m_UncheckAnimation -= value;
            }
        }

        private System.Action m_UncheckAnimation;
    }
}
