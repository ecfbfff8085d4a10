/*
 * Exports the workflow list plus the automatic fault-stop settings to a comma-separated file and
 * rebuilds them from such a file. SetDataMange must supply the collections first. Export writes
 * the two header rows from GetHearInfo and then every row each parameter object saves; import
 * skips two lines and regroups the rows into workflows by their StartStep and EndStep markers.
 * SetParam stores the controller and analysis time in static fields read by all the static lookup
 * helpers, so it must run before any of them. Those helpers search the acquisition-card, CAN and
 * RS422 channels for signals or channels by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using Common;

namespace ViewControl
{
    /// <summary>
    /// 工作流参数的导入与导出
    /// </summary>
    public class ExportAndImportFile
    {
        /// <summary>
        /// 工作流参数集合
        /// </summary>
        private ObservableCollection<WPFWorkFlowParam> m_ObsWPFWorkFlowParam;
        /// <summary>
        /// 自检显示
        /// </summary>
        private WPFAutoFaultStopParam m_WPFAutoFaultStopParam;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExportAndImportFile()
        {

        }
        /// <summary>
        /// 因三个页面逻辑其实可以说是一样的 所以我把所有的业务逻辑都放在了子页面里面，这样父页面就不需知道做什么
        /// 但是导出导入数据涉及三个界面的数据交换，这个操作由父页面完成
        /// </summary>
        /// <param name="manageDatasParam"></param>
        public void SetDataMange(ManageDatasParam manageDatasParam)
        {
            // Import clears and refills the collection returned here and loads stop rows into the
            // object returned here, so these must be the instances the pages display.
            m_ObsWPFWorkFlowParam = manageDatasParam.GetObsWPFWorkFlowParam();
            m_WPFAutoFaultStopParam = manageDatasParam.GetStopByHandParam();
        }
        /// <summary>
        /// 当前设备信号关联体
        /// </summary>
        static IMainController m_MainController = null;
        /// <summary>
        /// 分析时间关联体
        /// </summary>
        static AnalysisTime m_AnalysisTime = null;
        /// <summary>
        /// 设置当前设备信号
        /// </summary>
        /// <param name="mainController"></param>
        public void SetParam(IMainController mainController)
        {
            // Static: one controller is shared by every instance and by the static helpers, and
            // the last SetParam call wins.
            m_MainController = mainController;
            // The as-cast leaves the analysis time null when the controller's object is not an
            // AnalysisTime, and the signal lookups dereference it.
            m_AnalysisTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
        }
        /// <summary>
        /// 返回所有数据
        /// </summary>
        /// <returns></returns>
        private List<List<string>> GetAllDatas()
        {
            // Rows come out in collection order: each workflow's rows, then the fault-stop rows
            // last; import later splits workflows again by rows whose first cell is StartStep or
            // EndStep.
            var resultList = new List<List<string>>();
            foreach (var item in m_ObsWPFWorkFlowParam)//工作流组
            {
                resultList.AddRange(item.SaveParam());
            }
            resultList.AddRange(m_WPFAutoFaultStopParam.SaveStopByHandParam());//自动故障急停 

            return resultList;
        }
        /// <summary>
        /// 将参数表过协议的方式导出成excel
        /// </summary>
        /// <param name="fileName"></param>
        public void ExportResult(string fileName)
        {
            var listALL = new List<List<string>>();

            // A fresh GetHearInfo called once yields exactly two header rows, which is why
            // GetAllLoads skips the first two lines.
            var getHeadInfo = new GetHearInfo();
            listALL.AddRange(getHeadInfo.GetHeadStrs());

            listALL.AddRange(GetAllDatas());

            SaveInOneFileCsv(fileName, listALL);
            // Only when the file exists after saving does it ask, with a localized message
            // containing the path, whether to open it; Process.Start opens it with the program
            // associated with its extension.
            if (File.Exists(fileName))
            {
                if (FenbeVel.DHMsgBox.ShowDialog(string.Format(ObdeVio.MultiLanguage.GetText(4064), fileName), FenbeVel.DHMsgBoxIcon.Question, true, null) == true)
                {
                    System.Diagnostics.Process.Start(fileName);
                }
            }
        }
        /// <summary>
        /// 保存csv文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="mlistStr"></param>
        /// <param name="m_Fmt"></param>
        private void SaveInOneFileCsv(string filename, List<List<string>> mlistStr, string m_Fmt = @"{0},")
        {
            // Every cell is written with the format "{0}," so each line ends with a comma: the row
            // [a, b] becomes "a,b,".
            StreamWriter file = null;

            try
            {
                // The old file is deleted first and the writer's append flag is false, so the
                // output replaces any earlier content.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                // Uses Encoding.Default, the same encoding GetAllLoads reads with, so both sides
                // must agree for the header text to read back.
                file = new StreamWriter(filename, false, System.Text.Encoding.Default);

                for (var i = 0; i < mlistStr.Count; i++)
                {
                    foreach (string item in mlistStr[i])
                    {
                        file.Write(m_Fmt, item);
                    }

                    // Ends the row, so one inner list becomes exactly one text line.
                    file.WriteLine();
                }

                if (file != null)
                {
                    file.Flush();
                    file.Close();
                    file = null;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A missing path makes GetAllLoads return null, and CreatParam then leaves the current
        /// parameters untouched.
        /// </summary>
        public void ImportInfoFromSCV(string filePath)
        {
            CreatParam(GetAllLoads(filePath));
        }
        /// <summary>
        /// 读取字段
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private List<List<string>> GetAllLoads(string filePath)
        {
            // Null for an empty or missing path, which CreatParam treats as do nothing; a read
            // failure instead yields the rows collected so far.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            var ResultListInfo = new List<List<string>>();
            try
            {
                var sr = new StreamReader(filePath, System.Text.Encoding.Default);
                // Skips the two header rows written by ExportResult.
                sr.ReadLine();
                sr.ReadLine();
                string EachLine = sr.ReadLine();
                // Reading stops at the first empty line or at end of file, so rows after a blank
                // line are never read.
                while (!string.IsNullOrEmpty(EachLine))
                {
                    // Split keeps the empty field after the trailing comma: "a,b," gives [a, b,
                    // ""].
                    var ListEachLine = EachLine.Split(',');
                    var resultLine = new List<string>();
                    for (var i = 0; i < ListEachLine.Length; i++)
                    {
                        resultLine.Add(ListEachLine[i]);
                    }
                    ResultListInfo.Add(resultLine);

                    EachLine = sr.ReadLine();
                }

                sr.Dispose();
                sr.Close();
            }
            catch
            {
                // Any failure while reading shows this same file-in-use message and falls through
                // to return what was collected.
                System.Windows.MessageBox.Show("当前文件被占用，请关闭后再操作！");
            }

            return ResultListInfo;
        }
        /// <summary>
        /// 从文件中创建参数
        /// </summary>
        /// <param name="listAllStr"></param>
        private void CreatParam(List<List<string>> listAllStr)
        {
            // Null means no file was read; an empty list still clears the workflows and loads an
            // empty stop list.
            if (listAllStr == null)
            {
                return;
            }
            // Existing workflows are removed before parsing, so the import replaces them rather
            // than merging.
            m_ObsWPFWorkFlowParam.Clear();
            int indexResult = 0;
            WPFWorkFlowParam wpfWorkFlowParam = null;
            List<List<string>> listOneWorkFlowStr = null;
            var listStrStop = new List<List<string>>();
            // Rows from a StartStep row through the next EndStep row form one workflow: rows
            // StartStep, x, EndStep, StartStep, y, EndStep give two workflows of three rows each.
            for (var i = indexResult; i < listAllStr.Count; i++)
            {
                if (listAllStr[i][0] == "StartStep")
                {
                    wpfWorkFlowParam = new WPFWorkFlowParam();
                    listOneWorkFlowStr = new List<List<string>>();
                }

                listOneWorkFlowStr.Add(listAllStr[i]);

                if (listAllStr[i][0] == "EndStep")
                {
                    indexResult = i;
                    wpfWorkFlowParam.LoadParam(listOneWorkFlowStr);
                    m_ObsWPFWorkFlowParam.Add(wpfWorkFlowParam);
                }

                // Apart from the grouping, any row whose second cell contains StopByHand is also
                // collected for the fault-stop object, so each row needs at least two cells; the
                // trailing comma on export ensures that for one-cell rows.
                if (listAllStr[i][1].Contains("StopByHand"))
                {
                    listStrStop.Add(listAllStr[i]);//导入急停参数
                }
            }

            // Called even when no stop rows were found, with an empty list.
            m_WPFAutoFaultStopParam.LoadStopByHandParam(listStrStop);

        }
        /// <summary>
        /// 根据文件中的参数寻找信号
        /// </summary>
        /// <param name="strSignalType"></param>
        private Signal GetSignalFromParam(string strSignalType, string singalname)
        {
            // Only the strings CAN and RS485 map to a signal-type code; anything else returns null
            // without querying. The loop does not break, so with several signals of the same name
            // the last one found is returned.
            Signal result = null;
            int nsignaltype = -1;

            if (strSignalType == "CAN")
            {
                nsignaltype = 32;
            }
            if (strSignalType == "RS485")
            {
                nsignaltype = 174;
            }

            if (nsignaltype < 0)
            {
                return null;
            }
            var listSignalType = new List<int>() { nsignaltype };
            var listSignal = new List<Signal>();
            m_MainController.GetOnlineQuery().FindSignal(listSignalType, ref listSignal, true, false);
            if (listSignal != null && listSignal.Count > 0)
            {
                foreach (Signal item in listSignal)
                {
                    if (singalname == item.GetName())
                    {
                        result = item;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 根据保存文件获取参数
        /// </summary>
        /// <param name="singalname"></param>
        /// <returns></returns>
        public static HardChannelAndSignal GetSelectSignalFromParam(string strChannelID, string singalname)
        {
            // RS422-type signals match by name alone; every other type also needs its channel ID
            // as text to equal strChannelID, so ID 3 matches "3". The first match wins, and a null
            // or empty name returns null before any search.
            HardChannelAndSignal result = null;
            if ((singalname == "") || (string.IsNullOrEmpty(singalname)))
            {
                return result;
            }
            var listSignalInfo = GetChannelAndSignal();
            foreach (var item in listSignalInfo)
            {
                if (item.m_Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_RS422)
                {
                    if (item.m_Signal.GetName() == singalname)
                    {
                        result = item;
                        break;
                    }
                }
                else if (item.m_Signal.GetName() == singalname)
                {
                    if (item.m_Signal.GetChannelID().ToString() == strChannelID)
                    {
                        result = item;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 根据保存文件获取参数
        /// </summary>
        /// <param name="singalname"></param>
        /// <returns></returns>
        public static HardChannelAndSignal GetIOSelectSignalFromParam(string singalname)
        {
            // Returns the first digital signal with this name across the searched channels, or
            // null if none; an empty name is not rejected here.
            HardChannelAndSignal result = null;

            var listSignalInfo = GetChannelAndSignal();
            foreach (var item in listSignalInfo)
            {
                if (item.m_Signal.GetName() == singalname && item.m_Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_DIGITAL)
                {
                    result = item;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 获取采集卡与所属信号
        /// </summary>
        /// <returns></returns>
        static private List<HardChannelAndSignal> GetChannelAndSignal()
        {
            // Builds one pair per signal on every acquisition-card channel, then on every CAN
            // channel, then on every RS422 channel, so first-match searches prefer the earlier
            // groups. Relies on the static controller and analysis time set by SetParam.
            var listResult = new List<HardChannelAndSignal>();

            //采集卡通道

            var listHardChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE);//采集卡


            foreach (HardChannel item in listHardChannel)
            {
                var listSignal = m_AnalysisTime.GetSignalsBaseHardChannel(item);
                foreach (var signalItem in listSignal)
                {
                    var hardChannelAndSignal = new HardChannelAndSignal()
                    {
                        m_HardChannel = item,
                        m_Signal = signalItem
                    };
                    listResult.Add(hardChannelAndSignal);
                }
            }

            var ListCanCard = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            foreach (var item in ListCanCard)
            {
                var ListSignal = m_AnalysisTime.GetSignalsBaseHardChannel(item);
                foreach (var signalItem in ListSignal)
                {
                    var hardChannelAndSignal = new HardChannelAndSignal()
                    {
                        m_HardChannel = item,
                        m_Signal = signalItem
                    };
                    listResult.Add(hardChannelAndSignal);
                }
            }

            var ListRS423Card = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);
            foreach (var item in ListRS423Card)
            {
                var ListSignal = m_AnalysisTime.GetSignalsBaseHardChannel(item);
                foreach (var signalItem in ListSignal)
                {
                    var hardChannelAndSignal = new HardChannelAndSignal()
                    {
                        m_HardChannel = item,
                        m_Signal = signalItem
                    };
                    listResult.Add(hardChannelAndSignal);
                }
            }

            return listResult;
        }
        /// <summary>
        /// 创建can
        /// </summary>
        /// <param name="canName"></param>
        /// <returns></returns>
        public static HardwareInfo CreateHardwareInfo(string canName)
        {
            var result = new HardwareInfo();

            var ListCanCard = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            foreach (var item in ListCanCard)
            {
                // Names are built as CAN plus one-based machine and channel numbers: machine 0,
                // channel 1 gives "CAN1-2".
                var CANName = @"CAN" + (item.m_nMachineID + 1) + "-" + (item.m_nChannelID + 1);
                if (CANName == canName)
                {
                    result.m_HardChannel = item;
                    break;
                }
            }

            // With no name match the first CAN channel is used and a fault is logged; with no CAN
            // channels at all m_HardChannel stays null.
            if (result.m_HardChannel == null)
            {
                if (ListCanCard.Count > 0)
                {
                    result.m_HardChannel = ListCanCard.First();
                    WriteLogOperate.WriteLog(@"未找到匹配的CAN通道", LogType.Fault);
                }
            }

            // The static controller and analysis time are attached to every result, matched or
            // not.
            result.m_MainController = m_MainController;
            result.m_AnalysisTime = m_AnalysisTime;

            return result;
        }
        /// <summary>
        /// 根据名字获取485通道
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static HardChannel GetRS485HardChannel(string name)
        {
            // Searches RS422-style channels by their detail text; the loop does not break, so with
            // duplicate details the last one is returned, and null if none match.
            HardChannel result = null;
            var ListRS423Card = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);
            if (ListRS423Card.Count > 0)
            {
                foreach (var item in ListRS423Card)
                {
                    if (item.GetDetail() == name)
                    {
                        result = item;
                    }
                }

            }

            return result;
        }

    }

    /// <summary>
    /// 硬件通道与信号关联
    /// </summary>
    public class HardChannelAndSignal
    {
        /// <summary>
        /// 两个对象公用属性
        /// </summary>
        public HardChannel m_HardChannel;
        /// <summary>
        /// 两个对象公用属性
        /// </summary>
        public Signal m_Signal;
    }





}
