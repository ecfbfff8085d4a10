/*
 * MSFView keeps all of MACView and changes only ViewName to "MSF". ViewerData stores the direction
 * the y labels are bound to, starting at (1,0,1), and raises the change notification only when a
 * different vector is assigned.
 */
using System.Windows.Media.Media3D;
using ObdeVio;

namespace ModalAnalysis.Views
{
    public class MSFView : MACView
    {
        #region ## private fields

        public override string ViewName { get { return "MSF"; } }

        #endregion ## private fields
    }

    #region ## private class
    internal class ViewerData : NotifyPropertyChanged
    {
        // Viewer3D Direction
        private Vector3D direction;

        public ViewerData()
        {
            this.direction = new Vector3D(1, 0, 1);
        }

        public Vector3D Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                if (value == this.direction)
                {
                    return;
                }
                this.direction = value;
                this.OnPropertyChanged("Direction");
            }
        }
    }
    #endregion ## private class
}
