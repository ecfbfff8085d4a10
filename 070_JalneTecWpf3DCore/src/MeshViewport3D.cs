using System.ComponentModel;
using System.Windows.Controls;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;
namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 這個類別是 Viewport3D + ViewType，目前沒有啥作用
    /// 
    /// 規劃要管理檢視的類別
    /// </summary>
    public class MeshViewport3D : INotifyPropertyChanged
    {
        /// <summary>
        /// 視角類型
        /// </summary>
        public ViewType ViewType { get; set; }

        /// <summary>
        /// 使用 WPF 本身的 Viewport3D
        /// </summary>
        private Viewport3D viewport3D;

        /// <summary>
        /// 使用 WPF 本身的 Viewport3D
        /// </summary>
        public Viewport3D Viewport { get { return viewport3D; } set { viewport3D = value;} }

        /// <summary>
        /// 使用 Helix Toolkit.Framework 中開源的的 HelixViewport3D
        /// </summary>
        private HelixViewport3D helixViewport;

        /// <summary>
        /// 使用 Helix Toolkit.Framework 中開源的的 HelixViewport3D
        /// </summary>
        public HelixViewport3D HelixViewport { get { return helixViewport; } set { helixViewport = value; } }


        /// <summary>
        /// 使用自訂義的 ObserverViewport3D
        /// </summary>
        private ObserverViewport3D observerViewport;

        /// <summary>
        /// 使用自訂義的 ObserverViewport3D
        /// </summary>
        public ObserverViewport3D ObserverViewport { get { return observerViewport; } set { observerViewport = value; } }


        /// <summary>
        /// 屬性變更事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知屬性變更
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with the given name. Nothing is raised when no handler is
            // attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
