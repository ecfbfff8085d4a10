/*
 * Saves the online channel-group configuration to a fixed XML file and later reloads it into the
 * hardware. Backup writes the GroupChannelManage configuration under a Backup element. When
 * IsNeedRestore reports amplifier channels, it also records each hardware channel's ChannelType
 * under MeasureTypes. Restore reads the file, sends the recorded types to the hardware, then loads
 * the saved configuration. The static NeedRestore flag set by Backup decides whether Restore
 * applies the types, and the static constructor deletes any leftover file, so Restore only finds a
 * file that Backup wrote earlier in the same process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using Channel;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 此类的功能是用来备份和恢复采集卡参数。
    /// 限制：只有在恢复参数时采集卡所采用的量程能力与备份时采集卡所采用的量程能力不一致时，才会读取通道所采用的量程能力。
    /// </summary>
    public sealed class ChannelParameterHelper
    {
        /// <summary>
        /// 是否需要恢复
        /// </summary>
        public static bool NeedRestore = false;
        /// <summary>
        /// 恢复文件地址
        /// </summary>
        private static readonly string CHANNEL_PARAMETER_BACKUP = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        static ChannelParameterHelper()
        {
            // The backup lives in the Templates special folder; the separator check keeps the file
            // name from being joined directly onto the folder name.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
            if (!folderPath.EndsWith("\\"))
            {
                folderPath += "\\";
            }
            CHANNEL_PARAMETER_BACKUP = folderPath + "dorvaren_chn.bak";
            // A file left from an earlier run is removed when the type is first used, so Restore
            // cannot pick up an old backup.
            if (File.Exists(CHANNEL_PARAMETER_BACKUP))
            {
                File.Delete(CHANNEL_PARAMETER_BACKUP);
            }
        }

        /// <summary>
        /// 备份采集参数
        /// </summary>
        public static void Backup()
        {
            XmlDocument doc = new XmlDocument();

            // The document is still empty, so DocumentElement is null and InsertBefore places the
            // declaration as the first child.
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            doc.InsertBefore(dec, doc.DocumentElement);

            XmlNode rootNode = doc.CreateElement("DORVAREN");

            XmlElement groupChannelManageElement = doc.CreateElement("Backup");
            rootNode.AppendChild(groupChannelManageElement);
            // Save writes the whole online group/channel configuration into the Backup element;
            // Restore later passes this same element to Load.
            DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage().Save(groupChannelManageElement);

            // The flag is kept in a static field so that a later Restore knows whether the
            // MeasureTypes section was written.
            NeedRestore = IsNeedRestore();
            if (NeedRestore)
            {
                XmlNode measureTypes = doc.CreateElement("MeasureTypes");
                GroupChannelManage manage = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
                foreach (ChannelGroup channelGroup in manage.GetAllChannelGroup())
                {
                    foreach (HardChannel channel in channelGroup.GetAllChannel())
                    {
                        // Writes one Channel entry per hardware channel, keyed by group id,
                        // machine id and machine channel id; Restore looks entries up by exactly
                        // these three values.
                        XmlNode element = doc.CreateElement("Channel");
                        element.WriteValue("Group", channelGroup.GetChannelGroupID());
                        element.WriteValue("Machine", channel.m_nMachineID);
                        element.WriteValue("Channel", channel.m_nMacChnID);
                        element.WriteValue("Type", channel.ChannelType);
                        measureTypes.AppendChild(element);
                    }
                }
                rootNode.AppendChild(measureTypes);
            }

            doc.AppendChild(rootNode);
            // Save overwrites any earlier backup at the same path.
            doc.Save(CHANNEL_PARAMETER_BACKUP);
        }

        /// <summary>
        /// Returns true when the online configuration has at least one first-level amplifier
        /// channel, or any calibrate acquisition channel with m_bExistSecondAmp set; with neither,
        /// channel types are not backed up or restored.
        /// </summary>
        public static bool IsNeedRestore()
        {
            bool result = false;
            GroupChannelManage manage = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
            var chn = manage.GetAllCalibrateAcqChannel();
            int chnCount = manage.GetFirstLevelAmpChannel().Count;
            int count = chn.Where(p => p.m_bExistSecondAmp).Count();
            if (chnCount > 0 || count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 恢复采集参数
        /// </summary>
        public static void Restore()
        {
            if (!File.Exists(CHANNEL_PARAMETER_BACKUP))
            {
                MessageBox.Show(MultiLanguage.GetText(35346), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the file
            // references.
            doc.XmlResolver = null;
            doc.Load(CHANNEL_PARAMETER_BACKUP);
            XmlNode groupChannelManageConfigNode = doc.SelectSingleNode("descendant::Backup");
            if (groupChannelManageConfigNode == null)
            {
                MessageBox.Show(MultiLanguage.GetText(35347), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Sampling is stopped before any hardware parameter changes, and the tip stays visible
            // until HideTip at the end.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35349), false);
            // NeedRestore keeps the value from the last Backup; if Backup has not run in this
            // process, the file was deleted when the type was initialized and the method has
            // already returned above.
            if (NeedRestore)
            {
                XmlNode measureTypes = doc.SelectSingleNode("descendant::MeasureTypes");
                if (measureTypes != null)
                {
                    DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage().GetAllChannel();
                    List<Channel_Key> list = new List<Channel_Key>();
                    GroupChannelManage manage = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
                    foreach (var channelGroup in manage.GetAllChannelGroup())
                    {
                        foreach (HardChannel channel in channelGroup.GetAllChannel())
                        {
                            // Builds an attribute filter from the current channel; for example,
                            // group 1, machine 2, channel 5 gives
                            // descendant::MeasureTypes/Channel[@Group=1 and @Machine=2 and
                            // @Channel=5]. Channels with no saved entry are skipped.
                            string xpath = "descendant::MeasureTypes/Channel[@Group=" + channelGroup.GetChannelGroupID();
                            xpath += " and @Machine=" + channel.m_nMachineID;
                            xpath += " and @Channel=" + channel.m_nMacChnID + "]";
                            XmlNode node = doc.SelectSingleNode(xpath);
                            if (node != null)
                            {
                                // A missing Type falls back to 0; the value is sent as this
                                // channel's drive type before the saved configuration is loaded.
                                int type = node.ReadInt32("Type", 0);
                                Channel_Key cKey = new Channel_Key(channel);
                                DemarcateEnv.Instance.HardWare.ModifyParam(cKey, EM_SET_ADP_PARAM.en_SET_ADP_Drive_TYPE, type.ToString(), false, true);
                                list.Add(cKey);
                            }
                        }
                    }
                }
            }
            // The saved group/channel configuration is loaded only after the types have been
            // applied, and DownAndGetAllChannel follows it.
            DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage().Load(groupChannelManageConfigNode);
            DemarcateEnv.Instance.HardWare.DownAndGetAllChannel();
            DemarcateEnv.Instance.SysMainController.HideTip();
        }
    }
}
