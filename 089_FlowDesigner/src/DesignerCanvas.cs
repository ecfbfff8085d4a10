/*
 * Hosts the flow diagram: a templated control whose PART_Canvas holds activities and connectors,
 * placed by absolute Canvas.Left/Top. The constructor pairs it with a CoreService that takes
 * selection, deletion and location updates; mouse clicks select the clicked activity, and the
 * Delete and arrow keys act on the service's activities. Members that touch PART_Canvas do
 * nothing, or return (0,0), until OnApplyTemplate has found it, except Update, GetContainerSize
 * and SetMousePosition, which use it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FlowDesigner
{
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    public class DesignerCanvas : Control, IDesignerContainer
    {
        private Canvas m_canvas;
        private CoreService m_coreService;

        static DesignerCanvas()
        {
            // Points the default style key at this type so the theme template that supplies
            // PART_Canvas is used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerCanvas), new FrameworkPropertyMetadata(typeof(DesignerCanvas)));
        }

        #region IDesignerCanvasContainer 成员

        public DesignerCanvas()
        {
            // The service keeps a back-reference to this canvas.
            m_coreService = new CoreService();
            m_coreService.Canvas = this;
        }

        public void Init()
        {
            GridLinesBuilder.AddGridLines(this);
        }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Input handlers are attached here, not in the constructor; as preview events they
            // reach this control before the clicked child handles them.
            this.AllowDrop = true;

            // A missing or differently typed part leaves m_canvas null, and the null-checked
            // members then do nothing.
            m_canvas = Template.FindName("PART_Canvas", this) as Canvas;
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DesignerCanvas_PreviewMouseLeftButtonDown);
            this.PreviewKeyDown += new KeyEventHandler(DesignerCanvas_PreviewKeyDown);
        }

        #region IDesignCanvasContainer 成员
        public DHFlowDesigner Designer { get; set; }

        public void Add(UIElement child)
        {
            // Adding an element already on the canvas is ignored, so callers may add repeatedly.
            if (m_canvas != null && !m_canvas.Children.Contains(child))
            {
                m_canvas.Children.Add(child);
            }
        }

        public void Remove(UIElement child)
        {
            if (m_canvas != null && m_canvas.Children.Contains(child))
            {
                m_canvas.Children.Remove(child);
            }
        }

        public void Clear()
        {
            if (m_canvas != null)
            {
                m_canvas.Children.Clear();
            }
        }

        /// <summary>
        /// Clamps the position so the child stays inside the canvas's actual size: with a canvas
        /// 500 wide and a child 100 wide, left 450 becomes 400 and -20 becomes 0. If the child is
        /// larger than the canvas the maximum is negative and overrides the 0 limit.
        /// </summary>
        public void Update(UIElement child, Location location)
        {
            double left = location.Left;
            double top = location.Top;
            if (child != null)
            {
                if (left < 0)
                {
                    left = 0;
                }
                double maxLeft = m_canvas.ActualWidth - child.RenderSize.Width;
                if (left > maxLeft)
                {
                    left = maxLeft;
                }

                if (top < 0)
                {
                    top = 0;
                }
                double maxTop = m_canvas.ActualHeight - child.RenderSize.Height;
                if (top > maxTop)
                {
                    top = maxTop;
                }

                Canvas.SetLeft(child, left);
                Canvas.SetTop(child, top);
            }
        }

        /// <summary>
        /// Canvas.GetLeft and GetTop return NaN for an element whose position was never set.
        /// </summary>
        public Location GetLocation(UIElement child)
        {
            return new Location()
            {
                Left = Canvas.GetLeft(child),
                Top = Canvas.GetTop(child)
            };
        }

        public System.Windows.Size GetContainerSize()
        {
            // Returns the declared Width and Height, not the ActualWidth and ActualHeight that
            // Update clamps to; without an explicit size WPF reports NaN here.
            return new System.Windows.Size(m_canvas.Width, m_canvas.Height);
        }

        public void AddActivity(Activity activity)
        {
            Add(activity);
        }

        public void UpdateActivity(Activity activity, Location location)
        {
            // Moves with clamping first, then notifies CoreService of the activity's new location.
            Update(activity, location);
            CoreService.OnUpdateActivityLocation(activity);
        }

        public int GetZIndex(Activity activity)
        {
            return Panel.GetZIndex(activity);
        }

        public Point GetMousePosition()
        {
            if (m_canvas != null)
            {
                // Mouse coordinates relative to PART_Canvas; (0,0) before the template is applied.
                Point point = MouseUtil.GetMouseRelativePosition(m_canvas);
                return point;
            }
            return new Point();
        }

        public Point GetMousePosition(Point pRelative)
        {
            if (m_canvas != null)
            {
                // Converts a point through MouseUtil against PART_Canvas; the connector adorner
                // uses this to turn an anchor into a pointer position.
                Point point = MouseUtil.GetMousePosition(pRelative, m_canvas);
                return point;
            }
            return new Point();
        }

        public Point GetMousePosition(DragEventArgs e)
        {
            if (m_canvas != null)
            {
                Point point = MouseUtil.GetMousePosition(e.GetPosition(m_canvas), m_canvas);
                return point;
            }
            return new Point();
        }

        public void SetMousePosition(Point p)
        {
            MouseUtil.SetMousePosition(p, m_canvas);
        }
        #endregion

        public CoreService CoreService
        {
            get
            {
                return m_coreService;
            }
        }

        private void DesignerCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to the nearest Activity; clicking outside any
            // activity passes null to Select.
            Activity activity = VisualTreeUtil.GetParentObject<Activity>(e.OriginalSource as DependencyObject, null);
            CoreService.Select(activity);
        }

        private void DesignerCanvas_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete hands deletion to CoreService and skips the arrow handling.
            if (e.Key == Key.Delete)
            {
                CoreService.Delete();
                return;
            }

            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down) {
                // Arrow keys move every active activity; only Shift alone gives a step of 5, since
                // Modifiers must equal Shift exactly (Shift+Ctrl moves by 1).
                List<Activity> activities = CoreService.Activities.Where(r=>r.IsActive).ToList();
                if (activities.Count > 0)
                {
                    Vector vector = new Vector();
                    double step = 1;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                    {
                        step = 5;
                    }

                    switch (e.Key)
                    {
                        case Key.Left:
                            vector.X -= step;
                            break;
                        case Key.Right:
                            vector.X += step;
                            break;
                        case Key.Up:
                            vector.Y -= step;
                            break;
                        case Key.Down:
                            vector.Y += step;
                            break;
                            
                    }

                    // Each move goes through UpdateActivity, so it is clamped and reported:
                    // Shift+Left on an activity at Left 3 ends at 0, not -2.
                    foreach (Activity activity in activities)
                    {
                        Location location = new Location(activity.Left + vector.X, activity.Top + vector.Y);
                        UpdateActivity(activity, location);
                    }

                    // Marked handled only when something moved, so arrow keys keep their default
                    // behavior otherwise.
                    e.Handled = true;
                }
            }
        }
    }
}
