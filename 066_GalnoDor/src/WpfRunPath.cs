/*
 * Read-only row for the run selection grid, pairing a run name with its full file path.
 */
using System.ComponentModel;

namespace GalnoDor
{
    /// <summary>
    /// Wpf跑道路径
    /// </summary>
    class WpfRunPath : INotifyPropertyChanged
    {
        private string _RunName;
        private string _RunPath;
        public string RunName
        {
            get { return _RunName; }
        }
        public string RunPath
        {
            get { return _RunPath; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="runName">跑道名称</param>
        /// <param name="runPath">跑道路径</param>
        public WpfRunPath(string runName, string runPath)
        {
            _RunName = runName;
            _RunPath = runPath;
        }
        /// <summary>
        /// Both values are fixed at construction, and nothing in this class calls this method, so
        /// PropertyChanged fires only if outside code calls it.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
