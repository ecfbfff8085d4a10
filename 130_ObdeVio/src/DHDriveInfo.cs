using System.IO;
using System.Linq;

namespace ObdeVio
{
    /// <summary>
    /// 可用的驱动器：只列出已就绪（可读取）的驱动器，未插入介质的光驱等不列出
    /// </summary>
    public static class DHDriveInfo
    {
        public static DriveInfo[] GetDrives()
        {
            return DriveInfo.GetDrives().Where(d => d.IsReady).ToArray();
        }
    }
}
