/*
 * Pairs a node id with its display number string and owning mesh; only NodeIndex and
 * ParentMeshDomain raise change notice, and only when the value differs.
 */
using System;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class NodeIndex3D : NotifyPropertyChanged, ICloneable
    {
        protected string id;
        public String Id
        {
            get { return id; }
            // Assigning Id raises no notification.
            set {id = value;}
        }

        protected string nodeIndex;
        protected Mesh3DDomain parentMeshDomain; //所属的mesh

        public Mesh3DDomain ParentMeshDomain
        {
            get { return parentMeshDomain; }
            set { if (parentMeshDomain != value) { parentMeshDomain = value; OnPropertyChanged("ParentMeshDomain"); } }
        }

        public String NodeIndex
        {
            get { return nodeIndex; }
            set 
            {
                if (nodeIndex != value)
                {
                    nodeIndex = value;
                    OnPropertyChanged("NodeIndex");
                }
            }
        }

        public object Clone()
        {
            // Shallow copy: the clone shares the same parent mesh reference.
            return new NodeIndex3D() 
            {
                Id = Id,
                NodeIndex=NodeIndex, 
                ParentMeshDomain = ParentMeshDomain 
            };
        }
    }
}
