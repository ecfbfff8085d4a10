/*
 * Strategies attach interaction behaviour to an activity: DecorateActivity hooks events and
 * Dispose unhooks them. InputOutputConnectorStrategy shows a connector adorner while the mouse is
 * over its activity or that adorner, and re-raises the chosen edge as PositionSelected.
 * ShadowMoveStrategy runs a drag-and-drop on left-button press, moves a DragAdorner with the mouse
 * and, on drop, shifts the activity by the mouse offset. InputOutputResizingConnectorStrategy
 * shows a resizing adorner on the clicked connector, then validates, normalizes and submits or
 * deletes the connector through the canvas CoreService. Canvas events are hooked only if
 * DesingerCanvas is set when DecorateActivity runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Controls;

namespace FlowDesigner
{
    public abstract class Strategy
    {
        public abstract void DecorateActivity(Activity activity);

        public abstract void Dispose();
    }
 
    public class InputOutputConnectorStrategy:Strategy
    {
        private Activity m_activity;
        private InputOutputConnectorAdorner m_connectorAdorner;

        public override void DecorateActivity(Activity activity)
        {
            m_activity = activity;
            if (m_activity.DesingerCanvas != null)
            {
                // This is a canvas-wide event, so the handler of every decorated activity runs on
                // every mouse move over the canvas and must filter for its own activity.
                m_activity.DesingerCanvas.PreviewMouseMove += DesingerCanvas_PreviewMouseMove;
            }
        }

        private void DesingerCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // 如果是当前元素，显示InputOutputConnectorAdorner
            Activity activity = VisualTreeUtil.GetParentObject<Activity>(e.OriginalSource as DependencyObject, null);
            // Adorners are drawn in the adorner layer, not under the activity in the visual tree.
            // Without this second lookup, moving onto the adorner's own handles would count as
            // leaving the activity.
            Adorner parentAdorner = VisualTreeUtil.GetParentObject<Adorner>(e.OriginalSource as DependencyObject, null);

            // 当前元素
            if (m_activity == activity)
            {
                // 为当前元素添加InputOutputConnectorAdorner
                if (m_connectorAdorner == null)
                {
                    // The null check keeps repeated move events from stacking duplicate adorners.
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);
                    m_connectorAdorner = new InputOutputConnectorAdorner(m_activity);
                    m_connectorAdorner.PositionSelected += ConnectorAdorner_Position_Selected;
                    layer.Add(m_connectorAdorner);
                }
            }
            else
            { 
                // 当前元素提供的Adorner
                if (parentAdorner != null && parentAdorner.AdornedElement == m_activity)
                {
                    // The mouse is over this activity's own adorner, so it stays visible and can
                    // be clicked.
                    return;
                }

                // 卸载InputOutputConnectorAdorner
                if (m_connectorAdorner != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);
                    // Unsubscribes before removal so the discarded adorner no longer calls back
                    // into this strategy.
                    m_connectorAdorner.PositionSelected -= ConnectorAdorner_Position_Selected;
                    layer.Remove(m_connectorAdorner);
                    m_connectorAdorner = null;
                }
            }
        }

        /// <summary>
        /// Pairs the selected edge with this strategy's activity. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void ConnectorAdorner_Position_Selected(Position p)
        {
            if (PositionSelected != null)
            {
                PositionSelected(m_activity,p);
            }
        }

        public event Action<Activity, Position> PositionSelected;

        public override void Dispose()
        {
            // After this, no further adorners are created for this activity.
            if (m_activity.DesingerCanvas != null)
            {
                m_activity.DesingerCanvas.PreviewMouseMove -= DesingerCanvas_PreviewMouseMove;
            }
        }
    }

    public class ShadowMoveStrategy : Strategy
    {
        private Activity m_activity;
        private DragAdorner m_dragAdorner;
        /// <summary>
        /// Mouse position at the moment of press. The drop offset is measured from it.
        /// </summary>
        private Point m_startPoint;

        public override void DecorateActivity(Activity activity)
        {
            m_activity = activity;
            // Hooked on the activity itself, so a drag can start even without a canvas.
            m_activity.PreviewMouseLeftButtonDown += Activity_PreviewMouseLeftButtonDown;
        }

        private void Activity_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_activity.DesingerCanvas != null)
            {
                // Feedback and drop handlers are attached for this drag only and detached again
                // once the drag ends.
                m_activity.DesingerCanvas.PreviewGiveFeedback += DesingerCanvas_PreviewGiveFeedback;
                m_activity.DesingerCanvas.PreviewDrop += DesingerCanvas_PreviewDrop;
            }
            // The shadow adorner starts at the press position and is moved on each feedback event.
            m_startPoint = MouseUtil.GetMousePosition();
            m_dragAdorner = new DragAdorner(m_activity, m_startPoint);
            AdornerLayer.GetAdornerLayer(m_activity).Add(m_dragAdorner);

            DataObject data = new DataObject(this);

            // DoDragDrop blocks until the drag ends, so the feedback and drop handlers run inside
            // this call and the cleanup below runs after either a drop or a cancel.
            DragDrop.DoDragDrop(m_activity, data, DragDropEffects.Move);

            if (m_activity.DesingerCanvas != null)
            {
                // Removing a handler that PreviewDrop already removed is a no-op for .NET events,
                // so this is harmless after a drop.
                m_activity.DesingerCanvas.PreviewGiveFeedback -= DesingerCanvas_PreviewGiveFeedback;
                m_activity.DesingerCanvas.PreviewDrop -= DesingerCanvas_PreviewDrop;
            }

            AdornerLayer.GetAdornerLayer(m_activity).Remove(m_dragAdorner);
            m_dragAdorner = null;
        }

        private void DesingerCanvas_PreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
           if (m_dragAdorner != null)
           {
               // Moves the shadow to the current mouse position on each feedback tick.
               Point current = MouseUtil.GetMousePosition();
              m_dragAdorner.UpdatePosition(current);
           }
        }

        private void DesingerCanvas_PreviewDrop(object sender, DragEventArgs e)
        {
            // Shifts the activity by how far the mouse travelled. For example, a start of
            // (100,100), a drop at (130,90) and an old location of (200,50) give a new location of
            // (230,40). This handler is attached only when the canvas exists, so the canvas is not
            // null-checked here.
            Point current = MouseUtil.GetMousePosition();
            Vector vectorOffset = current - m_startPoint;
            Location oldLocation = m_activity.DesingerCanvas.GetLocation(m_activity);
            Location location = new Location { Left = oldLocation.Left + vectorOffset.X, Top = oldLocation.Top + vectorOffset.Y };

            m_activity.DesingerCanvas.UpdateActivity(m_activity, location);


            if (m_dragAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(m_activity).Remove(m_dragAdorner);
            }

            if (m_activity.DesingerCanvas != null)
            {
                m_activity.DesingerCanvas.PreviewGiveFeedback -= DesingerCanvas_PreviewGiveFeedback;
                m_activity.DesingerCanvas.PreviewDrop -= DesingerCanvas_PreviewDrop;
            }
        }

        public override void Dispose()
        {
            // Unhooks the press handler and any drag handlers still attached.
            m_activity.PreviewMouseLeftButtonDown -= Activity_PreviewMouseLeftButtonDown;
            if (m_activity.DesingerCanvas != null)
            {
                m_activity.DesingerCanvas.PreviewGiveFeedback -= DesingerCanvas_PreviewGiveFeedback;
                m_activity.DesingerCanvas.PreviewDrop -= DesingerCanvas_PreviewDrop;
            }
        }
    }

    public class InputOutputResizingConnectorStrategy : Strategy
    {
        private Connector m_connector;
        private InputOutputResizingConnectorAdorner m_resizeAdorner;

        public override void DecorateActivity(Activity activity)
        {
            // The activity must be a Connector; otherwise m_connector is null and the next line
            // throws.
            m_connector = activity as Connector;
            if (m_connector.DesingerCanvas != null)
            {
                m_connector.DesingerCanvas.PreviewMouseDown += DesingerCanvas_PreviewMouseDown;
            }
        }

        /// <summary>
        /// Public entry point: it ensures the adorner exists for this connector and then starts
        /// resizing it at once.
        /// </summary>
        public void OnResizingConnector(Connector connector)
        {
            OnResizingConnector(connector, null);
            if (m_resizeAdorner != null)
            {
                m_resizeAdorner.StartResizing();
            }
        }

        /// <summary>
        /// Shows the adorner when connector is this strategy's connector. Otherwise it removes the
        /// adorner unless the click landed on this connector's own adorner, which covers clicks on
        /// empty canvas where connector is null.
        /// </summary>
        private void OnResizingConnector(Connector connector, Adorner adorner)
        {
            if (m_connector == connector)
            {
                if (m_resizeAdorner == null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_connector);
                    m_resizeAdorner = new InputOutputResizingConnectorAdorner(m_connector);
                    m_resizeAdorner.DragCompleted += ResizeAdorner_DragCompleted;
                    layer.Add(m_resizeAdorner);
                }
            }
            else
            {
                // 忽略自身adorner
                if (adorner != null && adorner.AdornedElement == m_connector)
                {
                    return;
                }
                   
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_connector);
                if (m_resizeAdorner != null && layer != null)
                {
                    layer.Remove(m_resizeAdorner);
                    m_resizeAdorner = null;
                }
            }
        }

        private void DesingerCanvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The adorner lookup lets clicks on the resize handles keep the adorner alive.
            Connector connector = VisualTreeUtil.GetParentObject<Connector>(e.OriginalSource as DependencyObject, null);
            Adorner parentAdorner = VisualTreeUtil.GetParentObject<Adorner>(e.OriginalSource as DependencyObject, null);
            OnResizingConnector(connector, parentAdorner);
        }

        private void ResizeAdorner_DragCompleted(InputOutputResizingConnectorAdorner adorner, Connector connector)
        {
            if (m_resizeAdorner != null)
            {
                // The adorner is removed before validation, so a rejected connector leaves no
                // handles behind.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(connector);
                layer.Remove(adorner);
                m_resizeAdorner = null;
            }
           
            // 如果没有接入到控件上，那么清除它
            if (connector.Start == null || connector.End == null)
            {
                // The null check comes first because the checks below read Start.Position and
                // End.Position.
                RemoveConnector(connector);
                return;
            }

            // 起始重合
            if (connector.Start.Position == connector.End.Position)
            {
                // Only edge Positions are compared, not activities, so a Right-to-Right link
                // between two different activities is deleted too.
                RemoveConnector(connector);
                return;
            }

            // 2条连线都要从控件的水平方向开始
            if (
                !(connector.Start.Position == Position.Left || connector.Start.Position == Position.Right) ||
                !(connector.End.Position == Position.Left || connector.End.Position == Position.Right))
            {
                // After this check only Right-to-Left and Left-to-Right links remain.
                RemoveConnector(connector);
                return;
            }

            // 自动矫正左右方向，使得Start总为Right
            if (connector.Start.Position == Position.Left && connector.End.Position == Position.Right)
            {
                // A Left-to-Right link is reversed into Right-to-Left. The endpoints and the
                // stored points are swapped together, then Update redraws the connector.
                ConnectorEndpoint tmpEndpoint = connector.Start;
                ConnectorEndpoint tmpEnd = connector.End;
                Point tmpStartPoint = connector.StartPoint;
                Point tmpEndPoint = connector.EndPoint;
                connector.Start = tmpEnd;
                connector.End = tmpEndpoint;
                connector.StartPoint = tmpEndPoint;
                connector.EndPoint = tmpStartPoint;
                connector.Update();
            }

            // CoreService makes the final decision; a false result deletes the connector.
            bool valid = m_connector.DesingerCanvas.CoreService.OnSubmitConnector(m_connector);
            if (!valid)
            {
                RemoveConnector(m_connector);
            }
        }

        private void RemoveConnector(Connector connector)
        {
            // Deletion goes through the CoreService of m_connector's canvas.
            m_connector.DesingerCanvas.CoreService.OnDeleteConnector(connector);
        }

        public override void Dispose()
        {
            if (m_connector.DesingerCanvas != null)
            {
                // Stops reacting to canvas clicks. An adorner that is already shown is not removed
                // here.
                m_connector.DesingerCanvas.PreviewMouseDown -= DesingerCanvas_PreviewMouseDown;
            }
        }
    }
}
