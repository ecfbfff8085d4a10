/*
 * Keeps one selected ModalData per force type and manages their files in the project's modal
 * folder. ForceType.MEASUER_FORCE uses one field and every other type uses the second. SetProject
 * hooks project events: on open, the folder is ensured and the first file of ModelParam's
 * measure-force type is selected; on closing, both selections are disposed. Every path that
 * replaces a selection disposes the old object first, so each field owns its ModalData. New file
 * names get a number one above the highest one already in use. ModelParam must be set before the
 * open event fires, because the open handler and CreateModalData read it.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.Linq;
using System.IO;

namespace PelviFen
{
    /// <summary>
    /// 尽量只做数据操作，不要掺杂界面状态
    /// </summary>
    public class ModalDataService : IModalData
    {
        /// <summary>
        /// Read for MeasureForceType when the project opens and for Method in CreateModalData, so
        /// it must be assigned before either runs; ModelService assigns it in its constructor.
        /// </summary>
        public ModelGlobalParam ModelParam { get; set; }

        /// <summary>
        /// Selection for ForceType.MEASUER_FORCE. It is only replaced after DisposeData, so an
        /// object held here is disposed when it is swapped out.
        /// </summary>
        protected ModalData m_CurSelTransferData                = null; //频响函数
        /// <summary>
        /// Selection for every ForceType other than MEASUER_FORCE, with the same disposal rule as
        /// the field above.
        /// </summary>
        protected ModalData m_CurSelTimeData                   = null;      

        protected IProject m_Project = null;
        /// <summary>
        /// Each call adds another pair of handlers to the project, so it should run once per
        /// service. ModelService.Init guards this with its own flag.
        /// </summary>
        public void SetProject(IProject project)
        {
            m_Project = project;
            m_Project.EventProjectOpen += new EventHandler<EventArgs>(Project_EventProjectOpen);

            m_Project.EventProjectClosing += new EventHandler<EventArgs>(Project_EventProjectClosing);
        }

        private void Project_EventProjectClosing(object sender, EventArgs e)
        {
            //关闭工程同时把数据释放掉【防止切换模型时有错误数据显示】
            DisposeData(ref m_CurSelTransferData);
            DisposeData(ref m_CurSelTimeData);
        }
        /// <summary>
        /// Takes the field by ref, so the caller's field itself becomes null and not just a local
        /// copy. A null field is left untouched.
        /// </summary>
        protected  void DisposeData(ref ModalData data)
        {
            if (data != null)
            {
                data.Dispose();
                data = null;
            }
        }

        private void Project_EventProjectOpen(object sender, EventArgs e)
        {
            string modalDir = GetModalDataDir();
            // GetModalDataDir returns "" when no project is open, and the empty check skips that
            // case. GetModalDataDir already creates the folder, so this is a second guard.
            if (!string.IsNullOrEmpty(modalDir) && !Directory.Exists(modalDir))
            {
                Directory.CreateDirectory(modalDir);
            }

            // Only the measure-force type named in ModelParam is preselected, taking the first
            // name in the directory listing. The other selection stays null after the preceding
            // close.
            List<string> names = GetAllModalData(ModelParam.MeasureForceType);
            if (names.Count > 0)
            {
                ChangeCurSelModalDataName(ModelParam.MeasureForceType, names[0]);
            }
        }

        //获取当前正在使用的文件名
        public string GetCurSelModalDataName(ForceType type)
        {
            ModalData data = GetCurSelModalData(type);
            if (data != null)
            {
                return data.Name;
            }
            return "";
        }
        /// <summary>
        /// Reloads only when nothing is selected or the name differs. Selecting the name that is
        /// already current returns the same object, keeping its in-memory state. When no project is
        /// open, GetModalData returns null and the field ends up null.
        /// </summary>
        public ModalData ChangeCurSelModalDataName(ForceType type, string selName)
        {
            if (type == ForceType.MEASUER_FORCE)
            {
                if (m_CurSelTransferData == null || m_CurSelTransferData.Name != selName)
                {
                    DisposeData(ref m_CurSelTransferData);
                    m_CurSelTransferData = GetModalData(type, selName);
                }
                return m_CurSelTransferData;
            }
            else
            {
                if (m_CurSelTimeData == null || m_CurSelTimeData.Name != selName)
                {
                    DisposeData(ref m_CurSelTimeData);
                    m_CurSelTimeData = GetModalData(type, selName);
                }
                return m_CurSelTimeData;
            }
        }

        public List<string> GetAllModalData(ForceType type)
        {
            string suffix = ModalData.GetDataSuffix(type);
            return GetAllModalData(suffix);
        }
        /// <summary>
        /// Returns file names without their extension for files in the modal folder that match "*"
        /// + extension; for example ".ModalTimeData" gives the pattern "*.ModalTimeData". With no
        /// open project or no folder, the list is empty.
        /// </summary>
        public List<string> GetAllModalData(string extension)
        {
            List<string> names = new List<string>();
            //获取所有的对象
            if (!m_Project.IsOpenProject())
            {
                return names;
            }
            string modalDir = GetModalDataDir();
            if (Directory.Exists(modalDir))
            {
                //这里分为传递函数和原始数据
                string[] path  = Directory.GetFiles(modalDir, "*" + extension);
                names = path.Select(r => Path.GetFileNameWithoutExtension(r)).ToList();
            }

            return names;
        }
        public ModalData GetCurSelModalData(ForceType type)
        {
            if (type == ForceType.MEASUER_FORCE)
            {
                return m_CurSelTransferData;
            }else
            {
                return m_CurSelTimeData;
            }
        }
        /// <summary>
        /// CreateModalData assigns a generated default name, which is replaced by the requested
        /// name before Load runs. The result is not stored in either selection field, so the caller
        /// owns and disposes it.
        /// </summary>
        public ModalData GetModalData(ForceType type, string name)
        {
            if (!m_Project.IsOpenProject())
            {
                return null;
            }
            // Uses the type argument, so the file suffix follows the requested data type.
            ModalData data = CreateModalData(type);
            data.Name = name;
            data.Load();         
            return data;
        }


        ///操作文件的方法
        /// <summary>
        /// 删除当前选中数据
        /// </summary>
        public void DelCurSelModalData(ForceType type)
        {
            // With no open project nothing happens, and the selection is kept.
            if (!m_Project.IsOpenProject())
            {
                return;
            }
            // The path is read before DisposeData nulls the field. If nothing is selected it stays
            // "", File.Exists("") is false, and no file is deleted.
            string path = "";
            if (type == ForceType.MEASUER_FORCE)
            {
               if (m_CurSelTransferData != null)
                {
                    path = m_CurSelTransferData.DataPath;
                }               
                DisposeData(ref m_CurSelTransferData);
            }
            else
            {
                if (m_CurSelTimeData != null)
                {
                    path = m_CurSelTimeData.DataPath;
                }               
                DisposeData(ref m_CurSelTimeData);
            }
           
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        /// <summary>
        /// Expects an open project, because CreateModalData returns null otherwise. The new object
        /// is saved at once under its generated name, and only then replaces and disposes the
        /// previous selection of that type.
        /// </summary>
        public ModalData CreateDefaultModalData(ForceType type)
        {
            ModalData data = CreateModalData(type);
            data.SaveToFile();

            if (type == ForceType.MEASUER_FORCE)
            {
                DisposeData(ref m_CurSelTransferData);
                m_CurSelTransferData = data;
            }
            else
            {
                DisposeData(ref m_CurSelTimeData);
                m_CurSelTimeData = data;
            }                
            return data;   
        }
        private ModalData CreateModalData(ForceType type)
        {
            if (!m_Project.IsOpenProject())
            {
                return null;
            }
            ModalData data = new ModalData();
            data.Dir = GetModalDataDir();
            data.Data.Datatype = type;
            //默认是Time Filter,数据文件不仅是保存时的Model，而且是为了计算方便
            data.Data.ModelExperMethod = ModelParam.Method;
            // The name is unique among existing files of the same type, worked out by
            // GetDefaultFileName from the current listing.
            data.Name = GetDefaultFileName(data.Data.Datatype);



            return data;
        }

        /// <summary>
        /// 从其他管理打开数据，打开之后就忘掉了，虽然存贮了一份文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool OpenModalData(string path, out ModalData data)
        {
            //获取工程目录下的是否存在这个文件名
            string extension = Path.GetExtension(path);
            // For example, opening "C:\x\Test.ModalTimeData" when "Test" already exists in the
            // project gives openName "Test_N", with N one above the highest existing "Test_"
            // number.
            string name = Path.GetFileNameWithoutExtension(path);
                

            ///1.读取文件并找到对应的名字
            string openName = GetOpenFileName(name, extension);

            //2文件也复制到工程目录下
            string modalDir = GetModalDataDir();

            // GetModalDataDir ends with a backslash, so the name and extension are appended
            // directly to the folder.
            string target = Path.Combine(modalDir, openName) + extension;
            
            // The external file is copied and the selection then loads the copy, so the source
            // file is never touched after this point.
            CopyModalDataTo(path, target);

            ForceType type = ForceType.MEASUER_FORCE;
            // string.Compare here is case-sensitive. Only the exact ".ModalTimeData" spelling
            // selects NOMEASURE_FORCE, and any other extension is treated as measured-force data.
            if (string.Compare(extension, ".ModalTimeData") == 0)
            {
                type = ForceType.NOMEASURE_FORCE;
            }
            data = ChangeCurSelModalDataName(type, openName);

                        
            // The return value is true on every path; callers learn the result only through data.
            return true;
        }

        /// <summary>
        /// Copies the selected object's file as it is on disk, because SaveToFile is not called
        /// first. Returns false only when nothing is selected for the type.
        /// </summary>
        public bool SaveToCurSelModalData(ForceType type, string path)
        {
            ModalData data = GetCurSelModalData(type);
            if (data == null)
            {
                return false;
            }
            string curPath = data.DataPath;
            CopyModalDataTo(curPath, path);
            return true;
        }
        public ModalData SaveCurSelModalData(ForceType type)
        {
            ModalData data = GetCurSelModalData(type);
            if (data != null)
            {
                data.SaveToFile();
            }
            return data;
        }

        public ModalData SaveCurSelModalData(ForceType type, string path)
        {

            ModalData data = GetCurSelModalData(type);
            // Takes the text between the last backslash and the last dot, so
            // "D:\out\run2.ModalData" gives "run2". The folder in path is not used; only the name
            // is applied to the selected object. A dot before the last backslash makes the length
            // negative and Substring throws.
            string name = path.Substring(path.LastIndexOf('\\') + 1, path.LastIndexOf('.') - path.LastIndexOf('\\') - 1);

            if (data != null)
            {
                data.Name = name;
                data.SaveToFile();
            }
            return data; 
        }

        /// <summary>
        /// Delegates to ChangeName on the selected object, and does nothing when no object is
        /// selected for the type.
        /// </summary>
        public void RenameCurSelModalData(ForceType type, string name)
        {
            if (type == ForceType.MEASUER_FORCE)
            {
                if (m_CurSelTransferData != null)
                {
                    m_CurSelTransferData.ChangeName(name);
                }
            }
            else
            {
                if (m_CurSelTimeData != null)
                {
                    m_CurSelTimeData.ChangeName(name);
                }
            }
            
        }
        //撤销modal的点
        public ModalData RevertCurSelModalData(ForceType type)
        {
            // Calls Load again on the same selected object in place, so callers already holding it
            // see the reloaded state.
            ModalData data = GetCurSelModalData(type);
            if (data != null)
            {
                data.Load();
            }
            return data;
        }

        public IProject GetProject()
        {
            return m_Project;
        }
        /// <summary>
        /// Joins the project folder and MODAL_DIR by plain string concatenation, so GetProjectDir
        /// must return a path ending in a separator. The result always ends in a backslash.
        /// </summary>
        protected string GetModalDataDir()
        {
            if (!m_Project.IsOpenProject())
            {
                return "";
            }
            string path = m_Project.GetProjectDir();
            path = path + ModelGlobalParam.MODAL_DIR + @"\";
            // A failure to create the folder is swallowed and the path is still returned.
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {

            }
            return path;
        }

        private string GetDefaultFileName(ForceType forceType)
        {
            List<String> names = GetAllModalData(forceType);
            string defaultName = ObdeVio.MultiLanguage.GetText(4810);
            return GetNewFileName(names, defaultName);
        }

        /// <summary>
        /// Only an exact name match triggers numbering. The "_" is added to the base name, so
        /// "Test" becomes "Test_1" or higher.
        /// </summary>
        private string GetOpenFileName(string name, string extension)
        {
            List<string> names = GetAllModalData(extension);

            string newName = name;

            if (names.Contains(name))
            {
                //添加编号
                newName = GetNewFileName(names, name + "_");
            }

            return newName;
        }

        /// <summary>
        /// For example, names {"Data1","Data3","Data_x"} with defaultName "Data": all three contain
        /// "Data", and stripping four characters gives "1", "3" and "_x". The highest parsed value
        /// is 3, so the result is "Data4". With no name containing defaultName, the result is
        /// defaultName + "1".
        /// </summary>
        private string GetNewFileName(List<string> filenames, string defaultName)
        {
            int index = 1;
            string name = defaultName + index;

            string[] names = filenames.Where(r => r.Contains(defaultName)).ToArray();

            if (names.Length > 0)
            {
                int nameIndex = 0;
                string defaultWithOutName = null;
                foreach (string nameWithPath in names)
                {
                    // The filter uses Contains, not StartsWith, so the first defaultName.Length
                    // characters are dropped regardless of what they are. A remainder that does
                    // not parse as an int, such as "ta5" from "MyData5", is ignored.
                    defaultWithOutName = Path.GetFileNameWithoutExtension(nameWithPath).Remove(0, defaultName.Length);
                    if (int.TryParse(defaultWithOutName, out nameIndex))
                    {
                        index = index > nameIndex ? index : nameIndex;
                    }
                }
                name = defaultName + (index + 1);
            }

            return name;
        }
        /// <summary>
        /// When source and target resolve to the same file, neither the delete nor the copy runs.
        /// If the source is missing, an existing target is still deleted and nothing is copied.
        /// </summary>
        private void CopyModalDataTo(string srcPath, string targetPath)
        {
            // The target is deleted first, unless source and target are the same file; Windows
            // paths ignore case.
            bool same = string.Equals(Path.GetFullPath(srcPath), Path.GetFullPath(targetPath), StringComparison.OrdinalIgnoreCase);
            if (File.Exists(targetPath) && !same)
            {
                File.Delete(targetPath);
            }
            
            if (File.Exists(srcPath) && !same)
            {
                File.Copy(srcPath, targetPath);
            }
        }
    }
}
