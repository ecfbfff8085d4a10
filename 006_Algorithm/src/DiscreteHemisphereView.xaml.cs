/*
 * Code-behind for a user control that, once its XAML is loaded, sets up the input grid with four
 * columns and shows a diagram image chosen by language.
 */
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// DiscreteHemisphereView.xaml 的交互逻辑
    /// </summary>
    public partial class DiscreteHemisphereView : UserControl
    {
        public DiscreteHemisphereView()
        {
            InitializeComponent();
            InputViewContext context = new InputViewContext();
            inputView.InitializeColumns(context, ColumnTypes.SensorA, ColumnTypes.SensorB, ColumnTypes.TestNo, ColumnTypes.TestArea);
            diagramView.Source = Common.DHNode.LoadConfigBitmapByLanguageType("Acoustics/DiscreteHemisphereImage.png");
        }
    }
}
