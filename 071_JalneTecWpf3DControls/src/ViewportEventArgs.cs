/*
 * Holds the base event args with open ReturnValue and Tag slots, and the abstract base for the
 * mesh, face and vertex managers. Decorator is their entry point: it stores the shared
 * Viewport3DEventManager and then attaches handlers.
 */
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Framework;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

namespace JalneTec.Wpf3D.Controls
{
    public class ViewportEventArgs
    {
        public object ReturnValue { get; set;}

        public object Tag { get; set; }
    }

    /// <summary>
    /// 基础事件管理器，用于处理由此类生成的对象将在另一个集中事件处理器中处理
    /// 主要是处理模型的顶点鼠标移动、左键按下抬起等事件
    /// </summary>
    abstract partial class EventManager
    {
        /// <summary>
        /// Null until Decorator runs; derived handlers check it before use.
        /// </summary>
        protected Viewport3DEventManager viewportManager;

        /// <summary>
        /// 增加事件到各个子视图的鼠标事件
        /// </summary>
        public abstract void AddHandlers();

        /// <summary>
        /// 从各个子视图的鼠标事件中移除相应的事件
        /// </summary>
        public abstract void RemoveHandlers();

        /// <summary>
        /// 将 manager 增加到 Viewport 默认的 Manager 中
        /// </summary>
        /// <param name="manager"></param>
        public virtual void Decorator(Viewport3DEventManager manager)
        {
            // Assigned before AddHandlers because derived AddHandlers loop over
            // viewportManager.Viewports.
            viewportManager = manager;
            AddHandlers();
        }

        public abstract void AddViewport(Viewport3D v);

        public abstract void RemoveViewport(Viewport3D v);
    }
}
