/*
 * Sets up the quarter-sphere project input grid with the tunnel, test number, test info and test
 * area columns, and loads a diagram image chosen by the current language.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace Algorithm
{
    /// <summary>
    /// ProjectQuarterSphereView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectQuarterSphereView : UserControl
    {

        public ProjectQuarterSphereView()
        {
            InitializeComponent();

            InputViewContext context = new InputViewContext();
            

            // The context and the list of column types are passed to the input view, which builds
            // the grid in this order.
            inputView.InitializeColumns(context,
                new ColumnTypes[] { ColumnTypes.TunnelNo, 
                                    ColumnTypes.TestNo,
                                                
                                    ColumnTypes.TestInfo,
                                    ColumnTypes.TestArea });

            diagramView.Source = Common.DHNode.LoadConfigBitmapByLanguageType("Acoustics/ProjectQuarterSphereImage.png");
        }
    }
}
