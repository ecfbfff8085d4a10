/*
 * Models one mesh edge between two nodes and reports its edits: the vertex id setters raise
 * PropertyStateChanged carrying the old value, and activity changes raise ActiveStateChanged,
 * alongside ordinary property notification. The displayed node numbers are derived lazily by
 * looking up the two ids held in LineVertexes in the parent mesh's node list, and are redone
 * whenever the parent or LineVertexes is replaced. Setting a node number works the other way,
 * finding the node by number and writing its id into Vertex1 or Vertex2.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using ObdeVio;
using System.Collections.ObjectModel;

namespace JalneTec.Wpf3D.Domain
{
    /// <summary>
    /// 线单元：
    /// </summary>
    public class Line3D : NotifyPropertyChanged, ICloneable
    {       
        protected int index = -1;   //线序

        /// <summary>
        /// Each new line gets an id from IdCreator.CreateId; Clone overwrites it with the source's
        /// id.
        /// </summary>
        protected String id = IdCreator.CreateId();

        protected bool isActive = false; //是否替换的active 线
        public event StateChangedHandler ActiveStateChanged;

        protected Mesh3DDomain parentMeshDomain; //所属
        public event StateChangedHandler PropertyStateChanged;

        protected ObservableCollection<String> lineVertexes = new ObservableCollection<string>();

        protected String vertex1 = String.Empty; //节点1
        protected String vertex2 = String.Empty; //节点2
              
        
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Vertex1
        {
            get { return vertex1; }
            set
            {
                if (value != vertex1)
                {

                    // The state event fires before vertex1 is assigned, so a handler reading the
                    // line still sees the old value alongside OldValue.
                    StateArgs args = new StateArgs();
                    args.NewValue = value;
                    args.OldValue = vertex1;
                    args.PropertyName = "Vertex1";                 
                    if(PropertyStateChanged!=null)
                       PropertyStateChanged(this, args);

                    vertex1 = value;

                    OnPropertyChanged("Vertex1");
                }
            }
        }
        public string Vertex2
        {
            get { return vertex2; }
            set
            {
                if (value != vertex2)
                {
                    StateArgs args = new StateArgs();
                    args.NewValue = value;
                    args.OldValue = vertex2;
                    args.PropertyName = "Vertex2";
                    if (PropertyStateChanged != null)
                        PropertyStateChanged(this, args);

                    vertex2 = value;

                    OnPropertyChanged("Vertex2");
                }
            }
        }

        public ObservableCollection<String> LineVertexes
        {
            get { return lineVertexes; }
            // Replacing the list re-derives node numbers from it; edits made inside the same
            // collection do not.
            set { lineVertexes = value; InitializationNodeIndexes(); OnPropertyChanged("LineVertexes"); }
        }

        public Mesh3DDomain ParentMeshDomain
        {
            get { return parentMeshDomain; }
            set
            {
                if(parentMeshDomain!= value)
                {
                    parentMeshDomain = value;
                    InitializationNodeIndexes();

                    OnPropertyChanged("ParentMeshDomain");
                }
            }
        }


        #region for editing and show 

        /// <summary>
        /// 线的序号 ，由1开始  LineIndex-OutMesh.LineIndex
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged("Index"); }
        }

        /// <summary>
        /// 是否是活动的LineDomain：用于掩膜的起点线与终点线
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set 
            {
                if (isActive != value)
                {
                    // Unlike the vertex setters, the new value is stored before ActiveStateChanged
                    // fires, so handlers observe the new state.
                    StateArgs args = new StateArgs();
                    args.OldValue = isActive;
                    args.NewValue = value;

                    isActive = value;
                    if (ActiveStateChanged != null)
                        ActiveStateChanged(this, args);
                    OnPropertyChanged("IsActive"); 
                }
            }  
        }

        protected string nodeIndex1 = null;
        /// <summary>
        /// 点1的序号 240626节点的序号直接由节点产生，不用产生，所以这里将int由改为字符串
        /// </summary>
        public string NodeIndex1
        {
            get
            {
                // The field stays null until a parent mesh, exactly two LineVertexes and a
                // non-empty node list are present, so each read retries the lookup until then.
                if (nodeIndex1 == null)
                    InitializationNodeIndexes();
                return nodeIndex1; 
            }
            set 
            {
                if(nodeIndex1!=value)
                {
                    // The number is matched against the parent's node list; with no match the
                    // field is left unchanged but the notice is still raised so listeners re-read
                    // it. A match writes the node's id to Vertex1, raising its state event, while
                    // LineVertexes itself is not touched.
                    NodeIndex3D vtemp = parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.NodeIndex == value);
                    if (vtemp == null) { OnPropertyChanged("NodeIndex1"); return; }
                    else
                        Vertex1 = vtemp.Id;
                   
                    nodeIndex1 = value;
                    OnPropertyChanged("NodeIndex1");
                }
            }
        }

        protected string nodeIndex2 = null;
        /// <summary>
        /// 点2的序号
        /// </summary>
        public string NodeIndex2
        {
            get 
            {
                if (nodeIndex2 == null)
                    InitializationNodeIndexes();
                return nodeIndex2; 
            }
            set 
            {
                if(nodeIndex2 != value)
                {
                    // Same lookup as NodeIndex1, writing the found id to Vertex2.
                    NodeIndex3D vtemp = parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.NodeIndex == value);
                    if (vtemp == null) { OnPropertyChanged("NodeIndex2"); return; }
                    else
                        Vertex2 = vtemp.Id;

                    nodeIndex2 = value;
                    OnPropertyChanged("NodeIndex2");
                }                
            }
        }

        /// <summary>
        /// 根据节点集合线属性节点初始化
        /// </summary>
        void InitializationNodeIndexes()
        {
            // The lookup is by id; an id missing from the node list leaves that number null.
            if (parentMeshDomain != null && lineVertexes != null && lineVertexes.Count == 2 && parentMeshDomain.NodeIndex.NodeIndexes.Count > 0)
            {
                // Position 0 of LineVertexes feeds NodeIndex1 and position 1 feeds NodeIndex2; the
                // fields are written directly, so no setter lookup or state event runs.
                NodeIndex3D n1 = parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.Id == lineVertexes[0]);
                NodeIndex3D n2 = parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.Id == lineVertexes[1]);
                nodeIndex1 = n1 == null ? null : n1.NodeIndex;
                nodeIndex2 = n2 == null ? null : n2.NodeIndex;
                OnPropertyChanged("NodeIndex1");
                OnPropertyChanged("NodeIndex2");
            }
        }
        #endregion

        #region ICloneable 成员

        public object Clone()
        {
            // Copies only Id, index and a new list of the vertex id strings; parent, activity and
            // Vertex1/Vertex2 keep defaults, and with no parent the LineVertexes setter resolves
            // no node numbers.
            return new Line3D
            {
                Id = Id,
                index = index,
                LineVertexes = new ObservableCollection<string>(LineVertexes.Select(F => F.ToString()))        
            };
        }
        #endregion


        /// <summary>
        /// 方便以后扩展：比如设置为红色选中状态
        /// </summary>
        public void SetActive(bool active) { isActive = active;OnPropertyChanged("IsActive"); }
        
    }
}
