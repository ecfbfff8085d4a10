/*
 * Event data that carries a file name and an IsAnalysis flag; the empty constructor leaves them
 * null and false.
 */
namespace ObdeVio
{
    using System;

    public class FileEventArgs : EventArgs
    {
        public FileEventArgs()
        {
        }

        public FileEventArgs(string fileName, bool isAnalysis)
        {
            FileName = fileName;
            IsAnalysis = isAnalysis;
        }

        public bool IsAnalysis { get; set; }

        public string FileName { get; set; }
    }
}
