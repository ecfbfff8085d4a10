/*
 * Hosts a flow designer: a templated control whose template supplies a DesignerCanvas and a
 * toolbox, while the canvas's CoreService holds the activities and connectors. OnApplyTemplate
 * finds the template parts and wires toolbox clicks and drags to create activities through
 * CoreService, placing a dragged one at its drop point. Import replaces the canvas contents from
 * XML text through DesignerPersistant; if no canvas exists yet, it keeps the text until Loaded.
 * The public events are raised by the internal On… methods and by the double-click handler. The
 * public Add/Delete methods pass ids or activities on to CoreService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace FlowDesigner
{
    /// <summary>
    /// These parts are looked up by name in OnApplyTemplate; a button named btnCopyParamToAllTest
    /// is looked up there as well.
    /// </summary>
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_ToolBox", Type = typeof(ItemsControl))]
    public class DHFlowDesigner : Control
    {
        /// <summary>
        /// Gives each instance its own toolbox collection, because the registered property has no
        /// default value.
        /// </summary>
        public DHFlowDesigner()
        {
            ToolBoxItems = new ObservableCollection<ActivityFactoryGroup>();
            this.MouseDoubleClick +=new MouseButtonEventHandler(DHFlowDesigner_MouseDoubleClick);
            this.Loaded += new RoutedEventHandler(DHFlowDesigner_Loaded);
        }

        /// <summary>
        /// Completes an Import that arrived before a canvas existed. Clearing the fields afterwards
        /// stops a later Loaded from importing the same text again.
        /// </summary>
        void DHFlowDesigner_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_loadContent != null)
            {
                DesignerPersistant.Import(m_loadContent, this,m_extendedTypes);
                m_loadContent = null ;
                m_extendedTypes = null;
            }
        }

        /// <summary>
        /// Does nothing until OnApplyTemplate has found the canvas.
        /// </summary>
        public void Init()
        {
            if (canvas != null)
            {
                canvas.Init();
            }
        }

        /// <summary>
        /// 所有的活动对象
        /// </summary>
        public List<Activity> Activities
        {
            get
            {
                // Returns a fresh list on each call, so callers can change it without affecting
                // CoreService's collection; before the canvas exists the list is empty.
                if (Canvas!=null&&Canvas.CoreService != null)
                {
                    return new List<Activity>(Canvas.CoreService.Activities);
                }

                return new List<Activity>();
            }
        }

        /// <summary>
        /// 所有的连接对象
        /// </summary>
        public List<Connector> Connectors
        {
            get
            {
                // Follows the same rule as Activities: a copy when the canvas and service exist,
                // otherwise an empty list.
                if (Canvas != null && Canvas.CoreService != null)
                {
                    return new List<Connector>(Canvas.CoreService.Connectors);
                }

                return new List<Connector>();
            }
        }

        /// <summary>
        /// 导出内容
        /// </summary>
        public string Export()
        {
            return DesignerPersistant.Export(this);
        }

        /// <summary>
        /// 导入xml文件内容
        /// </summary>
        /// <param name="content">待导入的xml文本内容</param>
        /// <param name="extendTypes">扩展类型定义集合</param>
        public void Import(string content, Type[] extendTypes)
        {
            // With a canvas, existing activities and connectors are removed first, so the import
            // replaces the contents instead of adding to them. Any pending deferred content is
            // discarded.
            if (Canvas != null)
            {
                foreach (Activity activity in Canvas.CoreService.Activities)
                {
                    Canvas.Remove(activity);
                }

                foreach (Connector connector in Canvas.CoreService.Connectors)
                {
                    Canvas.Remove(connector);
                }

                m_loadContent = null ;
                m_extendedTypes = null;
                DesignerPersistant.Import(content, this, extendTypes);
            }
            else
            {
                // Without a canvas, the text and types wait for DHFlowDesigner_Loaded.
                m_loadContent = content;
                m_extendedTypes = extendTypes;
            }
        }
        
        /// <summary>
        /// 工具箱活动工厂集合
        /// </summary>
        public ObservableCollection<ActivityFactoryGroup> ToolBoxItems
        {
            get { return (ObservableCollection<ActivityFactoryGroup>)GetValue(ToolBoxItemsProperty); }
            set { SetValue(ToolBoxItemsProperty, value); }
        }

        /// <summary>
        /// 显示工具箱
        /// </summary>
        public Visibility ToolBoxVisibility
        {
            get { return (Visibility)GetValue(ToolBoxVisibilityProperty); }
            set { SetValue(ToolBoxVisibilityProperty, value); }
        }

        /// <summary>
        /// 显示扩散参数功能按钮
        /// </summary>
        public Visibility CopyParamVisibility
        {
            get { return (Visibility)GetValue(CopyParamVisibilityProperty); }
            set { SetValue(CopyParamVisibilityProperty, value); }
        }

        /// <summary>
        /// 创建活动的触发事件
        /// </summary>
        public event Action<Activity> ActivityCreated;

        /// <summary>
        /// 创建连接器触发事件
        /// </summary>
        public event Func<Connector, bool> ConnectorCreated;

        /// <summary>
        /// 删除活动触发事件
        /// </summary>
        public event Action<Activity> ActivityRemoved;

        /// <summary>
        /// 删除连接器触发事件
        /// </summary>
        public event Action<Connector> ConnectorRemoved;

        /// <summary>
        /// 双击活动触发事件
        /// </summary>
        public event Action<Activity> ActivityDoubleClicked;

        /// <summary>
        /// 双击连接器触发事件
        /// </summary>
        public event Action<Connector> ConnectorDoubleClicked;

        /// <summary>
        /// 扩散参数按钮触发事件
        /// </summary>
        public event Action CopyParamToAllTestClicked;

        /// <summary>
        /// Expects the template to provide all three named parts, because each one is used directly
        /// after lookup.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            canvas = this.Template.FindName("PART_Canvas", this) as DesignerCanvas;
            toolBox = this.Template.FindName("PART_ToolBox", this) as ItemsControl;
            btnCopyParamToAllTest = this.Template.FindName("btnCopyParamToAllTest", this) as Button;

            // Gives the canvas a reference back to this designer.
            canvas.Designer = this;

            // 工具箱拖拽创建活动和连接器的事件
            Mouse.AddMouseUpHandler(toolBox, ToolBox_MouseUp);
            // A mouse-up on a factory item creates an activity without a location. Moving with the
            // left button down starts a drag, which the canvas's PreviewDrop completes.
            toolBox.PreviewMouseMove += new MouseEventHandler(ToolBox_PreviewMouseMove);

            Canvas.PreviewDrop += new DragEventHandler(DesingerCanvas_PreviewDrop);

            btnCopyParamToAllTest.Click += new RoutedEventHandler(btnCopyParamToAllTest_Click);
        }

        /// <summary>
        /// Passes the button click on to CopyParamToAllTestClicked when there is a listener.
        /// </summary>
        void btnCopyParamToAllTest_Click(object sender, RoutedEventArgs e)
        {
            if (CopyParamToAllTestClicked != null)
            {
                CopyParamToAllTestClicked();
            }
        }

        /// <summary>
        /// 工具箱按钮鼠标抬起事件，创建活动
        /// </summary>
        private void ToolBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext decides what happens; items not bound to an
            // ActivityFactory are ignored.
            ActivityFactory factory = (e.OriginalSource as FrameworkElement).DataContext as ActivityFactory;
            if (factory != null)
            {
                canvas.CoreService.OnCreateActivity(factory);
            }
        }

        /// <summary>
        /// 工具箱按钮鼠标移动事件
        /// </summary>
        private void ToolBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Holding the left button over a factory item starts a drag, and m_isDrag marks it so
            // the drop handler ignores drags from elsewhere. DoDragDrop blocks until the drag
            // ends, so the lines after it run only once the drop is over.
            ActivityFactory factory = (e.OriginalSource as FrameworkElement).DataContext as ActivityFactory;
            if (e.LeftButton == MouseButtonState.Pressed && factory != null)
            {
                m_isDrag = true;
                // The "factory" format key must match the one read in DesingerCanvas_PreviewDrop.
                DataObject d = new DataObject("factory", factory);
                DragDrop.DoDragDrop(factory, d, DragDropEffects.Move);

                if (m_adorner != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(Canvas);
                    layer.Remove(m_adorner);
                }
            }
        }

        /// <summary>
        /// 画布上释放鼠标事件
        /// </summary>
        private void DesingerCanvas_PreviewDrop(object sender, DragEventArgs e)
        {
            // Handles only drops of drags that began in the toolbox, and clears the flag at the
            // end either way.
            if (m_isDrag)
            {
                // 以canvas为参照点
                Point p = Canvas.GetMousePosition(e);
                // Turns the drop point, in canvas coordinates, into the new activity's Location,
                // which is applied after CoreService creates the activity.
                Location l = new Location(p.X, p.Y);

                DataObject dv = e.Data as DataObject;
                if (dv != null)
                {
                    ActivityFactory factory = e.Data.GetData("factory") as ActivityFactory;
                    if (factory != null)
                    {
                        Activity activity = Canvas.CoreService.OnCreateActivity(factory);
                        Canvas.UpdateActivity(activity, l);
                    }
                }

                if (m_adorner != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(Canvas);
                    layer.Remove(m_adorner);
                }

                m_isDrag = false;
            }
        }

        /// <summary>
        /// Both lookups start from the parent of the clicked element and run independently, so one
        /// double-click can raise both events when both kinds of ancestor exist.
        /// </summary>
        void DHFlowDesigner_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Activity activity = VisualTreeUtil.GetParentObject<Activity>(e.OriginalSource as DependencyObject, null);
            Connector connector = VisualTreeUtil.GetParentObject<Connector>(e.OriginalSource as DependencyObject, null);

            if (activity != null && ActivityDoubleClicked != null)
            {
                ActivityDoubleClicked.Invoke(activity);
            }

            if (connector != null && ConnectorDoubleClicked != null)
            {
                ConnectorDoubleClicked.Invoke(connector);
            }
        }

        /// <summary>
        /// Stays null until OnApplyTemplate runs.
        /// </summary>
        public DesignerCanvas Canvas
        {
            get { return canvas; }
        }

        /// <summary>
        /// 添加连接线
        /// </summary>
        /// <param name="srcId">起始节点编号</param>
        /// <param name="destId">结束节点编号</param>
        public bool AddConnector(string srcId, string destId)
        {
            // Always uses an ArrowConnectorFactory; the method succeeds when CoreService returns a
            // connector for the two ids.
            ArrowConnectorFactory factory = new ArrowConnectorFactory();
            Connector con = Canvas.CoreService.OnCreateConnector(factory, srcId, destId);
            if (con != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 删除连接线
        /// </summary>
        public bool DeleteConnector(string srcId, string destId)
        {
            return Canvas.CoreService.OnDeleteConnector(srcId, destId);
        }

        /// <summary>
        /// 添加活动
        /// </summary>
        public void AddActivity(Activity a)
        {
            // Passes an existing activity to CoreService.OnLoadActivity, unlike the toolbox path,
            // which goes through OnCreateActivity with a factory.
            Canvas.CoreService.OnLoadActivity(a);
        }

        /// <summary>
        /// 删除活动
        /// </summary>
        public void DeleteActivity(string activityId)
        {
            Canvas.CoreService.OnDeleteActivity(activityId);
        }
    
        #region inner method

        /// <summary>
        /// 双击活动，触发双击活动事件
        /// </summary>
        public void RaiseDoubleClickEvent(Activity a)
        {
            // Lets other code raise ActivityDoubleClicked for a given activity directly.
            if (ActivityDoubleClicked != null)
            {
                ActivityDoubleClicked.Invoke(a);
            }
        }

        internal void OnCreateActivity(Activity activity)
        {
            if (ActivityCreated != null)
            {
                ActivityCreated(activity);
            }
        }

        /// <summary>
        /// With no handler the connector is accepted. With several handlers, the delegate call
        /// returns the result of the last one.
        /// </summary>
        internal bool OnCreateConnector(Connector connector)
        {
            if (ConnectorCreated != null)
            {
                return ConnectorCreated(connector);
            }

            return true;
        }

        internal void OnRemoveConnector(Connector connector)
        {
            if (ConnectorRemoved != null)
            {
                ConnectorRemoved(connector);
            }
        }

        internal void OnRemoveActivity(Activity activity)
        {
            if (ActivityRemoved != null)
            {
                ActivityRemoved(activity);
            }
        }
        #endregion

        #region start up
        /// <summary>
        /// Registers the dependency properties without metadata, so ToolBoxItems defaults to null
        /// and both Visibility properties default to Visible.
        /// </summary>
        static DHFlowDesigner()
        {
            Type type = typeof(DHFlowDesigner);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DHFlowDesigner), new FrameworkPropertyMetadata(typeof(DHFlowDesigner)));

            ToolBoxItemsProperty = DependencyProperty.Register("ToolBoxItems", typeof(ObservableCollection<ActivityFactoryGroup>), type);
            ToolBoxVisibilityProperty = DependencyProperty.Register("ToolBoxVisibility", typeof(Visibility), type);
            CopyParamVisibilityProperty = DependencyProperty.Register("CopyParamVisibility", typeof(Visibility), type);
        }
        #endregion

        #region private
        private DesignerCanvas canvas;
        private ItemsControl toolBox;
        private Button btnCopyParamToAllTest;
        /// <summary>
        /// Holds the import text and extension types until Loaded when no canvas exists yet.
        /// </summary>
        private string m_loadContent;
        private Type[] m_extendedTypes;
        private DragAdorner m_adorner;
        /// <summary>
        /// True from the start of a toolbox drag until the canvas handles its drop.
        /// </summary>
        private bool m_isDrag;

        public static readonly DependencyProperty ToolBoxItemsProperty;
        public static readonly DependencyProperty ContentItemsProperty;
        public static readonly DependencyProperty ToolBoxVisibilityProperty;
        public static readonly DependencyProperty CopyParamVisibilityProperty;
       
        #endregion
    }
}
