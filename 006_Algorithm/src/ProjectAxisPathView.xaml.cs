/*
 * Builds the axial path input page: the grid gets tunnel number, path and path info columns, and
 * the diagram shows an image loaded for the current language type.
 */
using System.Windows;
using System.Windows.Controls;

using Algorithm;
using Common;

namespace Algorithm
{
    /// <summary>
    /// ProjectAxisPathView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectAxisPathView : UserControl
    {
        public ProjectAxisPathView()
        {
            InitializeComponent();

            InputViewContext context = new InputViewContext();
            inputView.InitializeColumns(context, 
                ColumnTypes.TunnelNo, ColumnTypes.Path, 
                ColumnTypes.PathInfo);

            diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/ProjectAxisPathImage.png");
        }
    }
}
