/*
 * A user control that stays hidden unless told the signal is over range, and that passes mouse
 * clicks on to subscribers. The constructor hides it at once, because the overload status it
 * passes is not over range. Clicks reach HintManuChage only after InitHint has stored a view form
 * and attached the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// OverLoadHint.xaml 的交互逻辑
    /// </summary>
    public partial class OverLoadHint : UserControl
    {
        public EventHandler HintManuChage;
        private ViewForm vf;

        public OverLoadHint()
        {
            InitializeComponent();

            UpdateHint(ViewControl.SignalStatus.OverLoad);
        }

        /// <summary>
        /// 初始化提示
        /// </summary>
        /// <param name="viewForm"></param>
        public void InitHint(ViewForm viewForm)
        {
            vf = viewForm;

            this.MouseDown += new MouseButtonEventHandler(imgState_MouseDown);
        }

        private void UpdateHint(ViewControl.SignalStatus imgType)
        {
            // Only OverRange shows the hint; every other status, OverLoad included, collapses it.
            if (imgType != ViewControl.SignalStatus.OverRange)
            {
                WindowVisibility = Visibility.Collapsed;//改成不显示
            }
            else
            {
                WindowVisibility = Visibility.Visible;
            }
        }

        private Visibility WindowVisibility
        {
            set
            {
                // BeginInvoke queues the change on the control's UI thread, so it applies later
                // and may be set from other threads.
                this.Dispatcher.BeginInvoke(new System.Action(() => { this.Visibility = value; }));
            }
        }

        private void imgState_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (vf == null)
                return;

            if (HintManuChage == null)
                return;

            HintManuChage(sender, e);

            Thread.Sleep(50);
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {

        }
    }
}
