/*
 * Shows a 3D mesh next to a grid of its measure points and keeps the two in step. Init clears the
 * previous model and loads the mesh file into a new view in grid column 1. It then caches every
 * vertex in m_Dic and lists one row per distinct MeasureIndex, sorted numerically. Selecting a row
 * activates every vertex that shares that index, and a vertex becoming active elsewhere selects
 * its row and runs the same refresh. Handlers are detached around programmatic changes so these
 * two directions do not re-enter each other, and SetParam must be called before Init because
 * loading reports through the main controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ObdeVio;
using JalneTec.Wpf3D.Controls;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Presentation;
using DHModel3D;

namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for ModelView.xaml
    /// </summary>
    public partial class ModelView : UserControl
    {
        #region 变量
        /// <summary>
        /// Used for the loading tip in CreateModelControl; set through SetParam.
        /// </summary>
        IMainController m_MainController;
        
        /// <summary>
        /// 模型
        /// </summary>
        private Mesh3DControllerObserver m_Mesh;

        /// <summary>
        /// datagrid里的数据
        /// </summary>
        private ObservableCollection<ObserverVertex3D> m_Points = new ObservableCollection<ObserverVertex3D>();

        /// <summary>
        /// 有测量点放上去时的缓存
        /// </summary>
        private Dictionary<Vertex3D, ObserverVertex3D> m_Dic = new Dictionary<Vertex3D, ObserverVertex3D>();

        /// <summary>
        /// 上一次选中的点集合
        /// </summary>
        private List<ObserverVertex3D> m_lstLastSelectPoint = new List<ObserverVertex3D>();
        #endregion

        #region Ctor
        public ModelView()
        {
            InitializeComponent();
            // The grid binds to m_Points directly, so later Add and Clear calls on that collection
            // show up without reassigning ItemsSource.
            dataGrid.ItemsSource = m_Points;
            AddSeletionChangedEvent();
        }       

        void AddSeletionChangedEvent()
        {
            dataGrid.SelectionChanged += new SelectionChangedEventHandler(dataGrid_SelectionChanged);
        }

        void RemoveSeletionChangedEvent()
        {
            dataGrid.SelectionChanged -= new SelectionChangedEventHandler(dataGrid_SelectionChanged);
        }
        #endregion

        #region 公共方法
        public void SetParam(IMainController iMainController)
        {
            m_MainController = iMainController;

        }

        public void Init(string fileName)
        {
            // Dispose runs first so that a repeated Init drops the old vertex subscriptions,
            // cached points and 3D view before new ones are added.
            Dispose();
            Border bd = CreateModelControl(fileName);
            //这个Set是为了显示到右边区域才需要的
            bd.SetValue(Grid.ColumnProperty, 1);
            rootGrid.Children.Add(bd);

            InitDataGrid();
        }

        Border CreateModelControl(string fileName)
        {
            Border bd = new Border();
            bd.BorderThickness = new Thickness(0, 0, 1, 0);
            bd.SnapsToDevicePixels = true;
            bd.BorderBrush = Brushes.Black;

            // A load failure is shown to the user: the empty Border is still returned and m_Mesh is
            // set to null, which InitDataGrid then treats as "no points".
            try
            {

                // The tip is hidden in the finally block whether loading succeeds or throws.
                m_MainController.ShowTip(MultiLanguage.GetText(7296), false);

                ViewEventsBinder binder = new ViewEventsBinder();
                MeshObserverView mov = new MeshObserverView();
                mov.Hide3DLabel();
                binder.SetBinder(mov, mov.ViewBinder);
                m_Mesh = binder.GetMesh3DController();

                m_Mesh.LoadMesh(fileName);

                bd.Child = mov;
                binder.ManagerCaller.DetectorMeshAndVertex();

            }
            catch (Exception ex)
            {
                m_Mesh = null;
                MessageBox.Show(ex.Message);
            }
            finally
            {
                m_MainController.HideTip();
            }

            return bd;
        }

        void AddPropertyChangedEvent(Vertex3D ver)
        {
            if (ver != null)
            {
                ver.PropertyChanged += new PropertyChangedEventHandler(Vertex_PropertyChanged);
            }
        }

        void RemovePropertyChangedEvent(Vertex3D ver)
        {
            if (ver != null)
            {
                ver.PropertyChanged -= new PropertyChangedEventHandler(Vertex_PropertyChanged);
            }
        }
        void InitDataGrid()
        {
            if (m_Mesh == null || m_Mesh.Meshes == null || m_Mesh.Meshes.Count == 0)
            {
                return;
            }
            List<ObserverVertex3D> lst = new List<ObserverVertex3D>();
            foreach (MeshElement mesh in m_Mesh.Meshes)
            {
                if (mesh == null || mesh.Vertexes == null || mesh.Vertexes.Count == 0)
                {
                    continue;
                }
                foreach (ObserverVertex3D obv in mesh.Vertexes)
                {
                    Vertex3D ver = obv.Vertex;
                    // Every vertex is subscribed and cached, even one without a measure index, so
                    // later refreshes can reach it; m_Dic.Add throws if the same Vertex3D appears
                    // twice.
                    AddPropertyChangedEvent(ver);

                    m_Dic.Add(ver, obv);

                    string measureIndex = obv.MeasureIndex.MeasureIndex;
                    // Only the first vertex seen for each non-empty index becomes a row: indexes
                    // 3, 1, 3 and empty yield rows for 3 and 1, which sorting turns into 1, 3.
                    if (!string.IsNullOrEmpty(measureIndex))
                    {
                        ObserverVertex3D max = lst.Where(s => { return s.MeasureIndex.MeasureIndex == measureIndex; }).FirstOrDefault();
                        if (max == null)
                        {
                            lst.Add(obv);
                        }
                    }
                }

            }
            //排序
            lst.Sort(Sort);

            foreach (ObserverVertex3D obv in lst)
            {
                m_Points.Add(obv);
            }
        }

        /// <summary>
        /// Compares indexes as integers, so 2 sorts before 10; a value that does not parse counts
        /// as 0.
        /// </summary>
        private int Sort(ObserverVertex3D item1, ObserverVertex3D item2)
        {
            int i1;
            int.TryParse(item1.MeasureIndex.MeasureIndex, out i1);
            int i2;
            int.TryParse(item2.MeasureIndex.MeasureIndex, out i2);

            if (i1 > i2)
            {
                return 1;
            }
            else if (i1 < i2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        void Vertex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Vertex3D ver = sender as Vertex3D;
            // Ignores vertices that InitDataGrid did not cache.
            if (!m_Dic.ContainsKey(ver))
            {
                return;
            }
            ObserverVertex3D obv = m_Dic[ver];

            // Finds the grid row that represents this vertex's measure index; a vertex without
            // such a row is ignored.
            ObserverVertex3D obvMax = m_Points.Where(s => { return s.MeasureIndex.MeasureIndex == obv.MeasureIndex.MeasureIndex; }).FirstOrDefault();
            if (obvMax == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "IsActive":

                    // Only a vertex becoming active is handled; deactivation leaves the grid
                    // unchanged.
                    if (ver.IsActive)
                    {
                        //添加时，移除掉选中事件
                        RemoveSeletionChangedEvent();

                        // SelectedItem is set while the SelectionChanged handler is detached, so
                        // no refresh fires from it; the refresh then runs once explicitly and
                        // highlights every vertex with this index.
                        dataGrid.SelectedItem = obvMax;
                        dataGrid.ScrollIntoView(obvMax);
                        RefreshByDataGridSelectItem();
                        AddSeletionChangedEvent();
                    }
                    break;
            }
        }
        #endregion

        #region 私有方法
        public event Action<int> FeatchEvent;

        /// <summary>
        /// Raises FeatchEvent with the selected row's measure index as an integer.
        /// </summary>
        void btnFeatch_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }
            ObserverVertex3D ob = dataGrid.SelectedItem as ObserverVertex3D;
            string measureIndex = ob.MeasureIndex.MeasureIndex;
            if (string.IsNullOrEmpty(measureIndex))
            {
                return;
            }
            int indx = 0;
            // Nothing is raised for a row whose index is not an integer; "12" would raise
            // FeatchEvent(12).
            if (!int.TryParse(measureIndex, out indx))
            {
                return;
            }
            if (FeatchEvent != null)
            {
                FeatchEvent(indx);
            }
        }

        void ClearPoints()
        {
            //所有的点移除上移除事件
            foreach (Vertex3D ver in m_Dic.Keys)
            {
                RemovePropertyChangedEvent(ver);
            }

            // Subscriptions are removed before m_Dic is cleared, because after that the vertices
            // could no longer be reached to unsubscribe them.
            m_Dic.Clear();
            m_Points.Clear();
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            ClearPoints();

            //除左侧列表外，其余元素全部移除
            List<UIElement> lstRemove = new List<UIElement>();
            foreach (UIElement element in rootGrid.Children)
            {
                if (element != leftGrid)
                {
                    lstRemove.Add(element);
                }
            }
            // Removal runs in a second loop because changing rootGrid.Children while enumerating
            // it throws.
            foreach (UIElement element in lstRemove)
            {
                rootGrid.Children.Remove(element);
            }
        }
        #endregion

        #region DataGrid
        void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshByDataGridSelectItem();
        }

        /// <summary>
        /// 根据datagrid的选中情况，刷新被选中点的显示方式
        /// </summary>
        void RefreshByDataGridSelectItem()
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }
            ObserverVertex3D ob = dataGrid.SelectedItem as ObserverVertex3D;

            //清空列表
            foreach (ObserverVertex3D observerVertex in m_lstLastSelectPoint)
            {
                Vertex3D ver = observerVertex.Vertex;

                RemovePropertyChangedEvent(ver);
                // Each IsActive write is made with Vertex_PropertyChanged detached, so
                // highlighting that starts from the grid does not bounce back into grid selection.
                ver.IsActive = false;
                AddPropertyChangedEvent(ver);
            }
            m_lstLastSelectPoint.Clear();

            // Scans all cached vertices. If three vertices share the selected index 5, all three
            // become active and are kept in m_lstLastSelectPoint, which the next selection uses to
            // deactivate them.
            foreach (Vertex3D ver in m_Dic.Keys)
            {
                //将每个点和当前选中的做对比,如果相同则选中
                ObserverVertex3D ob2 = m_Dic[ver];
                if (ob2.MeasureIndex.MeasureIndex == ob.MeasureIndex.MeasureIndex)
                {
                    //记录所有的点
                    m_lstLastSelectPoint.Add(ob2);

                    RemovePropertyChangedEvent(ver);
                    //这样才会，重新刷新显示
                    ver.IsActive = true;
                    AddPropertyChangedEvent(ver);
                }
            }
        }
        #endregion
    }
}
