/*
 * Keeps the column count of a UniformGrid equal to the number of status entries in the bound
 * DataReback, so all statuses sit in one row. The grid and the data context can become available
 * in either order, so SetColumns runs on the control's Loaded, on DataContextChanged and on the
 * grid's own Loaded. It does nothing until both are present.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Common;
using ObdeVio;
using System.Windows.Controls.Primitives;

namespace ParamCommonControl
{
    /// <summary>
    /// ChannelStatusView.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelStatusView : UserControl
    {
        /// <summary>
        /// Captured from the grid's Loaded event; until then SetColumns returns early.
        /// </summary>
        UniformGrid m_UniformGrid;

        public ChannelStatusView()
        {
            InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ChannelStatusView_DataContextChanged);
            this.Loaded += new RoutedEventHandler(ChannelStatusView_Loaded);
        }

        void ChannelStatusView_Loaded(object sender, RoutedEventArgs e)
        {
            SetColumns();
        }

        void ChannelStatusView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetColumns();

        }

        private void UniformGrid_Loaded(object sender, RoutedEventArgs e)
        {
            m_UniformGrid = sender as UniformGrid;
            SetColumns();

        }

        /// <summary>
        /// 依数据对象状态个数设置 每行状态个数
        /// </summary>
        private void SetColumns()
        {
            if (this.DataContext == null || m_UniformGrid == null)
            {
                return;
            }
            var m_StatusInfos = (this.DataContext as DataReback).StatusInfos;
            // For example, four StatusInfos give Columns = 4.
            m_UniformGrid.Columns = m_StatusInfos.Count;

        }
    }
}
