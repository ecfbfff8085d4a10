/*
 * Keeps one ShapeDataHandler per mesh controller and forwards data requests and resets to it. Add
 * replaces any handler already stored for the same controller. GetData returns null, and Remove
 * does nothing, for a controller that was never added; Reset calls each stored handler.
 */
using ZalneBex;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;
using System.Collections.Generic;

namespace ViewControl
{
    public class ShapeDataManager
    {
        /// <summary>
        /// Keyed by controller, so each controller has at most one handler.
        /// </summary>
        Dictionary<Mesh3DControllerObserver, ShapeDataHandler> m_HandlerDictionary = new Dictionary<Mesh3DControllerObserver, ShapeDataHandler>();

        public void Reset()
        {
            foreach (ShapeDataHandler h in m_HandlerDictionary.Values)
            {
                h.Reset();
            }
        }

        public AnimationData GetData(Mesh3DControllerObserver controller)
        {
            if (m_HandlerDictionary.ContainsKey(controller))
            {
                return m_HandlerDictionary[controller].GetData();
            }
            return null;
        }

        public void Add(Mesh3DControllerObserver controller, ModelParam p, ModelParamFileInfo fileInfo)
        {
            ShapeDataHandler h = new ShapeDataHandler(p, fileInfo, controller);
            m_HandlerDictionary[controller] = h;
        }

        public void Remove(Mesh3DControllerObserver c)
        {
            if (m_HandlerDictionary.ContainsKey(c))
            {
                m_HandlerDictionary.Remove(c);
            }
        }
    }
}
