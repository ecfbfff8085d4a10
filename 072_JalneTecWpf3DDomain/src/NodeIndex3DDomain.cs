/*
 * Holds a mesh's node list and a set of node ids, each replaceable as a whole with change notice,
 * plus an owning mesh reference that is set without notice.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;



namespace JalneTec.Wpf3D.Domain
{
    public class NodeIndex3DDomain : NotifyPropertyChanged, ICloneable
    {
        ObservableCollection<NodeIndex3D> nodeIndexes = new ObservableCollection<NodeIndex3D>();
        public ObservableCollection<NodeIndex3D> NodeIndexes
        {
            get { return nodeIndexes; }
            set { nodeIndexes = value; OnPropertyChanged("NodeIndexes"); }
        }

        /// <summary>
        /// Kept separately from NodeIndexes; nothing here keeps the two in step.
        /// </summary>
        HashSet<string> nodeIds = new HashSet<string>();
        public HashSet<string> NodeIds
        {
            get { return nodeIds; }
            set { nodeIds = value; OnPropertyChanged("NodeIds"); }
        }

       

        Mesh3DDomain meshDomain = null;
        public Mesh3DDomain MeshDomain
        {
            get { return meshDomain; }
            set 
            { 
                if(meshDomain!=value)
                {
                    meshDomain = value;
                }
            }
        }
        #region ICloneable 成员

        public object Clone()
        {
            // The clone gets new collections but shares the same NodeIndex3D objects, which are
            // not cloned, and its MeshDomain is left null.
            NodeIndex3DDomain dmn = new NodeIndex3DDomain();
            if (NodeIds != null)
                dmn.NodeIds = new HashSet<string>(NodeIds); 
            if (NodeIndexes != null)
                dmn.NodeIndexes = new ObservableCollection<NodeIndex3D>(NodeIndexes); 
            return dmn;
        }

        #endregion
    }
}
