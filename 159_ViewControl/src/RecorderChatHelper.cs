/*
 * Saves each channel's cursor readings and scale points to RecorderChatConfig.xml in a project
 * folder, and loads them back. SaveParam writes one SampleCursorName group per entry, then one
 * SamplePointXName group per entry, under a Config root. LoadParam pairs the two group lists by
 * position and keeps only channels whose serial number the caller lists. Both methods swallow
 * every exception, so a failed call gives no signal to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using
System.IO;

namespace ViewControl
{
    /// <summary>
    /// 频谱菜单参数解析类
    /// </summary>
    class RecorderChatHelper
    {
        public const string ConfigFileName = "RecorderChatConfig.xml"; //配置文件统一文件名
        private const string XML_GROUP = "SampleCursorName";           //配置文件组
        private const string XML_POINTGROUP = "SamplePointXName";      //刻度组
        private const string XML_GROUPVAL = "SampleVals";              //配置文件值

        /// <summary>
        /// 主通道列表
        /// </summary>
        public List<RecorderChatParam> recorderParam = null;
        /// <summary>
        /// 配置文件参数名称
        /// </summary>
        public string ConfigFilePath;
        //**************************************************
        //构造函数
        //**************************************************
        public RecorderChatHelper()
        {
            recorderParam = new List<RecorderChatParam>();
        }
        /// <summary>
        /// 将参数存储到配置文件里
        /// </summary>
        public void SaveParam(string m_ProjectPath)
        {
            // With no entries nothing is written, so an existing file is kept rather than replaced
            // by an empty Config.
            if (recorderParam.Count == 0) return;
            try
            {
                ConfigFilePath = Path.Combine(m_ProjectPath, ConfigFileName);
                // The new content goes to a temporary file and replaces the old file only once
                // written, so a failure below keeps the previous settings; a temporary file left
                // by an earlier failure is removed first.
                string tempFilePath = ConfigFilePath + ".tmp";
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                XmlElement rootGroup;
                XmlDocument xmlDoc = ObdeVio.Utility.NewXmlDoc("Config", out rootGroup);
                //第一步，存储游标
                XmlElement groupElement;
                foreach (RecorderChatParam runInfo in this.recorderParam)
                {
                    groupElement = xmlDoc.CreateElement(XML_GROUP);
                    groupElement.SetAttribute("name", runInfo.runName);

                    List<long> cursorX = runInfo.saveCursor;
                    // A null cursor list leaves out the whole group for that channel, while an
                    // empty list still writes a group with no values.
                    if (cursorX != null)
                    {
                        foreach (long valx in cursorX)
                        {
                            XmlElement valElem;
                            valElem = groupElement.OwnerDocument.CreateElement(XML_GROUPVAL);
                            valElem.SetAttribute("value", valx.ToString());
                            groupElement.AppendChild(valElem);
                        }
                        rootGroup.AppendChild(groupElement);      //将标签存储到Config标签下
                    }
                }
                //第二步，单位刻度
                foreach (RecorderChatParam runInfo in this.recorderParam)
                {
                    groupElement = xmlDoc.CreateElement(XML_POINTGROUP);
                    groupElement.SetAttribute("name", runInfo.runName);
                    // Only the scale group carries the serial number, and LoadParam uses it to
                    // decide whether both groups of that position are kept.
                    groupElement.SetAttribute("SerNum", runInfo.runSerNUM);
                    List<double> pointX = runInfo.savePointX;
                    if (pointX != null)
                    {
                        foreach (double valx in pointX)
                        {
                            XmlElement valElem;
                            valElem = groupElement.OwnerDocument.CreateElement(XML_GROUPVAL);
                            valElem.SetAttribute("value", valx.ToString());
                            groupElement.AppendChild(valElem);
                        }
                        rootGroup.AppendChild(groupElement);      //将标签存储到Config标签下
                    }
                }
                // File.Replace needs an existing destination, so a first save moves the temporary
                // file into place instead.
                xmlDoc.Save(tempFilePath);
                if (File.Exists(ConfigFilePath))
                {
                    File.Replace(tempFilePath, ConfigFilePath, null);
                }
                else
                {
                    File.Move(tempFilePath, ConfigFilePath);
                }
            }
            catch (Exception)
            {
            }
            return;
        }
        /// <summary>
        /// 从配置文件里加载参数
        /// </summary>
        public void LoadParam(string m_ProjectPath, List<string> runSerNums)
        {
            try
            {
                // The list is cleared before the file is read, so after a failed load it holds
                // only the entries added before the exception.
                recorderParam.Clear();                                                  //清空List
                ConfigFilePath = Path.Combine(m_ProjectPath, ConfigFileName);
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document loads without resolving external DTDs or
                // entities.
                doc.XmlResolver = null;
                doc.Load(ConfigFilePath);
                XmlElement root = doc.DocumentElement;
                XmlNodeList groupList = root.SelectNodes(XML_GROUP);
                XmlNodeList pointxList = root.SelectNodes(XML_POINTGROUP);
                for (int i = 0; i < groupList.Count; i++)
                {
                    XmlElement groupElement = groupList[i] as XmlElement;
                    // Groups are matched by index, so the i-th cursor group is taken to belong to
                    // the i-th scale group.
                    XmlElement pointElement = pointxList[i] as XmlElement;
                    string runSerNum = pointElement.GetAttribute("SerNum");
                    // Channels whose serial number is not in runSerNums are skipped entirely,
                    // cursor values included.
                    if (runSerNums.Contains(runSerNum))
                    {
                        List<long> cursorX = new List<long>();
                        long valx;                                    //临时转换变量
                        //第一步，遍历读取通道信息
                        //遍历读取游标数据
                        foreach (XmlElement valElem in groupElement.ChildNodes)
                        {
                            // TryParse yields 0 when parsing fails, and zeros are then dropped, so
                            // the values "15", "abc" and "0" load as just [15].
                            long.TryParse(valElem.GetAttribute("value"), out valx);
                            if (valx != 0)
                            {
                                cursorX.Add(valx);
                            }
                        }
                        string runName = pointElement.GetAttribute("name");
                        runSerNum = pointElement.GetAttribute("SerNum");
                        //遍历读取单位刻度数据
                        List<double> pointX = new List<double>();
                        double valy;                                    //临时转换变量
                        foreach (XmlElement valElem in pointElement.ChildNodes)
                        {
                            // The same rule applies to scale points: unparseable and zero values
                            // are both left out.
                            double.TryParse(valElem.GetAttribute("value"), out valy);
                            if (valy != 0)
                            {
                                pointX.Add(valy);
                            }
                        }
                        // The constructor copies both lists into new ones, so the temporary lists
                        // built here are not shared.
                        recorderParam.Add(new RecorderChatParam(cursorX, pointX, runName, runSerNum));
                    }
                }
            }
            catch
            {
                return;
            }
            return;
        }
    }
    //**********************************************
    // 协议模式的参数
    //**********************************************
    public class RecorderChatParam
    {
        // 存储设置的游标读数
        public List<long> saveCursor;
        // 存储设置的游标刻度
        public List<double> savePointX;
        // 通道的名字
        public string runName;
        //流水线序号
        public string runSerNUM;

        /// <summary>
        /// Both lists are copied with AddRange, so later changes to the caller's lists do not reach
        /// this object; a null list makes AddRange throw ArgumentNullException.
        /// </summary>
        public RecorderChatParam(List<long> saveCursor,
                        List<double> savePointX, string runName, string runSerNUM)
        {
            this.saveCursor = new List<long>();
            this.saveCursor.AddRange(saveCursor);
            this.savePointX = new List<double>();
            this.savePointX.AddRange(savePointX);
            this.runName = runName;
            this.runSerNUM = runSerNUM;
        }
    }
}
