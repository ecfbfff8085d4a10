/*
 * Keeps one ShapeDataHandler per 3D mesh controller in a dictionary keyed by the controller. Add
 * builds a handler from the model parameter and file info, GetData returns that handler's
 * animation data or null if none is registered, and Reset resets every handler.
 */
using System.Collections.Generic;
using System.Resources;
using ZalneBex;
using JalneTec.Wpf3D.Presentation;
using JalneTec.Wpf3D.Core;

namespace ModalAnalysis
{
    public class ShapeDataManager
    {
        public void Reset()
        {
            foreach (ShapeDataHandler handler in m_HandlerDictionary.Values)
            {
                handler.Reset();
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
            ShapeDataHandler handler = new ShapeDataHandler(p, fileInfo, controller);
            // Assigning through the indexer replaces any handler already stored for this
            // controller instead of throwing on a duplicate key.
            m_HandlerDictionary[controller] = handler;
        }

        public void Remove(Mesh3DControllerObserver c)
        {
            if (m_HandlerDictionary.ContainsKey(c))
            {
                // Removing a controller drops its handler, so GetData returns null for it
                // afterwards.
                m_HandlerDictionary.Remove(c);
            }
        }

        Dictionary<Mesh3DControllerObserver, ShapeDataHandler> m_HandlerDictionary = new Dictionary<Mesh3DControllerObserver, ShapeDataHandler>();
    }
}
