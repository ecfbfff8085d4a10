/*
 * Abstract command argument that adds a center point and a parameter-edit flag; subclasses build
 * the resulting Mesh3DDomain in GetModel.
 */
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Domain
{
    public abstract class MeshGeometry : CmdArg
    {
        private bool canEditParameter;
        public Point3D Center
        {
            get;
            set;
        }

        public bool CanEditParameter
        {
            get { return canEditParameter; }
            set
            {
                // Notifies only when the value actually differs; Center raises no notification at
                // all.
                if (canEditParameter != value)
                {
                    canEditParameter = value;
                    OnPropertyChanged("CanEditParameter");
                }
            }
        }

        public abstract Mesh3DDomain GetModel();
    }

}
