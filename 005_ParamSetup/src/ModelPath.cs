/*
 * Keeps a file path together with its file name without extension. Its properties raise no
 * notifications themselves.
 */
using System.ComponentModel;
using System.IO;

namespace ParamSetup
{
    class ModelPath: INotifyPropertyChanged
    {

        /// <summary>
        /// For a path ending in model.xml, FileName becomes model. A later FilePath assignment
        /// leaves FileName unchanged.
        /// </summary>
        public ModelPath(string filePath)
        {
            this.FilePath = filePath;
            this.FileName = Path.GetFileNameWithoutExtension(filePath);
        }
        public string FileName { get; set; }
        public string FilePath { get; set; }

                
        /// <summary>
        /// Only explicit calls raise PropertyChanged.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
