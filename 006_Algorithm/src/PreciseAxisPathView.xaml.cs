/*
 * Sets up the input grid with tunnel number, path and path info columns and shows the diagram
 * image for the current language, loaded from the configuration.
 */
using System.Windows.Controls;
using Common;

namespace Algorithm
{
    /// <summary>
    /// PreciseAxisPathView.xaml 的交互逻辑
    /// </summary>
    public partial class PreciseAxisPathView : UserControl
    {
        public PreciseAxisPathView()
        {
            InitializeComponent();
            InputViewContext context = new InputViewContext();
            inputView.InitializeColumns(context, ColumnTypes.TunnelNo, ColumnTypes.Path, ColumnTypes.PathInfo);

            diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/PreciseAxisPathImage.png");
        }
    }
}
