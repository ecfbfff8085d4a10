/*
 * Shows connection handles around an activity on a designer canvas and reports which side the user
 * picked. RectConnectorStrategy watches pointer movement over the whole canvas. It adds a
 * ConnectorAdorner to its activity while the pointer is on the activity or on that adorner, and
 * removes it once the pointer leaves both. A click on one of the adorner's four side strips comes
 * back as PositionSelected, with the activity attached. DragAdorner paints a half-transparent copy
 * of an element at a shifted point, and ConnectorAcceptPoint is a button that carries a Position.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace FlowDesigner
{
    /// <summary>
    /// 节点适配链接线的装饰器，只修饰上下左右4个点
    /// </summary>
    public class RectConnectorStrategy : Strategy
    {
        /// <summary>
        /// Raised with this strategy's activity and the side that was clicked on its
        /// ConnectorAdorner.
        /// </summary>
        public event Action<Activity, Position> PositionSelected;

        /// <summary>
        /// Stores the activity and hooks PreviewMouseMove on the canvas. Every strategy on the same
        /// canvas receives every move, so each one decides only for its own activity. Without a
        /// canvas no handler is attached and no adorner ever appears.
        /// </summary>
        public override void DecorateActivity(Activity activity)
        {
            m_activity = activity;
            if (m_activity.DesingerCanvas != null)
            {
                m_activity.DesingerCanvas.PreviewMouseMove += DesingerCanvas_PreviewMouseMove;
            }
        }

        /// <summary>
        /// Handles three cases: a pointer inside the activity creates the adorner, a pointer on an
        /// adorner of this activity keeps it, and a pointer anywhere else removes it. Both lookups
        /// start at the parent of OriginalSource, not at the source itself.
        /// </summary>
        private void DesingerCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // 鼠标移上去
            Activity activity = VisualTreeUtil.GetParentObject<Activity>(e.OriginalSource as DependencyObject, null);

            // 如果绑定的是Adorner，强制转化会报异常，所以通过VisualTreeUtil判断实现
            Adorner ad = VisualTreeUtil.GetParentObject<Adorner>(e.OriginalSource as DependencyObject, null);

            // 装饰鼠标移上去的活动
            if (m_activity == activity)
            {
                // The null check stops repeated move events from stacking adorners, so each hover
                // builds only one.
                if (m_connectorAdorner == null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);

                    m_connectorAdorner = new ConnectorAdorner(m_activity);
                    m_connectorAdorner.PositionSelected += ConnectorAdorner_Position_Selected;
                    layer.Add(m_connectorAdorner);
                }
            }
            else // 如果鼠标移到了链接线的装饰器上，继续装饰，不做任何修改
            if (ad != null && ad.AdornedElement == m_activity)
            {

            }
            else // 清除原来的装饰器
            {
                if (m_connectorAdorner != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);
                    // Unsubscribes before dropping the reference so the removed adorner no longer
                    // calls back. Setting the field to null lets the next hover build a fresh
                    // adorner.
                    m_connectorAdorner.PositionSelected -= ConnectorAdorner_Position_Selected;
                    layer.Remove(m_connectorAdorner);
                    m_connectorAdorner = null;
                }
            }
        }

        /// <summary>
        /// Adds this strategy's activity to the side reported by the adorner, then passes both on.
        /// </summary>
        private void ConnectorAdorner_Position_Selected(Position p)
        {
            if (PositionSelected != null)
            {
                PositionSelected(m_activity, p);
            }
        }

        /// <summary>
        /// Reads m_activity, so DecorateActivity must have run first. Only the mouse handler is
        /// detached here.
        /// </summary>
        public override void Dispose()
        {
            if (m_activity.DesingerCanvas != null)
            {
                m_activity.DesingerCanvas.PreviewMouseMove -= DesingerCanvas_PreviewMouseMove;
            }
        }

        private Activity m_activity;
        private ConnectorAdorner m_connectorAdorner;
    }

    /// <summary>
    /// A button tagged with the side of an activity it stands for. The static constructor points
    /// the default style key at this type, so a theme style keyed by this type applies to it.
    /// </summary>
    public class ConnectorAcceptPoint : Button
    {
        static ConnectorAcceptPoint()
        {
            Type type = typeof(ConnectorAcceptPoint);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));

            PositionProperty = DependencyProperty.Register("Position", typeof(Position), type);
        }

        /// <summary>
        /// 描述的节点的位置
        /// </summary>
        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static DependencyProperty PositionProperty;
    }

    public class DragAdorner : Adorner
    {
        /// <summary>
        /// Builds a VisualBrush of the adorned element once, at half opacity. The brush follows the
        /// element's live appearance.
        /// </summary>
        public DragAdorner(UIElement adornedElement, Point offset) : base(adornedElement)
        {
            this.offset = offset;

            vbrush = new VisualBrush(AdornedElement);
            vbrush.Opacity = 0.5;
        }

        /// <summary>
        /// Stores the new point and invalidates the visual so OnRender repaints there.
        /// </summary>
        public void UpdatePosition(Point location)
        {
            this.location = location;
            InvalidateVisual();
        }

        /// <summary>
        /// Draws at location minus offset, sized to the adorner's RenderSize. For example, location
        /// (200,150) with offset (20,10) puts the copy's top-left corner at (180,140). Shifting a
        /// local copy leaves the stored location unchanged.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            Point location = this.location;
            location.Offset(-offset.X, -offset.Y);

            dc.DrawRectangle(vbrush, null, new Rect(location, RenderSize));
        }

        private VisualBrush vbrush;
        private Point location;
        private Point offset;
    }

    public class ConnectorAdorner : Adorner
    {
        public event Action<Position> PositionSelected;

        /// <summary>
        /// Builds the four strips in the order top, left, bottom, right, and ArrangeOverride relies
        /// on that index order.
        /// </summary>
        public ConnectorAdorner(UIElement adornedElement) : base(adornedElement)
        {
            element = adornedElement as FrameworkElement;
            visualChildren = new VisualCollection(this);

            connectorNodes = new Grid[4];
            connectorNodes[0] = CreateNode(Position.Top);
            connectorNodes[1] = CreateNode(Position.Left);
            connectorNodes[2] = CreateNode(Position.Bottom);
            connectorNodes[3] = CreateNode(Position.Right);
        }

        /// <summary>
        /// Places 10-unit strips just outside the adorned element's DesiredSize. For a 100×50
        /// element: top spans x −10..100 and y −10..0; left spans x −10..0 and y −10..50; bottom
        /// spans x −10..110 and y 50..60; right spans x 100..110 and y −10..60. finalSize is
        /// returned unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double width = base.AdornedElement.DesiredSize.Width;
            double height = base.AdornedElement.DesiredSize.Height;

            this.connectorNodes[0].Arrange(new Rect(-Thickness, -Thickness, width + Thickness, Thickness));
            this.connectorNodes[1].Arrange(new Rect(-Thickness, -Thickness, Thickness, height + Thickness));
            this.connectorNodes[2].Arrange(new Rect(-Thickness, height, width + 2 * Thickness, Thickness));
            this.connectorNodes[3].Arrange(new Rect(width, -Thickness, Thickness, height + 2 * Thickness));

            return finalSize;
        }

        /// <summary>
        /// Each strip is a red Grid holding one ConnectorNode of Thickness×Thickness. Adding the
        /// Grid to visualChildren is what makes it part of this adorner's visual tree.
        /// </summary>
        private Grid CreateNode(Position p)
        {
            Grid parent = new Grid();
            parent.Background = Brushes.Red;

            ConnectorNode node = new ConnectorNode() { Width = Thickness, Height = Thickness, Position = p };
            node.PreviewMouseDown +=new MouseButtonEventHandler(ConnectorNode_PreviewMouseDown);
            parent.Children.Add(node);

            visualChildren.Add(parent);
            return parent;
        }

        /// <summary>
        /// Forwards the event only when the sender is a ConnectorNode; that node's Position names
        /// the clicked side.
        /// </summary>
        private void ConnectorNode_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ConnectorNode c = sender as ConnectorNode;
            if (c != null)
            {
                if (PositionSelected != null)
                {
                    PositionSelected(c.Position);
                }
            }
        }

        /// <summary>
        /// This override and GetVisualChild expose visualChildren, so WPF arranges and renders the
        /// four strips.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return this.visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }

        /// <summary>
        /// Sets both the strip width and the node size, in device-independent units.
        /// </summary>
        private const int Thickness = 10;

        private VisualCollection visualChildren;

        private Grid[] connectorNodes;

        private FrameworkElement element;
    }
}
