using System;

namespace ViewControl
{
    /// <summary>
    /// ActiveX视图控件的公共函数
    /// </summary>
    public static class AxUtil
    {
        /// <summary>
        /// 大数据文件的根目录：导出时DHWordData文件夹建在Word文档旁(WordExport)，控件运行时取Word的当前目录
        /// </summary>
        public static string GetPath()
        {
            return Environment.CurrentDirectory;
        }
    }
}
