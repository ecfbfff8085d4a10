/*
 * Holds the settings of one shock experiment: its name, an input folder, a source file name and a
 * start/end time window. It also derives an output folder from these. The input folder must be set
 * before the file name, because the output folder is built by plain string concatenation onto it.
 * For that reason, changing the folder or loading a layout re-runs the file name setter. Only the
 * name, folder and file name are written to and read from XML; the time window is not.
 */
#region using...
using System;
using System.Linq;
using System.IO;
using ObdeVio;
using System.Xml;
#endregion

namespace MilaRix
{
    /// <summary>
    /// 冲击计算结果参数
    /// </summary>
    public class ShockParam
    {
        /// <summary>
        /// 输出文件夹名称
        /// </summary>
        private const string OUTPUTFOLDERNAME = "OutputData";

        /// <summary>
        /// 输入数据默认路径
        /// </summary>
        public const string INPUTDATADEFAULTFOLDERPATH = "C:\\chongjipu\\";
        public const string XML_SHOCKPARAM = "ShockParam";               // 冲击
        private const string XML_EXPERIMENTNAME = "ExperimentName";        // 实验名称
        private const string XML_INPUTDATAFOLDER = "InputDataFolder";      // 输入数据文件夹
        private const string XML_SOURCEDATAFILENAME = "SourceDataFileName"; // 源数据文件名

        private string m_ExperimentName;        // 实验名称
        private string m_InputDataFolder;       // 输入数据文件夹
        private string m_OutDataFolder;         // 输出数据文件夹，和实验名称相关
        private string m_SourceDataFileName;    // 数据文件名

        // 小波分析算法相关参数
        private double m_StartTime;
        private double m_EndTime;

        /// <summary>
        /// 冲击计算结果参数
        /// </summary>
        public ShockParam()
        {
            // Construction already touches the disk: it creates the default input folder and the
            // output folder for the default file name if they are missing.
            m_ExperimentName = "test1";
            m_StartTime = 0.0;
            m_EndTime = 1.0;
            SetInputDataFolderInternal(INPUTDATADEFAULTFOLDERPATH);
            SetSourceDataFileName("test1.csv");
        }

        /// <summary>
        /// 设置数据输入文件夹。这个文件夹存放一切输入数据以及输出数据
        /// </summary>
        /// <param name="inputFolder"></param>
        private void SetInputDataFolderInternal(string inputFolder)
        {
            // A null or empty folder is ignored, and the previous folder is kept.
            if (string.IsNullOrEmpty(inputFolder))
            {
                return;
            }

            bool success = false;
            // If the folder cannot be created, the exception is swallowed, success stays false,
            // and the previous folder remains in use.
            if (!Directory.Exists(inputFolder))
            {
                try
                {
                    Directory.CreateDirectory(inputFolder);
                    success = true;
                }
                catch
                {
                }
            }
            else
            {
                success = true;
            }

            if (!success)
            {
                return;
            }

            try
            {
                // The trailing backslash matters because SetSourceDataFileName appends the file
                // stem directly to this string.
                if (!inputFolder.EndsWith("\\"))
                {
                    inputFolder += "\\";
                }
                m_InputDataFolder = inputFolder;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获得输入数据目录
        /// </summary>
        public string GetInputDataFolder()
        {
            return m_InputDataFolder;
        }

        /// <summary>
        /// 设置输入数据目录
        /// </summary>
        public void SetInputDataFolder(string inputDataFolder)
        {
            // The output folder is rebuilt under the new input folder from the current file name.
            SetInputDataFolderInternal(inputDataFolder);
            SetSourceDataFileName(m_SourceDataFileName);
        }

        /// <summary>
        /// 获得输出数据目录
        /// </summary>
        public string GetOutDataFolder()
        {
            return m_OutDataFolder;
        }

        /// <summary>
        /// 设置数据文件名
        /// </summary>
        public void SetSourceDataFileName(string sourceDataFileName)
        {
            // Names without a dot are rejected, since the stem is cut at the first dot.
            // "run.1.csv" gives the stem "run".
            if (string.IsNullOrEmpty(sourceDataFileName) || !sourceDataFileName.Contains("."))
            {
                return;
            }

            // The name is stored before the output folder is made, so it is already changed if
            // CreateDirectory below throws.
            m_SourceDataFileName = sourceDataFileName;

            // 解析出输入文件夹或文件名
            string tmpStr = sourceDataFileName.Substring(0, sourceDataFileName.IndexOf("."));

            // 设置输出数据目录
            string tmpOutFolder = m_InputDataFolder + tmpStr;      // 2016-9-13整理.xlsx -- > 2016-9-13整理
            // There is no separator between the stem and the folder name: input "C:\data\" with
            // "run.csv" gives "C:\data\runOutputData\".
            tmpOutFolder += OUTPUTFOLDERNAME + "\\";

            // Unlike the input folder, a failure here is not caught and propagates to the caller.
            if (!Directory.Exists(tmpOutFolder))
            {
                Directory.CreateDirectory(tmpOutFolder);
            }

            m_OutDataFolder = tmpOutFolder;
        }

        /// <summary>
        /// 获得源数据文件路径
        /// </summary>
        public string GetSourceDataFilePath()
        {
            // Path.Combine joins the stored folder and file name; the file itself is not checked
            // for existence.
            return Path.Combine(GetInputDataFolder(), m_SourceDataFileName);
        }

        /// <summary>
        /// 获得实验名称
        /// </summary>
        public string GetExperimentName()
        {
            return m_ExperimentName;
        }

        /// <summary>
        /// 设置实验名称
        /// </summary>
        public void SetExperimentName(string experimentName)
        {
            if (string.IsNullOrEmpty(experimentName))
            {
                return;
            }

            m_ExperimentName = experimentName;
        }

        /// <summary>
        /// 获得开始时间
        /// </summary>
        public double GetStartTime()
        {
            return m_StartTime;
        }

        /// <summary>
        /// 设置开始时间
        /// </summary>
        public void SetStartTime(double startTime)
        {
            // Start must be non-negative and strictly below the current end; otherwise the call is
            // silently ignored. To move the window from 0-1 to 2-3, set the end to 3 first.
            // Setting the start to 2 first is rejected because 2 >= 1.
            if (startTime >= m_EndTime || startTime < 0)
            {
                return;
            }

            m_StartTime = startTime;
        }

        /// <summary>
        /// 获得截至时间
        /// </summary>
        public double GetEndTime()
        {
            return m_EndTime;
        }

        /// <summary>
        /// 设置截至时间
        /// </summary>
        public void SetEndTime(double endTime)
        {
            // The end must be strictly greater than the current start; a rejected value leaves the
            // old end unchanged.
            if (endTime <= m_StartTime || m_EndTime <= 0)
            {
                return;
            }

            m_EndTime = endTime;
        }

        #region 保存布局参数

        /// <summary>
        /// 保存布局参数
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            // 实验名称
            ExtFun.AddChild(element, XML_EXPERIMENTNAME, m_ExperimentName);
            // 输入文件夹
            ExtFun.AddChild(element, XML_INPUTDATAFOLDER, m_InputDataFolder);
            // 输入文件名
            ExtFun.AddChild(element, XML_SOURCEDATAFILENAME, m_SourceDataFileName);
        }

        /// <summary>
        /// 加载布局参数
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            // 实验名称
            ExtFun.GetValue(node, XML_EXPERIMENTNAME, ref m_ExperimentName);
            // 输入文件夹
            string inputFolder = "";
            // The folder goes through the internal setter so a loaded path is created on disk and
            // gains its trailing backslash. An empty value keeps the current folder.
            ExtFun.GetValue(node, XML_INPUTDATAFOLDER, ref inputFolder);
            SetInputDataFolderInternal(inputFolder);
            // 输入文件名
            string sourceDataFileName = "";
            ExtFun.GetValue(node, XML_SOURCEDATAFILENAME, ref sourceDataFileName);
            // Loading the file name last means the output folder is derived from the folder that
            // was just loaded.
            SetSourceDataFileName(sourceDataFileName);          // 这一句话也是写出输出文件夹目录
        }
        #endregion
    }
}
