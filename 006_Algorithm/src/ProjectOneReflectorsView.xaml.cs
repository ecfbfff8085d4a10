/*
 * Builds the one-reflector input page: default(ColumnTypes) is passed ahead of the tunnel number,
 * test number, test info and test area columns, and the diagram shows an image loaded for the
 * current language type.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

using Algorithm;

namespace Algorithm
{
    /// <summary>
    /// ProjectOneReflectorsView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectOneReflectorsView : UserControl
    {
        public ProjectOneReflectorsView()
        {
            InitializeComponent();

            InputViewContext context = new InputViewContext();
            inputView.InitializeColumns(context, default(ColumnTypes), ColumnTypes.TunnelNo, ColumnTypes.TestNo,
                    ColumnTypes.TestInfo, ColumnTypes.TestArea);

            diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/ProjectOneReflectorsImage.png");
        }
    }
}
