using System.Windows.Controls;

namespace ParamSetup
{
    /// <summary>
    /// 振弦式应变(测量类型115)的下方面板；EditChannalView 只把它放入面板，不设置内容
    /// </summary>
    public partial class VibStrainWayView : UserControl
    {
        public VibStrainWayView()
        {
            InitializeComponent();
        }
    }
}
