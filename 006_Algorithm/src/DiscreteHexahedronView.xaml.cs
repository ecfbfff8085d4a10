/*
 * Sets up a user control whose input grid shows the working condition, sensor A, sensor B, test
 * number and test area columns, and whose diagram shows an image picked by language.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
namespace Algorithm
{
    public partial class DiscreteHexahedronView : UserControl
    {
        public DiscreteHexahedronView()
        {
            InitializeComponent();

            //指定外形显示列有哪些
            InputViewContext context = new InputViewContext();
            this.inputView.InitializeColumns(context,
                ColumnTypes.WorkingCondition,
                ColumnTypes.SensorA,
                ColumnTypes.SensorB
                ,ColumnTypes.TestNo,
                ColumnTypes.TestArea);

            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/DiscreteHexahedronImage.png");
        }
    }
}
