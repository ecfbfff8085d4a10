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

        /// <summary>
        /// 驱动器（如 "D:"、"D:\\"）的剩余可用字节数；驱动器不存在或未就绪时返回 false，lSize 为 -1
        /// </summary>
        public static bool GetDriverLeftSize(string strDriver, out long lSize)
        {
            lSize = -1;
            try
            {
                DriveInfo drive = new DriveInfo(strDriver);
                if (!drive.IsReady)
                {
                    return false;
                }
                lSize = drive.AvailableFreeSpace;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
