/*
 * Routes numbered client requests to the hardware controller, the project and the main controller,
 * so all three fields and the frame window must be set before DealClientRequest is called. Each
 * request carries a string payload. Some commands split it on '|' and others treat it as XML.
 * Depending on the command, the code starts or stops sampling, updates channels, reports drive
 * space or whether a run name exists, or streams stored run data back to the client. Command 116
 * runs its work on the frame window's dispatcher and, like command 100, reaches
 * AutoOpenOrCreatePrjSampleStore to open or create a project and pick a store path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Channel;
using Common;
using Project;
using WelviRex;
using ObdeVio;
using LorveRa;
using Algorithm;

namespace MainController
{
    public class CSCmdProcess
    {
        /// <summary>
        /// Command 116 uses only its Dispatcher, to run the auto-start work on the window's thread.
        /// </summary>
        public Control m_FrameWindow = null;
        public HardWareUser m_HardWareCtrl = null;
        public DHProject m_Project = null;
        public IMainController m_MainControl = null;
       

        /// <summary>
        /// Returns true for every command and payload, including unknown IDs and payloads with too
        /// few fields, so the result cannot signal failure.
        /// </summary>
        public bool DealClientRequest(int cmdID, string info)
        {
            Console.WriteLine("DealClientRequest " + cmdID);

            switch (cmdID)
            {
                //  客户端请求启动采集
                case 100:
                    {
                        // Only the third pipe field is read. For example, "x|y|Scope" gives the
                        // run name "scope".
                        string[] infos = info.Split('|');
                        if (infos.Length < 3)
                        {
                            return true;
                        }
                        string runName = infos[2].ToLower();

                        // The name was lowercased, so "SCOPE" also forces scope sampling. Any
                        // other name reaches the store routine in lowercase.
                        if (runName == "scope")
                        {
                            m_MainControl.ForceScopeSample();
                        }
                        else
                        {
                            AutoOpenOrCreatePrjSampleStore(runName);
                        }

                        break;
                    }
                case 101:
                    {
                        m_MainControl.StopSample(false);

                        break;
                    }
                //  通道使能及输出设置
                case 103:
                    {
                        string[] allStr = info.Split('|');
                        if (allStr.Length < 2)
                        {
                            return true;
                        }

                        // TryParse sets its out value to 0 when parsing fails, so a non-numeric
                        // field ends up as 0, not 1, and reads as disabled.
                        int isEnable = 1;
                        int.TryParse(allStr[0], out isEnable);

                        // Only exactly 1 counts as enabled. A value such as 2 is treated as
                        // disabled.
                        bool isAlllEnable = (isEnable == 1);

                        int isOut = 0;
                        int.TryParse(allStr[1], out isOut);

                        bool isAlllOut = (isOut == 1);
                        m_HardWareCtrl.UpdateAllGroupChannelFromClient(isAlllEnable, isAlllOut);
                        break;
                    }
                //  配置怎么应用到程序中
                case 104:
                    {
                        List<Channel_Key> allChnKey = null;
                        Channel_Key.ConvertXMLToC(info, out allChnKey);

                        m_HardWareCtrl.UpdateChnFromClient(allChnKey);
                        break;
                    }
                //  客户端检查数据回看存储空间是否标准要求
                case 105:
                    {
                        // The free space of the project drive is sent back so the client can check
                        // whether playback storage is sufficient.
                        long freeSpace = m_Project.GetPrjDriverFreeSpace();

                        m_HardWareCtrl.SendToCliengFreeSpace(freeSpace);
                        break;
                    }
                //  客户端检查是否存在标识
                case 106:
                    {
                        bool isExist = m_Project.IsExistRunName(info);

                        m_HardWareCtrl.SendToClientExistRunName(isExist);
                        break;
                    }
                // 开始数据回放 
                case 107:
                    {
                        // The payload is "runName|configXml". Text after a second '|' is dropped,
                        // because only the first two fields are used.
                        string[] allStr = info.Split('|');
                        if (allStr.Length < 2)
                        {
                            return true;
                        }
                        string runName = allStr[0];
                        string allCfg = allStr[1];
                        List<Channel_Key_Value> allKeyValue = null;
                        Channel_Key_Value.ConvertXMLToString(allCfg, out allKeyValue);
                        Run run = m_Project.GetRunFromName(runName);

                        // Sending 0 with the requested keys is the reply for an unknown run. The
                        // same reply is sent when either transfer path below fails.
                        if (null == run)
                        {
                            m_HardWareCtrl.SendDataToClient(0, allKeyValue);
                            return true;
                        }
                        else
                        {
                            // Runs whose channel groups need reback data go through RebackData by
                            // serial number instead of the direct send.
                            if (run.GetChannelGroupManage().IsExistNeedRebackData())
                            {
                                if (!m_Project.RebackData(run.m_RunSerialNumber))
                                {
                                    m_HardWareCtrl.SendDataToClient(0, allKeyValue);
                                }
                            }
                            else
                            {
                                if (!m_Project.SendDataToClient(run, allKeyValue))
                                {
                                    m_HardWareCtrl.SendDataToClient(0, allKeyValue);
                                }                              
                            }
                        }

                        break;
                    }
                case 108:
                    {
                        // Closes the transfer that command 107 started.
                        m_Project.SendDataToClientEnd();

                        break;
                    }
                // 自动启动采集
                case 116:
                    {
                        // All three guards must pass: control mode 0, KeepSameAsClient on, and a
                        // measurement menu shown. If any guard fails, the request is ignored
                        // without a reply.
                        if (0 != m_MainControl.GetCSControlMode())
                        {
                            break;
                        }

                        if (!m_MainControl.GetSystemParam().KeepSameAsClient)
                        {
                            break;
                        }

                        if (!ModuleAnalysisDefine.IsInMeasureUI(m_MainControl.GetMenuName()))
                        {
                            break;
                        }

                        // Invoke is synchronous, so this request handler waits until the window's
                        // thread has run the action.
                        m_FrameWindow.Dispatcher.Invoke(new Action(() =>
                        {
                            Console.WriteLine("TEXT_TYPE_CLIENT_REQ_AUTOSTARTSAMPLE " + info);

                            // Lowercasing is used only for the comparison. Unlike command 100, the
                            // whole payload, unsplit and with its original case, goes to the store
                            // routine.
                            string infoString = info.ToLower();

                            try
                            {
                                if (infoString == "scope")
                                {                                
                                    m_MainControl.ForceScopeSample();
                                }
                                else
                                {                              
                                    AutoOpenOrCreatePrjSampleStore(info);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // The exception is logged at Debug level and not rethrown, so a
                                // failed auto-start leaves the handler returning true.
                                ObdeVio.Utility.WriteLog(ex.Message + ex.Source, ObdeVio.Utility.LogLevel.Debug);
                            }
                        }), new object[0]);

                        break;
                    }
                default: 
                    break;
            }

            return true;
        }

        /// <summary>
        /// 自动创建工程并创建一个采集文件
        /// </summary>
        /// <param name="runName"></param>
        void AutoOpenOrCreatePrjSampleStore(string runName)
        {
            // The project path is built from the run parameters, but it is used only if no project
            // is already open.
            ProjectRunParam param = m_MainControl.GetProjectRunParam();
            string prjPath = DHProject.CombineProjectPath(param.CreateProjectDir, param.ProjectName);
            string prjFilePath = "";

            if (!m_Project.IsOpenProject())
            {
                m_Project.NewProject(prjPath);
            }

            string projectDir = m_Project.GetProjectDir();

            // The run name becomes both a folder and a file name only when it is non-empty, a
            // plain file name, and a project directory exists. Otherwise an empty path is passed.
            if (!string.IsNullOrEmpty(runName) && IsPlainName(runName) && !string.IsNullOrEmpty(projectDir))
            {
                // The directory is joined with no separator added, so it must already end in one.
                // For example, "D:\P\" and "t1" give "D:\P\t1\t1.dhprj".
                prjFilePath = projectDir + runName + "\\" + runName + ".dhprj";
            }

            m_MainControl.SampleStore(prjFilePath, false, true);
        }

        private static bool IsPlainName(string name)
        {
            // Rejects names that contain any invalid file-name character, which on Windows
            // includes both slashes, and rejects "." and "..". This way the name cannot point to a
            // nested folder, the current folder or the parent folder.
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "."
                && name != "..";
        }
    }//end CSCmdProcess
}//end namespace MainController
