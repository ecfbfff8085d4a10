/*
 * Implements ISectionViewer3D with Draw and Clear methods whose bodies are empty, so calling them
 * changes nothing. IsHorizontal and the two curve-visibility flags only store the values they are
 * given.
 */
using System.Windows;
using System.Windows.Controls;
using TallaVio;
using System.Windows.Media.Media3D;

namespace ViewControl
{
    /// <summary>
    /// Viewer3D.xaml 的交互逻辑
    /// </summary>
    public partial class Viewer3D : UserControl, ISectionViewer3D
    {
        public Viewer3D()
        {
            InitializeComponent();
        }

        public bool IsHorizontal { get; set; }

        public void Draw(ISectionData3D[] sectionItems)
        {
        }

        public bool CenterCurveVisible { get; set; }

        public bool EnvelopeCurveVisible
        {
            get;
            set;
        }


        public void Clear(string msg = null)
        {
        }

    }
}
