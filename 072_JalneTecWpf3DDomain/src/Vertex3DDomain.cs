/*
 * Groups vertexes with a set of node ids, a display color that defaults to red, and a parent mesh
 * domain. Vertexes and NodeIds raise change notifications when replaced; Color and MeshDomain do
 * not. Clone builds an independent copy of the vertex list and the id set and copies the color,
 * but leaves MeshDomain unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class Vertex3DDomain : NotifyPropertyChanged, ICloneable
    {
        private ObservableCollection<Vertex3D> vertexes = new ObservableCollection<Vertex3D>();
        public ObservableCollection<Vertex3D> Vertexes
        {
            get { return vertexes; }
            set 
            { 
                vertexes = value;
                this.OnPropertyChanged("Vertexes");
            }
        }

        private Mesh3DDomain meshDomain;

        private HashSet<string> nodeIds = new HashSet<string>();
        public HashSet<string> NodeIds
        {
            get { return nodeIds; }
            set 
            {
                nodeIds = value;
                this.OnPropertyChanged("NodeIds");
            }
        }

        private Color color = Colors.Red;
        public Color Color
        {
            get { return color; }
            set 
            {
                // The new color is stored without raising any notification, so bindings on Color
                // won't refresh by themselves.
                if (this.color != value)
                {
                    this.color = value;
                }
            }
        }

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

        public object Clone()
        {
            var domain = new Vertex3DDomain();
            domain.Color = this.Color;
            if (this.Vertexes != null)
            {
                // Each vertex is cloned through its own Clone. The "as" cast yields null for any
                // clone that is not a Vertex3D, and that entry becomes null in the copy.
                domain.Vertexes = new ObservableCollection<Vertex3D>(this.Vertexes.Select(F =>F.Clone() as Vertex3D ));
            }
            if (this.NodeIds != null)
            {
                // A separate set of the same id strings, so later changes to either domain's ids
                // don't reach the other.
                domain.NodeIds = new System.Collections.Generic.HashSet<string>(this.NodeIds);
            }
            return domain;
        }
    }
}
