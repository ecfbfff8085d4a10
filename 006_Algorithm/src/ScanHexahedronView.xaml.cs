/*
 * Code-behind that, after loading its XAML, configures the input grid with an empty column, two
 * sensor columns and a path column, and loads the language-specific scan layout image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Algorithm
{
    /// <summary>
    /// ScanHexahedronView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanHexahedronView : UserControl
    {
        public ScanHexahedronView()
        {
            InitializeComponent();

            // 1.配置inputView的列
            InputViewContext inputContext = new InputViewContext();
            inputView.InitializeColumns(inputContext,
                ColumnTypes.Empty,
                ColumnTypes.SensorA,
                ColumnTypes.SensorB,
                ColumnTypes.Path);
 
            //  设置 测量表面布置图片
            diagramView.Source = Common.DHNode.LoadConfigBitmapByLanguageType(@"Acoustics/ScanHexahedronImage.png");
        }
    }
}
