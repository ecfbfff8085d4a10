/*
 * User control that sets up its input grid with tunnel number, path and path info columns and
 * shows a language-specific path image loaded from configuration.
 */
using System.Windows.Controls;
using System.IO;
using Common;

namespace Algorithm
{
    /// <summary>
    /// PreciseHelicalPathView.xaml 的交互逻辑
    /// </summary>
    public partial class PreciseHelicalPathView : UserControl
    {
        public PreciseHelicalPathView()
        {
            InitializeComponent();
            InputViewContext context = new InputViewContext();
            inputView.InitializeColumns(context, ColumnTypes.TunnelNo, ColumnTypes.Path,ColumnTypes.PathInfo);
            dvView.Source = Common.DHNode.LoadConfigBitmapByLanguageType("Acoustics/PreciseHelicalPathImage.png");
        }
    }
}
