/*
 * Code-behind for the power-switching view: after loading its XAML, it binds the quality, rigidity
 * and damping grids to freshly built row lists, one IncrementParam per position.
 */
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// PowerChangeView.xaml 的交互逻辑
    /// </summary>
    public partial class PowerChangeView : UserControl
    {
        public PowerChangeView()
        {
            InitializeComponent();

            InitUI();
        }
        private void InitUI()
        {
            QulityParam param = new QulityParam();
            qualityGrid.ItemsSource = param.m_lstParam;

            RigidityParam param1 = new RigidityParam();
            rigidityGrid.ItemsSource = param1.m_lstParam;

            DampParam param2 = new DampParam();
            dampGrid.ItemsSource = param2.m_lstParam;

            return;
        }

        /// <summary>
        /// OnCloseModule calls this, but it releases nothing.
        /// </summary>
        public void Dispose()
        {

        }


    }
}
