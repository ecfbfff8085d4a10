/*
 * Holds one shared instance, returned by every GetInstance call, that builds Mesh3D objects for a
 * set of viewports and creates a new TaskFactory on each call.
 */
namespace JalneTec.Wpf3D.Core
{
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using JalneTec.Wpf3D.Domain;
    using JalneTec.Wpf3D.Tasks;

    public class IocCreator
    {
        private static readonly IocCreator ioc = new IocCreator();

        private IocCreator()
        {
        }

        public static IocCreator GetInstance()
        {
            return ioc;
        }

        public MeshElement CreateMeshElement(ObservableCollection<Viewport3D> vps)
        {
            return new Mesh3D(vps);
        }

        public ITaskFactory CreateTaskFactory()
        {
            return new TaskFactory();
        }
    }
}
