using Algorithm;

namespace Project
{
    public partial class Run
    {
        /// <summary>
        /// 运行路径所在目录（保留末尾的反斜杠，与 SetRunPath 一致）；路径无法解析时为空
        /// </summary>
        private static string GetRunDirectoryPath(string runPath)
        {
            string strDir, strName, strSuffix;
            SystemGlobalOption.ParseString(runPath, out strDir, out strName, out strSuffix);
            return strDir;
        }
    }
}
