/*
 * Shows a ResizingAdorner on one activity after it is clicked and removes it when something else
 * is clicked. DecorateActivity stores the activity and listens to PreviewMouseDown on its canvas.
 * Each press checks whether it landed inside the activity or inside an adorner attached to it, and
 * Dispose detaches the listener.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows;
using System.Diagnostics;

namespace FlowDesigner
{
    public class RectResizingStrategy : Strategy
    {
        private Activity m_activity;
        private ResizingAdorner m_resizingAdorner;

        public override void DecorateActivity(Activity activity)
        {
            m_activity = activity;
            if (m_activity.DesingerCanvas!=null)
            {
                m_activity.DesingerCanvas.PreviewMouseDown += new MouseButtonEventHandler(DesingerCanvas_PreviewMouseDown);
            }
        }

        void DesingerCanvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Activity act = VisualTreeUtil.GetParentObject<Activity>(e.OriginalSource as DependencyObject, null);
            // Needed because the resize thumbs live in the adorner layer, not under the activity,
            // so pressing one must not count as clicking away.
            Adorner resAdorner = VisualTreeUtil.GetParentObject<Adorner>(e.OriginalSource as DependencyObject, null);
            if (m_activity == act)
            {
                // Keeps repeated clicks on the activity from stacking a second adorner.
                if (m_resizingAdorner == null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);
                    m_resizingAdorner = new ResizingAdorner(m_activity);
                    layer.Add(m_resizingAdorner);
                }
            }
            else
            {
                if (resAdorner != null && resAdorner.AdornedElement == m_activity) return;
                if (m_resizingAdorner != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);
                    layer.Remove(m_resizingAdorner);
                    m_resizingAdorner = null;
                }
            }
        }

        public override void Dispose()
        {
            if (m_activity.DesingerCanvas != null)
            {
                // Removing with a new delegate works because delegates compare equal by target and
                // method.
                m_activity.DesingerCanvas.PreviewMouseDown -= new MouseButtonEventHandler(DesingerCanvas_PreviewMouseDown);
            }
        }
    }
}
