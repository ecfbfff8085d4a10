/*
 * Code-behind that, after loading its XAML, sets the input grid's columns in a fixed order and
 * loads the language-specific surface layout image.
 */
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// ProjectThreeReflectorsView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectThreeReflectorsView : UserControl
    {
        public ProjectThreeReflectorsView()
        {

            InitializeComponent();

            // 1.配置inputView的列
            InputViewContext inputContext = new InputViewContext();
            // Columns appear in the order passed, starting with an empty column.
            inputView.InitializeColumns(inputContext,
                ColumnTypes.Empty,
                ColumnTypes.TunnelNo,
                ColumnTypes.TestNo,
                ColumnTypes.TestInfo,
                ColumnTypes.TestArea);

            //  设置 测量表面布置图片
            diagramView.Source = Common.DHNode.LoadConfigBitmapByLanguageType(@"Acoustics/ProjectThreeReflectorsImage.png");

        }
    }
}
