/*
 * Provides process-wide static helpers that all depend on one root directory. The static
 * constructor picks that root: the folder named by a user environment variable if it exists,
 * otherwise the application base directory. Init then derives the config, plugin, image, menu,
 * parameter, media and log paths from it. The XML loading helpers feed the plugin list builder,
 * which turns nodes of plugin.xml into AddinStruct records. Logging appends to a size-capped file
 * under the root, and a shared lock serializes it; many helpers catch exceptions and log them
 * instead of throwing. The other helpers launch processes, register assemblies through RegAsm,
 * serialize objects, evaluate arithmetic expressions and convert real/imaginary pairs to amplitude
 * and phase.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using System.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace ObdeVio
{
    /// <summary>
    /// 应用程序全局化函数库
    /// </summary>
    public class Utility
    {
        #region Field

        /// <summary>
        /// 文件个数
        /// </summary>
        public const int FileCount = 5;

        /// <summary>
        /// 应用程序基础目录
        /// </summary>
        public static string BaseDir;
        /// <summary>
        /// 配置文件目录
        /// </summary>
        public static string CfgDir;
        /// <summary>
        /// 组件目录
        /// </summary>
        public static string ImportsDir;
        /// <summary>
        /// 图片目录
        /// </summary>
        public static string ImagesDir;
        /// <summary>
        /// 菜单文件目录
        /// </summary>
        public static string MenuDir;
        /// <summary>
        /// 系统资源目录
        /// </summary>
        public static string ParamDir;
        /// <summary>
        /// 媒体资源目录
        /// </summary>
        public static string MediaDir;
        /// <summary>
        /// 记录文件目录
        /// </summary>
        public static string LogDir;
        /// <summary>
        /// 工具类锁
        /// </summary>
        protected static object m_lock = new object();
        //用于计算表达式
        private static DataTable dataTable = new DataTable();
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        static Utility()
        {
            // Runs before the first access to any Utility member, so the directory fields are
            // already set when other code reads them; a later Init call can re-root them all.
            Init(GetBaseDir());
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="baseDir">程序执行目录</param>
        public static void Init(string baseDir)
        {
            // Every path is combined from BaseDir at call time, so calling Init again overwrites
            // all of them; no directory is created here. Most folders end with a backslash so file
            // names can be concatenated directly, as RegActiveX does with ImportsDir; CfgDir has
            // none and is only used through Path.Combine in this class.
            BaseDir = baseDir;
            CfgDir = Path.Combine(BaseDir, "config");
            ImportsDir = Path.Combine(BaseDir, @"Imports\");
            ImagesDir = Path.Combine(BaseDir, @"config\Images\");
            MenuDir = Path.Combine(BaseDir, @"config\Menu\");
            ParamDir = Path.Combine(BaseDir, @"Params\");
            MediaDir = Path.Combine(BaseDir, @"config\Media\");
            LogDir = Path.Combine(BaseDir, @"Logs\");
        }

        /// <summary>
        /// 重启应用程序
        /// </summary>
        public static void Restart()
        {
            // Takes the running executable's path and turns a ".vshost.exe" suffix into ".exe", so
            // the relaunched file is the plain program name.
            string filePath = Process.GetCurrentProcess().MainModule.FileName.Replace(".vshost.exe", ".exe");
            Thread th = new Thread(new ParameterizedThreadStart(RestartTime));
            // The calling thread blocks for two seconds before the launcher thread starts; nothing
            // here ends the current process.
            Thread.Sleep(2000);
            th.Start(filePath);
        }

        /// <summary>
        /// 获取Xml文件结点
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="xpath">xpath路径</param>
        public static XmlNode GetXmlNode(string fileName, string xpath)
        {
            // NewXmlDoc returns an empty document when the file is missing or unreadable, so
            // SelectSingleNode then gives null and the caller receives null rather than an
            // exception.
            XmlDocument doc = Utility.NewXmlDoc(fileName);
            XmlNode xn = doc.SelectSingleNode(xpath);
            doc = null;
            return xn;
        }

        /// <summary>
        /// 获取Xml文件结点
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="xpath">xpath路径</param>
        /// <param name="doc">XmlDocument</param>
        public static XmlNode GetXmlNode(string fileName, string xpath, out XmlDocument doc)
        {
            // Same lookup, but the loaded document is handed back through doc, so changes made to
            // the returned node can be saved through it.
            doc = Utility.NewXmlDoc(fileName);
            XmlNode root = doc.SelectSingleNode(xpath);
            return root;
        }

        /// <summary>
        /// 获取Xml文本的结点
        /// </summary>
        /// <param name="xml">Xml文本</param>
        /// <param name="xpath">xpath路径</param>
        /// <param name="text">结点的文本</param>
        public static XmlNode GetXmlNode(string xml, string xpath, out string text)
        {
            // FirstChild is the first top-level node, which is the XML declaration when the text
            // starts with one, and xpath is evaluated relative to that node. If xpath matches
            // nothing, reading InnerText throws NullReferenceException.
            XmlDocument doc = xml.ToXmlDoc();
            XmlNode root = doc.FirstChild;
            text = root.SelectSingleNode(xpath).InnerText;
            doc = null;
            return root;
        }

        /// <summary>
        /// 创建Xml文档
        /// </summary>
        /// <param name="fileName">文件名</param>
        public static XmlDocument NewXmlDoc(string fileName)
        {
            XmlDocument doc = new XmlDocument();

            // Declared outside the try so the finally block can close the reader even when Load
            // throws partway through.
            XmlReader reader = null;
            try
            {
                // A missing file is not treated as an error: the empty XmlDocument is returned and
                // nothing is logged.
                if (File.Exists(fileName))
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // Comments are skipped while loading, so node lists and FirstChild never see
                    // comment nodes from the file.
                    readerSettings.IgnoreComments = true;
                    reader = XmlReader.Create(fileName, readerSettings);
                    readerSettings = null;
                    doc.Load(reader);
                }
            }
            catch (Exception ex)
            {
                // Parse and IO failures are logged, not thrown, and the caller still receives a
                // document instead of an exception.
                Utility.WriteLog("NewXmlDoc " + fileName + " " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            return doc;
        }

        /// <summary>
        /// 创建Xml文档
        /// </summary>
        /// <param name="rootName">根节点名</param>
        /// <param name="root">根节点</param>
        public static XmlDocument NewXmlDoc(string rootName, out XmlElement root)
        {
            XmlDocument doc = new XmlDocument();
            // Adds an XML declaration before the root element, so a saved document starts with it.
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));

            // The root goes back through the out parameter, so the caller can append children
            // without searching the new document.
            root = doc.CreateElement(rootName);
            doc.AppendChild(root);
            return doc;
        }

        /// <summary>
        /// 利用反射机制生成指定类实例
        /// </summary>
        /// <param name="fileName">程序集文件名</param>
        public static object CreateInstance(string fileName, string instName)
        {
            // A missing assembly file yields null without logging. Assembly.CreateInstance with
            // ignoreCase true matches the type name case-insensitively and returns null when no
            // such type exists. Load or constructor failures are logged and also yield null.
            if (File.Exists(fileName))
            {
                try
                {
                    // LoadFile needs an absolute path, and the assembly stays loaded in the
                    // process after the local reference is dropped.
                    Assembly assembly = Assembly.LoadFile(fileName);
                    object obj = assembly.CreateInstance(instName, true);
                    assembly = null;
                    return obj;
                }
                catch (Exception ex)
                {
                    Utility.WriteLog("CreateInstance " + fileName + " " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                }
            }
            return null;
        }

        /// <summary>
        /// 按配置生成资源文件
        /// </summary>
        /// <param name="type">类的类型</param>
        /// <param name="resourceName">类的名称</param>
        /// <param name="fileName">文件的全路径名</param>
        public static void CreateFileFromResource(Type type, string resourceName, string fileName)
        {
            // GetManifestResourceStream returns null when resourceName does not exactly match an
            // embedded resource; the BinaryReader constructor then throws ArgumentNullException,
            // which reaches the caller.
            Stream stream = type.Assembly.GetManifestResourceStream(resourceName);
            try
            {
                using (BinaryReader br = new BinaryReader(stream))
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        // The whole resource is read into memory in one call, and the int cast
                        // limits it to under 2 GB; FileMode.Create has already truncated any
                        // existing target.
                        int fileLen = (int)stream.Length;
                        fileStream.Write(br.ReadBytes(fileLen), 0, fileLen);
                    }
                }
            }
            finally
            {
                // Leaving the BinaryReader's using block already disposes the stream; this finally
                // also covers the case where the reader was never constructed.
                if (stream != null)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// 按配置生成资源文件
        /// </summary>
        /// <param name="templateFileName">模版文件名</param>
        /// <param name="resFilePath">文件的全路径名</param>
        public static void CreateFileFromConfig(string templateFileName, string resFilePath)
        {
            string filePath;
            Stream stream = null;
            // The template is looked up in a per-language subfolder,
            // CfgDir\<LanguageType>\templateFileName. It is opened before the try, so a missing
            // template throws FileNotFoundException before the target file is created or
            // truncated.
            filePath = Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, templateFileName);
            stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                using (BinaryReader br = new BinaryReader(stream))
                {
                    // 创建文件，把二进制的文件写入到模版文件中
                    using (FileStream fileStream = new FileStream(resFilePath, FileMode.Create, FileAccess.Write))
                    {
                        int fileLen = (int)stream.Length;
                        fileStream.Write(br.ReadBytes(fileLen), 0, fileLen);
                    }
                }
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// 根据不同的系统菜单类型，获取不同的Addin列表信息
        /// </summary>
        public static List<AddinStruct> InitAddinStructs(AuthQuery.CfgOption cfg)
        {
            // The enum member's name drives both lookups. For ChatManage, the first ChatManage
            // element anywhere in plugin.xml is selected, and its Chat descendants (the name with
            // "Manage" removed) become the plugins.
            string name = cfg.ToString();
            List<AddinStruct> list = new List<AddinStruct>();
            // If plugin.xml is missing or lacks that element, GetXmlNode returns null and the
            // SelectNodes call below throws NullReferenceException.
            XmlNode xmlNode = GetXmlNode(Path.Combine(ImportsDir, "plugin.xml"), "//" + name);
            XmlNodeList xnl = xmlNode.SelectNodes("descendant::" + name.Replace("Manage", ""));
            xmlNode = null;
            foreach (XmlNode xn in xnl)
            {
                AddinStruct addin = new AddinStruct();
                addin.Key = xn.GetValue("key");
                addin.Path = xn.GetValue("path");
                addin.Name = xn.GetValue("name");
                addin.Version = xn.GetValue("version");
                addin.TipType = xn.GetValue("tipType");
                // tipTitle and tipContent hold numeric text IDs, converted with ToInt and resolved
                // through MultiLanguage.GetText, so the stored values are looked-up texts rather
                // than the raw attributes.
                addin.TipTitle = MultiLanguage.GetText(xn.GetValue("tipTitle").ToInt());
                addin.TipContent = MultiLanguage.GetText(xn.GetValue("tipContent").ToInt());
                // Count is optional; when it is absent, CreateCount keeps the value the new
                // AddinStruct starts with.
                XmlNode nameNode = xn.Attributes.GetNamedItem("Count");
                if (nameNode != null)
                {
                    addin.CreateCount = nameNode.InnerText.ToInt();
                }
                // ShowType is required: a node without it throws NullReferenceException, and any
                // value other than "0" to "3" leaves ShowType at its initial value.
                switch (xn.Attributes["ShowType"].Value)
                {
                    case "0":
                        addin.ShowType = MenuShowType.None;
                        break;
                    case "1":
                        addin.ShowType = MenuShowType.Both;
                        break;
                    case "2":
                        addin.ShowType = MenuShowType.Measure;
                        break;
                    case "3":
                        addin.ShowType = MenuShowType.Analysis;
                        break;
                }
                // Group, project flag, project key and project paths are read only for the chat
                // configuration; entries of other lists leave them unset.
                if (cfg == AuthQuery.CfgOption.ChatManage)
                {
                    if (xn.Attributes["GroupId"] != null)
                    {
                        addin.GroupId = xn.Attributes["GroupId"].Value.ToInt();
                    }
                    // True only when the attribute exists and its value converts to true; a
                    // missing attribute or any other value gives false.
                    if (xn.Attributes["IsProjectChat"] != null && xn.Attributes["IsProjectChat"].Value.ToBool())
                    {
                        addin.IsProjectChat = true;
                    }
                    else
                    {
                        addin.IsProjectChat = false;
                    }
                    addin.ProjectKey = xn.GetValue("projectKey");
                    addin.ListProjectpath = new StrList();
                    // Every projectPath element below this plugin node, at any depth, adds its
                    // text in document order.
                    foreach (XmlNode node in xn.SelectNodes("descendant::projectPath"))
                    {
                        addin.ListProjectpath.Add(node.InnerText);
                    }
                }
                list.Add(addin);
            }
            xnl = null;
            return list;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="msg">信息</param>
        /// <param name="level">级别</param>
        public static void WriteLog(string msg, Utility.LogLevel level = Utility.LogLevel.Error)
        {
            // The lock serializes writers within this process, so rotation and appends from
            // different threads cannot interleave; it does not coordinate with other processes.
            lock (m_lock)
            {
                // There is no configured threshold: only Off passed as the message level
                // suppresses an entry, and every other level is written.
                if (LogLevel.Off == level)
                {
                    return;
                }
                // The folder is built from BaseDir directly rather than from the LogDir field, and
                // it is created on first use.
                string dir = Path.Combine(BaseDir, "Logs");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                FileInfo info = new FileInfo(Path.Combine(dir, "DORVAREN.log"));
                TextWriter writer;
                // Rotation: once the file is over 256 KB (262144 bytes), it is copied to a name
                // carrying the current time down to hundredths of a second, and CreateText then
                // truncates the original so it restarts empty. The size is checked before writing,
                // so the file can grow past the limit by the entry being written.
                if (!info.Exists)
                    writer = info.CreateText();
                else if (info.Length > 256 * 1024)
                {
                    info.CopyTo(Path.Combine(dir, string.Format("DORVAREN_{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff"))), true);
                    writer = info.CreateText();
                }
                else
                    writer = info.AppendText();
                using (writer)
                {
                    // Each entry is level name, local time to the second, a tab, then the message;
                    // a message containing newlines spans several lines.
                    writer.WriteLine("[ Log Level: {0} at {1} ]\t{2}", level.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg);
                }
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="msgID">主消息ID</param>
        /// <param name="level">级别</param>
        public static void WriteLog(int msgID, Utility.LogLevel level)
        {
            // Looks up msgID through MultiLanguage.GetText and logs the returned text; unlike the
            // string overload, level has no default here.
            WriteLog(MultiLanguage.GetText(msgID), level);
        }

        /// <summary>
        /// 返回环境目录变量DHTEST
        /// </summary>
        public static string GetEnvironmentPath()
        {
            // Reads the variable only from the current user's environment, not from the machine or
            // process scope. A set value is normalized to an absolute path ending in a backslash,
            // e.g. "D:\App" becomes "D:\App\"; an unset variable returns null or empty.
            string s = System.Environment.GetEnvironmentVariable("JALNETEC", EnvironmentVariableTarget.User);
            if (!string.IsNullOrEmpty(s))
            {
                s += @"\";
                s = Path.GetFullPath(s);
            }
            return s;
        }

        
        #endregion

        #region Private Methods
        /// <summary>
        /// 应用程序根目录
        /// </summary>
        private static string GetBaseDir()
        {
            // The default root is the application base directory; the environment variable
            // overrides it only when it names an existing directory.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                // Any exception from reading or normalizing the variable, such as an invalid path,
                // is swallowed so that type initialization does not fail here.
                string s = GetEnvironmentPath();
                if (Directory.Exists(s))
                {
                    dir = s;
                }
            }
            catch
            { }
            return dir;
        }

        /// <summary>
        /// 以自动方式启动指定程序
        /// </summary>
        /// <param name="filePath">程序路径</param>
        private static void RestartTime(object filePath)
        {
            // The program is started with the "-Auto" argument and is not waited on, so the
            // launcher thread ends right after the launch.
            Process p = new Process();
            p.StartInfo.FileName = filePath.ToString();
            p.StartInfo.Arguments = "-Auto";
            p.Start();
        }

        /// <summary>
        /// 调用cmd执行命令
        /// </summary>
        /// <param name="cmd">命令</param>
        public static string RunDosCmd(string cmd)
        {
            // The command is fed to cmd.exe through standard input, followed by "exit" so the
            // shell terminates and ReadToEnd can return.
            string output = null;
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.Start();
                p.StandardInput.AutoFlush = true;
                // The path change is written before the command so that it applies to that command
                // in the same shell session.
                if (MachineInfo.Is64BitOS)
                {
                    p.StandardInput.WriteLine("path=%path%;%WinDir%\\Sysnative");//解决32bit指向32bitWindow问题
                }
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.WriteLine("exit");
                // Asynchronous error reading starts with no ErrorDataReceived handler, so stderr
                // is drained and discarded and the child cannot block on a full error pipe. The
                // returned text holds only stdout, which may also carry the shell's own echoed
                // lines.
                p.BeginErrorReadLine();
                // Reading to the end before WaitForExit avoids a deadlock when the output fills
                // the pipe buffer.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            return output;
        }

        /// <summary>
        /// 调用程序
        /// </summary>
        /// <param name="cmd">调用程序的路径加文件名</param>
        public static string RunProgramme(string cmd)
        {
            string output = null;
            using (Process p = new Process())
            {
                // The whole string is used as the file name without a shell, so it cannot carry
                // command-line arguments.
                p.StartInfo.FileName = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                if (MachineInfo.Is64BitOS)
                {
                    // StartInfo holds a copy of the environment, so only the child's PATH is
                    // extended and the parent's stays unchanged.
                    p.StartInfo.EnvironmentVariables["PATH"] += ";" + Environment.ExpandEnvironmentVariables(@"%WinDir%\Sysnative");//解决32bit指向32bitWindow问题
                }
                p.Start();
                // Closing stdin right after start gives the child an immediate end of input, so a
                // program waiting for keyboard input does not hang.
                p.StandardInput.Close();
                p.BeginErrorReadLine();
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            return output;
        }
        /// <summary>
        /// 在注册表中增加ActiveX配置内容
        /// </summary>
        public static void RegActiveX()
        {
            // Registration is opt-in: SystemParameter IsRegAX in the hardware INI must be exactly
            // 1, and any other or non-numeric value skips it. AXes is a comma-separated list of
            // assembly names without ".dll", each expected in ImportsDir; empty entries, as in
            // "a,,b", are skipped.
            CommonIniFile ioInfor = new CommonIniFile(ValteRio.HardWareCfgPath);
            string s = ioInfor.ReadString("SystemParameter", "IsRegAX", "0");
            int status;
            if (!int.TryParse(s, out status) ||
                string.IsNullOrEmpty(s) ||
                status != 1)
            {
                return;
            }
            string axes = ioInfor.ReadString("SystemParameter", "AXes", "");
            if (string.IsNullOrEmpty(axes))
            {
                return;
            }
            string[] axe = null;
            try
            {
                axe = axes.Split(',');
            }
            catch
            {
                return;
            }
            if (axe == null)
            {
                return;
            }
            if (axe.Length == 0)
            {
                return;
            }
            string[] arsaccess = axe;
            foreach (string ar in arsaccess)
            {
                if (string.IsNullOrEmpty(ar))
                {
                    continue;
                }
                RegActiveX(ar);
            }
        }

        /// <summary>
        /// 在注册表中增加ActiveX配置内容
        /// </summary>
        private static void RegActiveX(string name)
        {
            // Names with characters that are invalid in file names, or with the cmd metacharacters
            // &, ^ or %, are skipped silently, because the name is inserted into a cmd command
            // line.
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.IndexOfAny(new char[] { '&', '^', '%' }) >= 0)
            {
                return;
            }
            // RegAsm comes from the running runtime's directory. On a 64-bit OS the "Framework"
            // folder in the path becomes "Framework64", so the 64-bit RegAsm does the
            // registration.
            string regAsmPath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe");

            if (MachineInfo.Is64BitOS)
            {
                regAsmPath = regAsmPath.Replace("Framework", "Framework64");
            }
            // Produces "<RegAsm path> /s /t /c "<ImportsDir>Name.dll"", with the DLL path quoted.
            // RunDosCmd's output is discarded, so registration failures are not reported.
            string cmd = string.Format("{0} /s /t /c \"{1}{2}.dll\"", regAsmPath, ImportsDir, name);
            RunDosCmd(cmd);
        }
        #endregion

        #region static methods

        /// <summary>
        /// 从二进制文件反序列化回对象
        /// </summary>
        /// <param name="fileName">文件名</param>
        public static object BinaryDeserialize(string fileName)
        {
            // FileMode.Open throws if the file is missing; the returned object graph must be cast
            // by the caller to the type BinarySerialize wrote.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                return serializer.Deserialize(fileStream);
            }
        }

        /// <summary>
        /// 序列化对象到二进制文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="data">对像实例</param>
        public static void BinarySerialize(string fileName, object data)
        {
            // FileMode.Create truncates an existing file before serializing, so a failure during
            // Serialize leaves a partial file behind.
            FileStream fileStream = new FileStream(fileName, FileMode.Create);
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                serializer.Serialize(fileStream, data);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }

        /// <summary>
        /// 注册表中是否注册了CLSID
        /// </summary>
        public static bool IsCOMRegistered(string clsid)
        {
            Guid g;
            // Any Guid form the parser accepts is normalized to the braced "B" format used by
            // CLSID key names. The key is opened read-only under HKEY_CLASSES_ROOT, and only its
            // existence is checked, not its contents.
            if (!Guid.TryParse(clsid, out g))
            {
                return false;
            }
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + g.ToString("B"), false))
            {
                return k != null;
            }
        }

        /// <summary>
        /// 移动文件前先移除指定文件的只读属性
        /// </summary>
        /// <param name="fileName">文件名</param>
        public static void RemoveFileReadOnlyProp(string fileName)
        {
            // A missing file is ignored; the mask clears only the ReadOnly bit and keeps every
            // other attribute.
            if (!File.Exists(fileName))
            {
                return;
            }
            FileAttributes attr = File.GetAttributes(fileName);
            if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                File.SetAttributes(fileName, attr & ~FileAttributes.ReadOnly);
            }
        }

        #endregion

        #region 数据解析计算公共方法

        /// <summary>
        /// 计算常规表达式
        /// </summary>
        public static double CalExpression(string exp)
        {
            try
            {
                // DataTable.Compute evaluates the text in DataColumn expression syntax with an
                // empty filter, e.g. "2*(3+4)" gives 14. The result is formatted as text and
                // parsed back as a double. Syntax errors, non-numeric results and null all return
                // double.MinValue as a failure marker.
                double r = double.Parse(dataTable.Compute(exp, "").ToString());
                return r;
            }
            catch
            {
                return double.MinValue;
            }
        }
        /// <summary>
        /// 计算用户编辑表达式的值
        /// </summary>
        public static double GetExpressionData(char xyz, string expression, List<Tuple<int, double, double, double>> testData)
        {
            double ret = 0;
            // The axis character picks the tuple component: X or R uses Item2, Y or T Item3, Z or
            // P Item4, and any other character leaves the expression unchanged. Each token C<id>D
            // becomes that channel's value; e.g. with (3, 1.5, 2.0, 0.7) and 'Y', "C3D*2" becomes
            // "2*2", which gives 4. The closing D keeps C1D from matching inside C11D.
            if (xyz == 'X' || xyz == 'R')
            {
                foreach (var item in testData)
                {
                    expression = expression.Replace(string.Format("C{0}D", item.Item1), item.Item2.ToString());
                }
            }
            else if (xyz == 'Y' || xyz == 'T')
            {
                foreach (var item in testData)
                {
                    expression = expression.Replace(string.Format("C{0}D", item.Item1), item.Item3.ToString());
                }
            }
            else if (xyz == 'Z' || xyz == 'P')
            {
                foreach (var item in testData)
                {
                    expression = expression.Replace(string.Format("C{0}D", item.Item1), item.Item4.ToString());
                }
            }
            ret = CalExpression(expression);
            // The failure marker is mapped to 0, so a caller cannot tell an invalid expression
            // from a real zero result.
            ret = ret == double.MinValue ? 0 : ret;

            return ret;
        }
        /// <summary>
        /// 计算相位[0-360]
        /// </summary>
        public static float CalPhaseToAngle(float real, float vir)
        {
            // The imaginary part is negated, so angles run clockwise, and negative results are
            // shifted into [0, 360). Example: real 0, vir 1 gives atan2(-1, 0) = -90, which
            // becomes 270. The loop runs at most once because atan2 is never below -180 degrees.
            float angle = (float)(Math.Atan2(-vir, real) * 180 / Math.PI);
            while (angle < 0)
            {
                angle += 360;
            }
            return angle;
        }

        /// <summary>
        /// 计算相位[-180-180]
        /// </summary>
        public static double CalPhaseToAngle(double real, double vir)
        {
            // Unlike the float overload, vir is not negated and no shift is applied, so the result
            // stays in (-180, 180]; real 0, vir 1 gives 90.
            return Math.Atan2(vir, real) * 180 / Math.PI;
        }

        /// <summary>
        /// 计算相位[0-2π]
        /// </summary>
        public static float CalPhaseToRadian(float real, float vir)
        {
            // Uses the same clockwise convention as the float degree overload: real 0, vir 1 gives
            // -π/2, which is shifted to 3π/2.
            double radian = Math.Atan2(-vir, real);
            return (float)(radian < 0 ? radian + 2 * Math.PI : radian);
        }

        /// <summary>
        /// 计算相位[0-2π]
        /// </summary>
        public static double CalPahseToRadian(double real, double vir)
        {
            // π is added to every result, not only to negative ones, so the range is [0, 2π]; real
            // 1, vir 0 gives π here, where the float overload gives 0.
            return Math.Atan2(-vir, real) + Math.PI;
        }

        /// <summary>
        /// 计算幅值
        /// </summary>
        public static float CalAmp(float real, float vir)
        {
            // The squares are computed in float and widened for Sqrt; e.g. 3 and 4 give 5.
            return (float)(Math.Sqrt(real * real + vir * vir));
        }

        /// <summary>
        /// 计算幅值
        /// </summary>
        public static double CalAmp(double real, double vir)
        {
            return (Math.Sqrt(real * real + vir * vir));
        }

        /// <summary>
        /// byte数组转换乘float数组
        /// </summary>
        public static float[] ByteToFloat(byte[] bytes)
        {
            // Null and empty input both give an empty array. Every 4 bytes become one float in the
            // machine's byte order, and bytes beyond a multiple of 4 are ignored, e.g. 10 bytes
            // yield 2 floats.
            if (bytes == null)
            {
                return new float[] { };
            }
            int len = 4;
            if (bytes.Length == 0)
            {
                return new float[] { };
            }
            int items = bytes.Length / len;
            float[] ret = new float[items];
            Buffer.BlockCopy(bytes, 0, ret, 0, items * len);
            bytes = null;
            return ret;
        }
        #endregion

        #region 文件处理

        /// <summary>
        /// 获取临时文件路径
        /// </summary>
        /// <param name="sourceFilePath">原文件名</param>
        /// <returns>临时文件名</returns>
        public static string GetTempFilePath(string sourceFilePath)
        {
            // Probes temp1.ext, temp2.ext and so on in the source file's folder and returns the
            // first name not present; for D:\data\a.csv with temp1.csv present, the result is
            // D:\data\temp2.csv. The file itself is not created here.
            const string TempFileName = "temp";
            string tmpFilePath;
            string tmpDirPath;
            string extpath;
            string tmpFileName;
            int count = 1;
            tmpDirPath = Path.GetDirectoryName(sourceFilePath);
            extpath = Path.GetExtension(sourceFilePath);
            tmpFileName = TempFileName + count + extpath;
            tmpFilePath = Path.Combine(tmpDirPath, tmpFileName);
            while (File.Exists(tmpFilePath))
            {
                count++;
                tmpFileName = TempFileName + count + extpath;
                tmpFilePath = Path.Combine(tmpDirPath, tmpFileName);
            }
            return tmpFilePath;
        }
        #endregion

        #region Action
        /// <summary>
        /// 动画开始/结束事件，UI动画播放时会使用到
        /// </summary>
        public static event Action<bool> AnimationEvent;
        /// <summary>
        /// 触发动画开始/结束事件
        /// </summary>
        /// <param name="isStart"></param>
        public static void FireAnimationEvent(bool isStart)
        {
            // Handlers run synchronously on the calling thread in subscription order; with no
            // subscribers nothing happens.
            if (AnimationEvent != null)
            {
                AnimationEvent(isStart);
            }
        }
        #endregion

        #region 文件后缀名
        /// <summary>
        /// 检查文件后缀名
        /// </summary>
        public static string CheckFilePath(int filterIndex, string filter, string origionFilePath)
        {
            string tempStr = "";
            string[] strArr;
            string retName;

            try
            {
                // filterIndex is 1-based, as in a file-dialog filter. With "Text|*.txt|All|*.*"
                // and index 1, element 1 "*.txt" is chosen and Substring(1) drops the '*', leaving
                // ".txt". Index 0 or an empty filter gives no extension, and any exception here is
                // swallowed.
                if (filterIndex != 0 && !string.IsNullOrEmpty(filter))
                {
                    strArr = filter.Split('|');
                    if (strArr.Length >= 2 * filterIndex)
                    {
                        tempStr = strArr[(2 * filterIndex) - 1];
                        tempStr = tempStr.Substring(1);
                    }
                }
            }
            catch (Exception)
            {
            }

            // The extension is appended only when the path does not already end with it: "report"
            // becomes "report.txt", while "report.txt" is returned unchanged. The comparison is
            // case-sensitive, so "REPORT.TXT" still gets ".txt" appended.
            if (string.IsNullOrEmpty(tempStr))
            {
                retName = origionFilePath;
            }
            else if (!origionFilePath.EndsWith(tempStr))
            {
                retName = origionFilePath + tempStr;
            }
            else
            {
                retName = origionFilePath;
            }

            return retName;
        }
        #endregion

        #region Enum
        /// <summary>
        /// 日志级别
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// WriteLog treats only Off specially and never compares the numeric values; the other
            /// levels appear in log lines by their names.
            /// </summary>
            Off = 0,
            All = 1,
            Debug = 2,
            Info = 3,
            Warn = 4,
            Error = 5,
            Fatal = 6,
            // 跟踪级（最详细）；值为选定，源码未记录
            Trace = 7,
        }
        #endregion
    }
}
