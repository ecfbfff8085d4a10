using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// This class provides a new method to show bar diagram in 3D. 
    /// </summary>
    public partial class MACView : UserControl
    {
        // Windows Member Variables

        #region ## private fields

        private DispatcherTimer timer = new DispatcherTimer();
        #endregion ## private fields
    }
}
