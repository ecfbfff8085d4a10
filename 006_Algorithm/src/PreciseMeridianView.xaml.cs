/*
 * Sets up the precise meridian view by configuring its input table with the tunnel, path and
 * path-info columns and loading a language-specific diagram image.
 */
using Common;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for PreciseMeridianView.xaml
    /// </summary>
    public partial class PreciseMeridianView : UserControl
    {
        public PreciseMeridianView()
        {
            InitializeComponent();

            InputViewContext inputContext = new InputViewContext();

            inputView.InitializeColumns(inputContext, ColumnTypes.TunnelNo, ColumnTypes.Path, ColumnTypes.PathInfo);

            // The image path is relative. A derived view may replace this image after loading.
            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/PreciseMeridianImage.png");
        }
    }
}
