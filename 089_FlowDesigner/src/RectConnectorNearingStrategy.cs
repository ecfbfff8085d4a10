/*
 * Shows an InputOutputConnectorAcceptAdorner over one activity between Process and Cancel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FlowDesigner
{
    public class RectConnectorNearingStrategy : ConnectorNearingStrategy
    {
        /// <summary>
        /// Adds the adorner at most once: repeated calls keep the existing one, and nothing happens
        /// while the activity has no adorner layer.
        /// </summary>
        public override void Process()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);

            if (m_adorner == null && layer != null)
            {
                m_adorner = new InputOutputConnectorAcceptAdorner(m_activity);
                layer.Add(m_adorner);
            }
        }

        /// <summary>
        /// Removes the adorner and clears the field, so the next Process creates a new one.
        /// </summary>
        public override void Cancel()
        {
            if (m_adorner != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_activity);
                layer.Remove(m_adorner);

                m_adorner = null;
            }
        }

        /// <summary>
        /// Must run before Process or Cancel, since both use this activity.
        /// </summary>
        public override void DecorateActivity(Activity activity)
        {
            m_activity = activity;
        }

        public override void Dispose()
        {
        }

        private Activity m_activity;
        private Adorner m_adorner;
    }
}
