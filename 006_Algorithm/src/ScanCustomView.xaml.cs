/*
 * On construction, gives the input grid tunnel number, sensor A, sensor B and path columns. It
 * then shows the language-specific scan diagram loaded through DHNode.
 */
using System.Windows.Controls;
using Common;

namespace Algorithm
{
    /// <summary>
    /// ScanCustomView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCustomView : UserControl
    {
        public ScanCustomView()
        {
            InitializeComponent();
            InputViewContext context = new InputViewContext();
            this.inputView.InitializeColumns(context, new ColumnTypes[] { ColumnTypes.TunnelNo, ColumnTypes.SensorA, ColumnTypes.SensorB, ColumnTypes.Path });
            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/ScanCustomImage.png");
        }
    }
}
