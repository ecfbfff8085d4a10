/*
 * Builds a lazily expanded folder tree for a file browser. Each DirectoryRecord wraps a
 * DirectoryInfo: Directories lists its visible subfolders as child records, and Files lists
 * matching files wrapped as DHFileInfo. The static IsAnylsis flag is shared by every record and
 * picks which suffix set Files searches; in that mode FileType narrows the choice further. The
 * constructor loads the suffix strings, so each record holds its own copy. Directories merges
 * newly found folders into the cached collection, using FileCompare to match them by name, so
 * child records created earlier are kept.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
namespace FenbeVel
{
    public class DirectoryRecord : NotifyPropertyChanged
    {
        /// <summary>
        /// Icon path given to every child record that Directories creates.
        /// </summary>
        public const string FOLDER = "/LORDELIX.Theming;Component/Source/Images/4-1-5.png";
        /// <summary>
        /// Search patterns loaded in the constructor and passed to FileNamesOfsuffix and GetFiles.
        /// </summary>
        public string DHSLN_SUFFIX;
        public string DHPRJ_SUFFIX;
        public string XML_SUFFIX;
        public string XLS_SUFFIX;
        public string DH_SUFFIX;
        /// <summary>
        /// Path substring; GetFileInfo skips the files of any folder whose full path contains it.
        /// </summary>
        public string NOTALLOWACCESS;
        private DirectoryRecord _parentDirectory;
        private string _directoryName;
        /// <summary>
        /// Defaults to ProjectFile in the constructor and is read only when IsAnylsis is true.
        /// </summary>
        private DHFileTypeEnum m_eFileType;
        /// <summary>
        /// Accumulator that GetFileInfo appends to and returns, so results build up across calls on
        /// the same record.
        /// </summary>
        private List<FileInfo> lstFileInfo;
        /// <summary>
        /// Cached children, reused and extended by the Directories getter.
        /// </summary>
        public ObservableCollection<DirectoryRecord> _directories;
        /// <summary>
        /// Static, so one value applies to every record: true selects the DHSLN and DHPRJ suffixes,
        /// false selects the XML, XLS and DH suffixes.
        /// </summary>
        public static bool IsAnylsis { get; set; }
        public DirectoryInfo Info { get; set; }
        public string Icon { get; set; }
        public DirectoryRecord ParentDirectory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _parentDirectory;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _parentDirectory = value;
            }
        }

        public string DirectoryName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Falls back to the folder's own name when no name was assigned; if both are null,
                // reading Info.Name throws.
                return _directoryName != null ? _directoryName : Info.Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _directoryName = value;
                OnPropertyChanged("DirectoryName");
            }
        }
        public DHFileTypeEnum FileType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_eFileType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_eFileType = value;
            }
        }
        /// <summary>
        /// Builds a new collection on every read, or returns null without Info; the order is
        /// project or XML files first, then XLS, then DH files.
        /// </summary>
        public IEnumerable<DHFileInfo> Files
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.Info == null)
                    return null;
                ObservableCollection<DHFileInfo> lstFileInfo = new ObservableCollection<DHFileInfo>();

                string suffix = IsAnylsis ? DHSLN_SUFFIX : XML_SUFFIX;

                List<FileInfo> lstPrjInfo = new List<FileInfo>();
                // XML files are added without the hidden-attribute check that is applied to the
                // XLS and LORDELIX files below.
                if (!IsAnylsis)
                    lstPrjInfo = Info.FileNamesOfsuffix(XML_SUFFIX);
                else
                {
                    List<FileInfo> files = new List<FileInfo>();
                    // Unknown collects both suffixes, ProjectFile only DHSLN and TestFile only
                    // DHPRJ; any other value yields no files.
                    if (this.m_eFileType == DHFileTypeEnum.Unknown || this.m_eFileType == DHFileTypeEnum.ProjectFile)
                        files.AddRange(Info.FileNamesOfsuffix(DHSLN_SUFFIX));
                    if (this.m_eFileType == DHFileTypeEnum.Unknown || this.m_eFileType == DHFileTypeEnum.TestFile)
                        files.AddRange(Info.FileNamesOfsuffix(DHPRJ_SUFFIX));
                    lstPrjInfo = files;
                }
                foreach (var item in lstPrjInfo)
                {
                    lstFileInfo.Add(new DHFileInfo { FileInfo = item });
                }

                if (!IsAnylsis)
                {
                    suffix = XLS_SUFFIX;
                    List<FileInfo> lstXlsInfo = Info.FileNamesOfsuffix(suffix);
                    foreach (var item in lstXlsInfo)
                    {
                        // Hidden XLS files are left out by reading each file's attributes from
                        // disk.
                        if ((File.GetAttributes(item.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                            lstFileInfo.Add(new DHFileInfo { FileInfo = item });
                    }
                }
                if (!IsAnylsis)
                {
                    suffix = DH_SUFFIX;
                    List<FileInfo> dhDatInfo = Info.FileNamesOfsuffix(suffix);
                    foreach (var item in dhDatInfo)
                    {
                        // Hidden DH files are left out by the same attribute test.
                        if ((File.GetAttributes(item.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                            lstFileInfo.Add(new DHFileInfo { FileInfo = item });
                    }
                }

                return lstFileInfo;
            }
        }
        /// <summary>
        /// Resolves every suffix and the access marker through MultiLanguage, so they must be set
        /// before Files or GetFileInfo run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DirectoryRecord()
        {
            XML_SUFFIX = ObdeVio.MultiLanguage.GetText(18546);
            XLS_SUFFIX = ObdeVio.MultiLanguage.GetText(18547);
            DHSLN_SUFFIX = ObdeVio.MultiLanguage.GetText(18544);
            DHPRJ_SUFFIX = ObdeVio.MultiLanguage.GetText(18545);
            DH_SUFFIX = ObdeVio.MultiLanguage.GetText(18548);
            NOTALLOWACCESS = ObdeVio.MultiLanguage.GetText(18549);

            lstFileInfo = new List<FileInfo>();
            m_eFileType = DHFileTypeEnum.ProjectFile;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]

        private List<FileInfo> GetFileInfo(DirectoryInfo oParentDir, string suffix)
        {//加上NotAccess控制
            foreach (DirectoryInfo dirInfo in oParentDir.GetDirectories())
            {
                // A descendant's full path contains its ancestor's path, so a marked folder's
                // whole subtree contributes no files, yet recursion still descends into it.
                if (!dirInfo.FullName.Contains(NOTALLOWACCESS))
                {
                    foreach (FileInfo item in dirInfo.GetFiles(suffix))
                    {
                        lstFileInfo.Add(item);
                    }
                }
                GetFileInfo(dirInfo, suffix);
            }
            return lstFileInfo;
        }

        public ObservableCollection<DirectoryRecord> Directories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Without Info it returns whatever was assigned through the setter, possibly null.
                if (Info == null)
                    return _directories;
                try
                {
                    DirectoryInfo[] directoryInfo =
                        Info.GetDirectories("*", SearchOption.TopDirectoryOnly);
                    List<DirectoryRecord> dirList = new List<DirectoryRecord>();
                    foreach (DirectoryInfo di in directoryInfo)
                    {
                        try
                        {
                            // Exact equality with three attribute combinations, so only folders
                            // with exactly these flags are hidden; Hidden|Directory|Archive, for
                            // example, is still listed.
                            if (di.Attributes != (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory) &&
                                di.Attributes != (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.NotContentIndexed) &&
                                di.Attributes != (FileAttributes.Hidden | FileAttributes.Directory))
                                dirList.Add(new DirectoryRecord { Icon = FOLDER, Info = di, ParentDirectory = this });
                        }
                        catch
                        {
                        }
                    }
                    FileCompare<DirectoryRecord> fileCompare = new FileCompare<DirectoryRecord>();
                    if (_directories != null)
                    {
                        List<DirectoryRecord> dirRds = _directories.ToList<DirectoryRecord>();
                        // Except keeps only scanned folders whose DirectoryName is not already
                        // cached; existing records stay in place, with their children, and new
                        // ones are appended.
                        var newFld = dirList.Except(dirRds, fileCompare);
                        dirRds.AddRange(newFld);
                        // The getter swaps in a new collection and raises no PropertyChanged; only
                        // the setter notifies.
                        _directories = new ObservableCollection<DirectoryRecord>(dirRds);
                        return _directories;
                    }
                    _directories = new ObservableCollection<DirectoryRecord>(dirList);
                    return _directories;
                }
                catch
                {
                    return _directories;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _directories = value;
                base.OnPropertyChanged("Directories");
            }
        }
    }

    /// <summary>
    /// Treats two records as equal when their DirectoryName strings match exactly, case-sensitive;
    /// both casts use as, so any T other than DirectoryRecord ends in a null dereference.
    /// </summary>
    public class FileCompare<T> : IEqualityComparer<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]

        public bool Equals(T x, T y)
        {
            DirectoryRecord xRd = x as DirectoryRecord;
            DirectoryRecord yRd = y as DirectoryRecord;

            if (xRd.DirectoryName == yRd.DirectoryName)
                return true;
            {
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]

        public int GetHashCode(T obj)
        {
            DirectoryRecord src = obj as DirectoryRecord;

            char[] chars = src.DirectoryName.ToCharArray();
            int hashCode = 0;
            int seed = 123;
            foreach (char ch in chars)
            {
                hashCode += ch * 100;
                seed += 100;
            }
            return hashCode;
        }
    }

    public class DHFileInfo
    {
        public FileInfo FileInfo { get; set; }
        public string SetupInfo { get; set; }
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.FileInfo.Name.Replace(this.FileInfo.Extension, ""); }
        }
        public string Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FormatSize(FileInfo.Length); }
        }
        public string LastWriteTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FileInfo.LastWriteTime.ToString(); }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FormatSize(long fileSize)
        {
            long ks = 1024, ms = 1024 * ks, gs = 1024 * ms; //定义KB,MB,GB
            long n1, n2;
            string s_size = string.Empty;
            if (fileSize < ks)
            {
                return fileSize + " B";
            }
            else
            {
                if (fileSize >= ks && fileSize < ms)
                {
                    n1 = fileSize / ks;
                    n2 = ((fileSize * 100) / ks) % 100;
                    return string.Format("{0}.{1:00} KB", n1, n2);
                }
                else
                {
                    if (fileSize >= ms && fileSize < gs)
                    {
                        n1 = fileSize / ms;
                        n2 = ((fileSize * 100) / ms) % 100;
                        return string.Format("{0}.{1:00} MB", n1, n2);
                    }
                    else
                    {
                        // Every size of 1024 MB or more is reported in GB, with no larger unit.
                        n1 = fileSize / gs;
                        n2 = ((fileSize * 100) / gs) % 100;
                        s_size = string.Format("{0}.{1:00} GB", n1, n2);
                    }
                }
            }
            return s_size;
        }
    }
}
