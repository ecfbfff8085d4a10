/*
 * Sets up the discrete custom view by configuring its input table with the sensor and test columns
 * and showing a language-specific diagram image.
 */
using Common;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for DiscreteCustomView.xaml
    /// </summary>
    public partial class DiscreteCustomView : UserControl
    {
        public DiscreteCustomView()
        {
            InitializeComponent();

            InputViewContext inputContext = new InputViewContext();
            // The column list starts with default(ColumnTypes) and is followed by the four sensor
            // and test columns.
            inputView.InitializeColumns(inputContext, default(ColumnTypes), ColumnTypes.SensorA, ColumnTypes.SensorB, ColumnTypes.TestNo, ColumnTypes.TestArea);

            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/DiscreteCustomImage.png");
        }
    }
}
