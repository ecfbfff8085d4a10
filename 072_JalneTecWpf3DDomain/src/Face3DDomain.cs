/*
 * Holds the triangle faces of one mesh, the set of position ids they draw from, a display color
 * and a link back to the owning mesh. Mesh3DBuildHelper fills Faces and NodeIds. Clone produces an
 * independent copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class Face3DDomain : NotifyPropertyChanged, ICloneable
    {

        /// <summary>
        /// Position ids of the mesh. The builder gives each domain its own copy of this set, so
        /// editing it here leaves the other domains unchanged.
        /// </summary>
        private HashSet<string> nodeIds = new HashSet<string>();
        public HashSet<string> NodeIds
        {
            get { return nodeIds; }
            set
            {
                nodeIds = value;
                OnPropertyChanged("NodeIds");
            }
        }
        private ObservableCollection<Face3D> faces = new ObservableCollection<Face3D>();
        public ObservableCollection<Face3D> Faces
        {
            get { return faces; }
            set
            {
                faces = value;
                OnPropertyChanged("Faces");
            }
        }



        private Color color = Color.FromArgb(255, 4, 90, 193);
        public Color Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                }
            }
        }

        private Mesh3DDomain meshDomain;
        public Mesh3DDomain MeshDomain
        {
            get { return meshDomain; }
            set
            {
                if (meshDomain != value)
                {
                    meshDomain = value;
                }
            }
        }

        /// <summary>
        /// Each face is cloned through its own Clone and the id set is copied, so the copy shares
        /// no collections with this one. Color is carried over, but MeshDomain is left unset on the
        /// copy.
        /// </summary>
        public object Clone()
        {
            Face3DDomain f = new Face3DDomain();
            f.Color = Color;
            if (faces != null)
            {
                f.faces =
                    new ObservableCollection<Face3D>(faces.Select(F => F.Clone() as Face3D));
            }
            if (nodeIds != null)
            {
                f.nodeIds = new HashSet<string>(nodeIds);
            }
            return f;
        }
    }
}
