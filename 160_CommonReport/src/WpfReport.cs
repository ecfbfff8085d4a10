/*
 * A list item that pairs a display name with an integer report type; DHReport binds a list of
 * these to its template list and switches on ReportType to create the report view. PropertyChanged
 * is raised only when a caller invokes OnPropertyChanged.
 */
using System.ComponentModel;

namespace CommonReport
{
    /// <summary>
    /// 报告模板列表项
    /// </summary>
    internal class WpfReport : INotifyPropertyChanged
    {
        /// <summary>
        /// 报告名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 报告类型
        /// </summary>
        public int ReportType
        {
            get;
            set;
        }

        public WpfReport(string name, int reportType)
        {
            Name = name;
            ReportType = reportType;
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
