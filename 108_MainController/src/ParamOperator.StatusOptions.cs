/*
 * Saves and restores the program's parameters. On load it rebuilds the channel groups from the
 * last-parameter settings file, and it reads a record of each instrument's channels from
 * config\Tmp\ChannelAutoCheck into m_DicChannekStatus. CheckChannelStatus compares the linked
 * groups' current channels with that record, reports the differences and then updates the record.
 * SaveChannelStatus writes the record back to the same file. The global options file holds camera
 * settings and selected EID IDs; QuitSaveParam writes that file, the display colors and the
 * channel record on exit.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using Display;
using Channel;
using Common;
using Algorithm;
using WelviRex;
using DHMedia;
using ObdeVio;

namespace MainController
{
    /// <summary>
    /// 参数设置类
    /// </summary>
    public partial class ParamOperator : IParamOperator
    {
        /// <summary>
        /// 读取参数
        /// </summary>
        public bool LoadLastParamInitSoftParam()
        {
            ProjectRunParam prp = m_MainConroller.GetProjectRunParam();

            // The settings file sits directly in the default parameter folder, with no separator
            // added, as ProjectRunParam writes its LastParamPath.
            string filerun = prp.DefaultParamDir + ProjectRunParam.LAST_PARAM_NAME;
            // Every exit path calls ReadChannelStatus, so the channel record is loaded even when
            // the settings file, its JalneTec root or its GroupChannelManage node is missing. The
            // false return only tells the caller that no group layout was loaded.
            if (!System.IO.File.Exists(filerun))
            {
                ReadChannelStatus();
                return false;
            }
            XmlNode node = ObdeVio.Utility.GetXmlNode(filerun, "JalneTec");
            if (node == null)
            {
                ReadChannelStatus();
                return false;
            }

            XmlNode channelAuto = node["GroupChannelManage"];
            if (channelAuto == null)
            {
                ReadChannelStatus();
                return false;
            }

            // This is the only path that returns true, and only here are the channel groups
            // rebuilt before the record is read.
            m_OnlineGroupChannelManage.LoadGroupChannel(channelAuto);
            ReadChannelStatus();
            return true;
        }

        /// <summary>
        /// Compares each linked group's channels with the list recorded for that instrument and
        /// returns only the changes. Example: recorded channels 1 (type A), 2 (type B) and 3;
        /// current channels 1 (type A) and 2 (type C). The result holds channel 2 with m_bStatus 1
        /// and channel 3 with m_bStatus 0; unchanged channel 1 is left out. New channels that were
        /// never recorded are not reported.
        /// </summary>
        public List<Channel_Key_Value> CheckChannelStatus()
        {
            List<Channel_Key_Value> lstRe = new List<Channel_Key_Value>();
            List<ChannelGroup> lstCG = m_OnlineGroupChannelManage.GetAllChannelGroup();
            for (int i = 0; i < lstCG.Count; i++)
            {
                if (lstCG[i].IsLink())
                {
                    Channel_Key key = new Channel_Key();
                    key.m_nChannelGroupID = lstCG[i].GetChannelGroupID();
                    key.m_strIP = lstCG[i].GetMachineIP();
                  
                    //找之前的key
                    List<Channel_Key> lstBefore = null;
                    bool bFind = false;
                    foreach (KeyValuePair<Channel_Key, List<Channel_Key>> node in m_DicChannekStatus)
                    {
                        // A group without an IP is matched to a record by group ID alone; a group
                        // with an IP is matched by IP alone, so its group ID is ignored. The
                        // stored key object is reused so that the store below targets the entry
                        // the dictionary already holds.
                        if (string.IsNullOrEmpty(key.m_strIP))
                        {
                            if (node.Key.m_nChannelGroupID != key.m_nChannelGroupID) continue;
                            key = node.Key;
                            lstBefore = node.Value;
                            bFind = true;
                            break;
                        }
                        else
                        {
                            if (node.Key.m_strIP != key.m_strIP) continue;
                            key = node.Key;
                            lstBefore = node.Value;
                            bFind = true;
                            break;
                        }
                    }
                    
                    // This list, fetched with CHANNEL_STYLE.CS_UNKNOW, is both what the record is
                    // compared against and what replaces it.
                    List<HardChannel> lst = lstCG[i].GetChannelBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
                    List<Channel_Key_Value> lstP = new List<Channel_Key_Value>();
                    if (bFind)
                    {
                        //找到
                        for (int l = 0; l < lstBefore.Count; l++)
                        {
                            bool bIn = false;
                            HardChannel hc = null;
                            // Linear search by m_nChannelID; if IDs repeat, the first match is
                            // used.
                            for (int k = 0; k < lst.Count; k++)
                            {
                                if (lstBefore[l].m_nChannelID == lst[k].m_nChannelID)
                                {
                                    hc = lst[k];
                                    bIn = true;
                                    break;
                                }
                            }
                            if (bIn)
                            {
                                //找有此通道
                                if (hc.ChannelType != lstBefore[l].m_nChannelType)
                                {
                                    //类型状态不同
                                    Channel_Key_Value hcaa = new Channel_Key_Value(hc);
                                    hcaa.m_bStatus = 1;
                                    lstP.Add(hcaa);
                                }
                            }
                            else
                            {
                                //没有此通道
                                Channel_Key_Value hcaa = new Channel_Key_Value(null);
                                hcaa.Init(lstBefore[l]);
                                hcaa.m_bStatus = 0;
                                lstP.Add(hcaa);
                            }
                        }
                        
                    }
                    if (lstP.Count != 0)
                    {
                        lstRe.AddRange(lstP);
                    }
                    //添加本次
                    if (lst.Count != 0)
                    {
                        lstBefore = new List<Channel_Key>();
                        for (int l = 0; l < lst.Count; l++)
                        {
                            Channel_Key keyTemp = new Channel_Key(lst[l]);
                            lstBefore.Add(keyTemp);
                        }
                        // The indexer adds the entry or replaces the existing one for this key.
                        m_DicChannekStatus[key] = lstBefore;
                    }
                }
            }
            // The combined result across all linked groups is ordered with Channel_Key.IPSort,
            // whatever order the groups were visited in.
            lstRe.Sort(Channel_Key.IPSort);
            return lstRe;
        }

        public bool ReadChannelStatus()
        {
            // The relative path is appended directly to m_AppPath with backslash separators;
            // SaveChannelStatus writes to the same path.
            string fileAuto = m_AppPath + "config\\Tmp\\ChannelAutoCheck";
            if (!System.IO.File.Exists(fileAuto))
            {
                return false;
            }
            XmlNode node = ObdeVio.Utility.GetXmlNode(fileAuto, "AutoCheck");
            if (node == null) return false;
            // Expected layout: an AutoCheck root holding Instrument elements with IP and
            // ChannelGroupID attributes, each with Channel children parsed by Channel_Key.Init.
            XmlNodeList lstInstrument = node.SelectNodes("Instrument");
            if (lstInstrument == null) return false;
            for (int i = 0; i < lstInstrument.Count; i++)
            {
                XmlNode nodeIP = lstInstrument[i].Attributes.GetNamedItem("IP");
                // Instruments missing either attribute, or having no Channel children, are
                // skipped.
                if (nodeIP == null) continue;
                XmlNode nodeChanGroup = lstInstrument[i].Attributes.GetNamedItem("ChannelGroupID");
                if (nodeChanGroup == null) continue;
                Channel_Key key = new Channel_Key(null);
                key.m_strIP = nodeIP.InnerText;
                // If the group ID cannot be parsed, TryParse leaves it at 0.
                int.TryParse(nodeChanGroup.InnerText, out key.m_nChannelGroupID);
                List<Channel_Key> lst = new List<Channel_Key>();
                //通道
                XmlNodeList lstNodePanel = lstInstrument[i].SelectNodes("Channel");
                if (lstNodePanel == null || lstNodePanel.Count == 0) continue;
                for (int c = 0; c < lstNodePanel.Count; c++)
                {
                    Channel_Key keyc = new Channel_Key(null);
                    keyc.Init(lstNodePanel[c]);

                    lst.Add(keyc);
                }
                // Entries are merged into the existing dictionary, which is not cleared first.
                m_DicChannekStatus[key] = lst;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the whole file from m_DicChannekStatus in the layout ReadChannelStatus expects
        /// and overwrites it. Any exception is caught and dropped, so the caller gets no sign that
        /// the save failed.
        /// </summary>
        public void SaveChannelStatus()
        {
            string fileAuto = m_AppPath + "config\\Tmp\\ChannelAutoCheck";
            try
            {
                XmlDocument doc = new System.Xml.XmlDocument();
                XmlElement root = doc.CreateElement("AutoCheck");
                foreach (KeyValuePair<Channel_Key, List<Channel_Key>> node in m_DicChannekStatus)
                {
                    // Empty channel lists are not written; the reader would skip them anyway.
                    if (node.Value.Count == 0) continue;
                    XmlElement nodeInstrument = root.OwnerDocument.CreateElement("Instrument");
                    XmlAttribute attrIP = doc.CreateAttribute("IP");
                    attrIP.Value = node.Key.m_strIP;
                    nodeInstrument.SetAttributeNode(attrIP);
                    XmlAttribute attr = doc.CreateAttribute("ChannelGroupID");
                    attr.Value = node.Key.m_nChannelGroupID.ToString();
                    nodeInstrument.SetAttributeNode(attr);
                    root.AppendChild(nodeInstrument);
                    for (int i = 0; i < node.Value.Count; i++)
                    {
                        XmlElement nodePanel = nodeInstrument.OwnerDocument.CreateElement("Channel");
                        node.Value[i].SaveKeytoNode(nodePanel);
                        nodeInstrument.AppendChild(nodePanel);
                    }
                }
                doc.AppendChild(root);
                doc.Save(fileAuto);

                doc = null;
                root = null;
            }
            catch { }
            //xml保存
        }

        /// <summary>
        /// 读取选项参数
        /// </summary>
        public bool ReadGlobalOption(string path)
        {
            XmlNode node = null;
            // Returns false when no option object exists, or when the file or its Param root is
            // missing. It still returns true when no DataFileOption child is present.
            if (m_GlobalOption == null) return false;
            if (!System.IO.File.Exists(path))
            {
                return false;
            }
            node = ObdeVio.Utility.GetXmlNode(path, "Param");
            if (node == null)
            {
                return false;
            }
            if (node.ChildNodes == null)
            {
                return false;
            }
            int size = 0;
            while (size < node.ChildNodes.Count)
            {
                // Every child element goes through SetValue, which only acts on DataFileOption.
                SetValue(node.ChildNodes[size]);
                size++;
            }

            // Rebuilds the selected EID list from the saved IDs, keeping only IDs that are
            // supported. Example: saved {3, 7} with supported {3, 5} gives a selection of {3}.
            if (m_GlobalOption.m_SystemOption.m_IsReadEIDCustomParam)
            {
                Channel.EIDAssManage.m_lstSelSupportID.Clear();
                for (int i = 0; i < m_GlobalOption.m_SystemOption.m_EIDCustomParamIDs.Count; i++)
                {
                    int id = m_GlobalOption.m_SystemOption.m_EIDCustomParamIDs[i];
                    if (Channel.EIDAssManage.m_lstCanSupportID.Contains(id))
                    {
                        Channel.EIDAssManage.m_lstSelSupportID.Add(id);
                    }
                }
            }

            // Each saved camera is matched to a live device by ID; saved entries with no matching
            // device are ignored. A camera is enabled only when m_IsUse is 1.
            if (m_GlobalOption.m_SystemOption.IsUseVideo && AuthQuery.Validate(new Guid("E9279C3D-6BA5-4268-ABDD-17B59A15A9A4")))
            {
                foreach (Camera_SaveInfo info in m_GlobalOption.m_SystemOption.m_Cameras)
                {
                    for (int c = 0; c < WelviRex.Video.Devices.Count; c++)
                    {
                        if (WelviRex.Video.Devices[c].ID == info.m_DriveID)
                        {
                            WelviRex.Video.Devices[c].IsEnable = info.m_IsUse == 1;
                            WelviRex.Video.Devices[c].ChangeVideoCapability(info.m_Rate, info.m_Width, info.m_Height);
                            break;
                        }
                    }
                }
            }
            return true;
        }

        #region 写
        /// <summary>
        /// 设置选项参数
        /// </summary>
        protected void SetValue(XmlNode node)
        {
            // Any element other than DataFileOption is ignored.
            switch (node.Name)
            {
                case "DataFileOption":
                    m_GlobalOption.Load(node);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Before saving, the option object is refreshed from the running state. The camera list is
        /// rebuilt from the live cameras only when the check passes; otherwise the previously
        /// loaded camera entries are kept. The EID IDs are always copied from the current
        /// selection. Exceptions are caught and dropped.
        /// </summary>
        public void WriteGlobalOption(string path)
        {
            if (m_GlobalOption == null) return;
            XmlElement elt = null;
            try
            {
                XmlDocument doc = new System.Xml.XmlDocument();
                XmlElement root = doc.CreateElement("Param");

                elt = root.OwnerDocument.CreateElement("DataFileOption");
                if (AuthQuery.Validate(new Guid("E9279C3D-6BA5-4268-ABDD-17B59A15A9A4")))
                {
                    List<CameraInfo> lst = WelviRex.Video.GetListCamera();
                    m_GlobalOption.m_SystemOption.m_Cameras.Clear();
                    for (int i = 0; i < lst.Count; i++)
                    {
                        Camera_SaveInfo info = new Camera_SaveInfo();
                        info.m_IsUse = lst[i].m_bUse;
                        info.m_Height = lst[i].m_nHeight;
                        info.m_Rate = lst[i].m_nRate;
                        info.m_Width = lst[i].m_nWidth;
                        info.m_DriveID = lst[i].m_strDriveID;
                        m_GlobalOption.m_SystemOption.m_Cameras.Add(info);
                    }
                }
                {
                    m_GlobalOption.m_SystemOption.m_EIDCustomParamIDs.Clear();
                    m_GlobalOption.m_SystemOption.m_EIDCustomParamIDs.AddRange(Channel.EIDAssManage.m_lstSelSupportID);
                }
                m_GlobalOption.Save(elt);
                root.AppendChild(elt);

                doc.AppendChild(root);
                doc.Save(path);

                doc = null;
                root = null;
                elt = null;
            }
            catch
            {
            }
        }

        public void SetUseVideo(bool bVideo)
        {
            // The flag is stored even when the check below fails.
            m_GlobalOption.m_SystemOption.IsUseVideo = bVideo;
            if (!AuthQuery.Validate(new Guid("E9279C3D-6BA5-4268-ABDD-17B59A15A9A4"))) return;
            // Turning video off disables every device; turning it on does not re-enable any
            // device.
            if (bVideo) return;
            for (int i = 0; i < WelviRex.Video.Devices.Count; i++)
            {
                WelviRex.Video.Devices[i].IsEnable = false;
            }
        }
        #endregion

        /// <summary>
        /// On exit, writes the global options to m_FilePath, then the display colors to the
        /// hardware INI, then the channel record.
        /// </summary>
        public void QuitSaveParam()
        {
            WriteGlobalOption(m_FilePath);

            CommonIniFile config = new CommonIniFile(ValteRio.HardWareCfgPath);
            {
                // DefaultColor is the inverse of m_bUseUserColor: 0 when user colors are in use, 1
                // otherwise.
                int enabled = Display.MiddleData.m_bUseUserColor ? 0 : 1;
                config.WriteString("SystemParameter", "DefaultColor", enabled.ToString());
                StringBuilder sb = new StringBuilder();
                // Colors are joined with "|" and no trailing separator, so three colors give
                // "a|b|c" and an empty list writes an empty string.
                for (int i = 0; i < Display.MiddleData.m_lstColor.Count; ++i)
                {
                    sb.Append(Display.MiddleData.m_lstColor[i].ToString());
                    if (i == Display.MiddleData.m_lstColor.Count - 1)
                    {
                        continue;
                    }
                    sb.Append("|");
                }
                config.WriteString("SystemParameter", "Color", sb.ToString());
            }

            SaveChannelStatus();
        }
    }
}
