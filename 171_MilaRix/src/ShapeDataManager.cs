/*
 * Keeps one ShapeDataHandler per controller, looked up by reference, and passes frame requests and
 * resets on to it.
 */
using ObdeVio;
using PelviFen;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;
using System.Collections.Generic;

namespace MilaRix
{
    public class ShapeDataManager
    {
        Dictionary<Mesh3DControllerObserver, ShapeDataHandler> m_HandlerDictionary = new Dictionary<Mesh3DControllerObserver, ShapeDataHandler>();

        public void Reset()
        {
            foreach (var handler in m_HandlerDictionary.Values)
            {
                handler.Reset();
            }
        }

        /// <summary>
        /// Returns null for a controller that was never added or has been removed.
        /// </summary>
        public AnimationData GetData(Mesh3DControllerObserver controller)
        {
            if (m_HandlerDictionary.ContainsKey(controller))
            {
                return m_HandlerDictionary[controller].GetData();
            }
            return null;
        }

        /// <summary>
        /// Adding again for the same controller replaces its handler, so that controller starts
        /// over at frame 0.
        /// </summary>
        public void Add(Mesh3DControllerObserver controller, ModalSingleShape p, ModalShape fileInfo)
        {
            ShapeDataHandler handler = new ShapeDataHandler(p, fileInfo, controller);
            m_HandlerDictionary[controller] = handler;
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
