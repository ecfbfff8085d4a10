using System;

namespace OfficeReport.Excel.Wizards
{
    /// <summary>
    /// 文件包的核心属性(作者、标题、创建修改时间等)
    /// </summary>
    public class PackageInfo
    {
        public string Creator = string.Empty;
        public string Title = string.Empty;
        public string Subject = string.Empty;
        public string Category = string.Empty;
        public string Keywords = string.Empty;
        public string Description = string.Empty;
        public string ContentStatus = string.Empty;
        public string Version = string.Empty;
        public string Revision = string.Empty;
        public string Language = string.Empty;
        public string LastModifiedBy = string.Empty;
        public DateTime Created = DateTime.Now;
        public DateTime Modified = DateTime.Now;
    }
}
