/*
 * Groups a mesh's vertex axes with a set of node ids; both collections can be replaced whole with
 * change notice, while the mesh reference changes silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Collections.ObjectModel;

namespace JalneTec.Wpf3D.Domain
{
    public class VertexAxis3DDomain : NotifyPropertyChanged, ICloneable
    {
        ObservableCollection<VertexAxis3D> vertexAxises = new ObservableCollection<VertexAxis3D>();
        public ObservableCollection<VertexAxis3D> VertexAxises
        {
            get { return vertexAxises; }
            set { vertexAxises = value; OnPropertyChanged("VertexAxises"); }
        }

        Mesh3DDomain meshDomain=null;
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
        /// Nothing here keeps this set in step with VertexAxises.
        /// </summary>
        HashSet<string> nodeIds = new HashSet<string>();
        public HashSet<string> NodeIds
        {
            get { return nodeIds; }
            set { nodeIds=value;OnPropertyChanged("NodeIds"); }
        }
      
        #region ICloneable 成员      
        public object Clone()
        {
            VertexAxis3DDomain dmn = new VertexAxis3DDomain();
            if (VertexAxises != null)
                dmn.VertexAxises = new ObservableCollection<VertexAxis3D>(VertexAxises.Select(F => F.Clone() as VertexAxis3D));

            if (NodeIds != null)
                dmn.NodeIds = new HashSet<string>(NodeIds);
            return dmn;
        }
        #endregion
    }
}
