using System.Linq;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// IGES 读取，接口与 DxfFileDll 相同：节点表按 0 起的序号、三个方向取坐标；线表每条线两个端点，
    /// 给出 1 起的节点号。数据由 IGESReader 读出，每条线 i 的两个端点是节点 2i 和 2i+1。
    /// </summary>
    public class IgesFileDll
    {
        private Point3D[] nodes = new Point3D[0];

        public bool ReadData(string fileName)
        {
            IGESReader reader = new IGESReader();
            bool result = reader.Import(fileName);
            Mesh3DDomain mesh = reader.GetLineEntities();
            nodes = mesh.Positions.Select(F => F.Point3D).ToArray();
            return result;
        }

        public int GetTotalNodes()
        {
            return nodes.Length;
        }

        public int GetTotalLine()
        {
            return nodes.Length / 2;
        }

        public double GetNodeParamIndexData(int index, int direction, ref bool bSucc)
        {
            bSucc = index >= 0 && index < nodes.Length && direction >= 0 && direction < 3;
            if (!bSucc)
                return 0;
            Point3D p = nodes[index];
            return direction == 0 ? p.X : direction == 1 ? p.Y : p.Z;
        }

        public int GetLineParamIndexData(int index, int position, ref bool bSucc)
        {
            bSucc = index >= 0 && index < GetTotalLine() && (position == 0 || position == 1);
            return bSucc ? index * 2 + position + 1 : 0;
        }
    }
}
