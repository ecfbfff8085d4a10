/*
 * Groups measure indexes with a set of node ids and a parent mesh domain. The two collections are
 * notifying properties. Clone gives the copy its own collection objects, but the MeasureIndex3D
 * items in them are the same instances. MeshDomain is not carried into the clone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class MeasureIndex3DDomain : NotifyPropertyChanged, ICloneable
    {
        private ObservableCollection<MeasureIndex3D> measureIndexes = new ObservableCollection<MeasureIndex3D>();
        public ObservableCollection<MeasureIndex3D> MeasureIndexes
        {
            get { return measureIndexes; }
            set 
            {
                measureIndexes = value;
                this.OnPropertyChanged("MeasureIndexes");
            }
        }

        private HashSet<string> nodeids = new HashSet<string>();
        public HashSet<string> NodeIds
        {
            get { return nodeids; }
            set 
            {
                nodeids = value;
                this.OnPropertyChanged("NodeIds"); 
            }
        }

        private Mesh3DDomain meshDomain;
        public Mesh3DDomain MeshDomain
        {
            get { return meshDomain; }
            // Unlike the two collection properties, this setter raises no change notification.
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
            MeasureIndex3DDomain domain = new MeasureIndex3DDomain();
            if (this.NodeIds != null)
            {
                // A new set holding the same strings, so adding or removing ids in the copy leaves
                // the source set untouched.
                domain.NodeIds = new System.Collections.Generic.HashSet<string>(this.NodeIds);
            }
            if (this.MeasureIndexes != null)
            {
                // The list is new, but each MeasureIndex3D is shared with the source.
                domain.MeasureIndexes = new ObservableCollection<MeasureIndex3D>(this.MeasureIndexes);
            }

            return domain;
        }
    }

}
