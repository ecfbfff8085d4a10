/*
 * Sets up the input grid with tunnel number, test number, test info and test area columns, and
 * shows a diagram image chosen by language.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace Algorithm
{
    public partial class PreciseSphereView : UserControl
    {
        public PreciseSphereView()
        {
            InitializeComponent();
            var context = new InputViewContext();
            inputView.InitializeColumns(context, ColumnTypes.TunnelNo, ColumnTypes.TestNo, ColumnTypes.TestInfo,
                                        ColumnTypes.TestArea);

            diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/PreciseSphereImage.png");
        }
    }
}
