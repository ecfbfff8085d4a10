/*
 * Stores the meshes of a Mesh3DController as XML files through Model3DToXml and XmlToModel3D.
 */
using JalneTec.Wpf3D.Domain;
using System.IO;
using System.Xml;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// Model3D File I/O
    /// </summary>
    public class Model3DFile
    {
        public static void CreateNew(string fileName, Mesh3DController controller)
        {
            // Because the controller is cleared first, the new file is saved with no meshes.
            controller.ClearMeshs();

            Save(fileName, controller);
        }

        public static void Load(string fileName, Mesh3DController controller)
        {
            // The controller is cleared before the existence check, so a missing file leaves it
            // empty without an error.
            controller.ClearMeshs();
            if (File.Exists(fileName))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                XmlToModel3D toModel3D = new XmlToModel3D();
                toModel3D.DocToMeshController(doc, controller);
            }
        }

        public static void Save(string fileName, Mesh3DController controller)
        {
            SaveAs(fileName, controller);
        }

        public static void SaveAs(string fileName, Mesh3DController controller)
        {
            var toXml = new Model3DToXml();
            var doc = toXml.MeshControllerToDoc(controller);
            var path = Path.GetDirectoryName(fileName);
            // A bare file name gives an empty directory, which is skipped; a missing folder is
            // created so doc.Save does not fail on it.
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            doc.Save(fileName);
        }

        public static void Delete(string fileName)
        {
            File.Delete(fileName);
        }
    }
}
