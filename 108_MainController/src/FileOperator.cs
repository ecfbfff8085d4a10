using System.IO;

namespace ObdeVio
{
    /// <summary>
    /// 目录操作：取子目录、删除目录（ParamOperator清理运行目录时用）
    /// </summary>
    internal static class FileOperator
    {
        /// <summary>
        /// 目录不存在时为null
        /// </summary>
        internal static string[] GetSubDirList(string strDir)
        {
            if (!Directory.Exists(strDir))
            {
                return null;
            }
            return Directory.GetDirectories(strDir);
        }

        internal static bool DeleteDir(string strDir, bool bRecursive)
        {
            try
            {
                Directory.Delete(strDir, bRecursive);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
