using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace FlowDesigner
{
    /// <summary>
    /// Connector move strategy.
    /// </summary>
    public class ConnectorMoveStrategy : Strategy
    {
        /// <summary>
        /// The connector.
        /// </summary>
        private Connector m_connector;

        /// <summary>
        /// Adorner.
        /// </summary>
        private Connector m_adorner;

        /// <summary>
        /// Temp point.
        /// </summary>
        private Point m_tempPoint;

        /// <summary>
        /// Temp previous point.
        /// </summary>
        private Point m_tempPreviousPoint;

        /// <summary>
        /// Decorate activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public override void DecorateActivity(Activity activity)
        {
            m_connector = activity as Connector;
            m_connector.PreviewMouseDown += this.Connector_PreviewMouseDown;
        }

        /// <summary>
        /// Preview mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        private void Connector_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The canvas handlers are attached on each mouse down and removed in PreviewDrop. A
            // drag that ends without a drop leaves them attached until the next press, which
            // detaches them before adding them again.
            m_connector.DesingerCanvas.PreviewGiveFeedback -= this.DesingerCanvas_PreviewGiveFeedback;
            m_connector.DesingerCanvas.PreviewDrop -= this.DesingerCanvas_PreviewDrop;
            m_connector.DesingerCanvas.PreviewGiveFeedback += this.DesingerCanvas_PreviewGiveFeedback;
            m_connector.DesingerCanvas.PreviewDrop += this.DesingerCanvas_PreviewDrop;
            m_tempPreviousPoint = MouseUtil.GetMousePosition();
            // A half-transparent clone follows the mouse while the real connector stays in place
            // until the drop.
            if (m_adorner != null)
            {
                m_connector.DesingerCanvas.Remove(m_adorner);
            }

            m_adorner = m_connector.Clone() as Connector;
            m_adorner.Opacity = 0.5;
            m_connector.DesingerCanvas.Add(m_adorner);

            DataObject data = new DataObject(m_connector);
            // DoDragDrop blocks until the drag ends, and the feedback and drop handlers run while
            // it is active.
            DragDrop.DoDragDrop(m_connector, data, DragDropEffects.Move);
        }

        /// <summary>
        /// Preview give feedback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.GiveFeedbackEventArgs" /> instance containing the event data.</param>
        private void DesingerCanvas_PreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            try
            {
                if (m_adorner != null)
                {
                    m_tempPoint = MouseUtil.GetMousePosition();
                    // The movement since the last feedback event is added to both ends, so the
                    // clone is translated without changing its shape.
                    Vector vector = m_tempPoint - m_tempPreviousPoint;
                    m_adorner.StartPoint += vector;
                    m_adorner.EndPoint += vector;
                    m_adorner.Update();
                    m_tempPreviousPoint = m_tempPoint;
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Preview drop.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs" /> instance containing the event data.</param>
        private void DesingerCanvas_PreviewDrop(object sender, DragEventArgs e)
        {
            // Both points of the real connector are copied from the clone, and the clone is
            // removed afterwards.
            m_connector.StartPoint = m_adorner.StartPoint;
            m_connector.EndPoint = m_adorner.EndPoint;
            m_connector.Update();

            if (m_adorner != null)
            {
                m_connector.DesingerCanvas.Remove(m_adorner);
                m_adorner = null;
            }

            m_connector.DesingerCanvas.PreviewGiveFeedback -= this.DesingerCanvas_PreviewGiveFeedback;
            m_connector.DesingerCanvas.PreviewDrop -= this.DesingerCanvas_PreviewDrop;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            // Canvas handlers are removed here as well, in case a drag started but never reached
            // PreviewDrop.
            m_connector.PreviewMouseDown -= this.Connector_PreviewMouseDown;
            m_connector.DesingerCanvas.PreviewGiveFeedback -= this.DesingerCanvas_PreviewGiveFeedback;
            m_connector.DesingerCanvas.PreviewDrop -= this.DesingerCanvas_PreviewDrop;
        }
    }
}
