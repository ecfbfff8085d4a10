using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// DXF12 线框读取（与 IgesFile 对应）：经 DxfFileDll 读出节点表和线表，线表给出 1 起的节点号
    /// </summary>
    public class DxfFile
    {
        private readonly DxfFileDll m_Dxfdll = new DxfFileDll();
        private readonly List<Point3D> nodes = new List<Point3D>();
        private readonly Int32Collection lineIndex = new Int32Collection();

        public bool ReadData(string fileName)
        {
            nodes.Clear();
            lineIndex.Clear();
            m_Dxfdll.SetFileName(fileName);
            if (!m_Dxfdll.Readdxf12())
                return false;
            for (int i = 0; i < m_Dxfdll.GetTotalNodes(); i++)
            {
                bool x = false, y = false, z = false;
                Point3D p = new Point3D(m_Dxfdll.GetNodeParamIndexData(i, 0, ref x), m_Dxfdll.GetNodeParamIndexData(i, 1, ref y), m_Dxfdll.GetNodeParamIndexData(i, 2, ref z));
                nodes.Add(p);
            }
            for (int i = 0; i < m_Dxfdll.GetTotalLine(); i++)
            {
                bool ok1 = false, ok2 = false;
                int n1 = m_Dxfdll.GetLineParamIndexData(i, 0, ref ok1) - 1;
                int n2 = m_Dxfdll.GetLineParamIndexData(i, 1, ref ok2) - 1;
                // 端点读不出或不在节点表里的线不要
                if (ok1 && ok2 && n1 >= 0 && n2 >= 0 && n1 < nodes.Count && n2 < nodes.Count)
                {
                    lineIndex.Add(n1);
                    lineIndex.Add(n2);
                }
            }
            return lineIndex.Count > 0;
        }

        internal Mesh3DDomain DumpBySharedPoints()
        {
            var mesh = new Mesh3DDomain();
            var positions = mesh.ImportPoint3DCollection(nodes);
            mesh.ImportLine3DCollection(LineHelper.Translate(positions, lineIndex));
            return mesh;
        }
    }
}
