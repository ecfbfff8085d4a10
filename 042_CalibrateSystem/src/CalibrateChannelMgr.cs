/*
 * Keeps three channel selections (standard sensor, sensor under calibration and signal source) and
 * uses them to pick matching signals out of what the application reports. Each selection is a
 * ChannelItem holding a machine, channel and cell ID. GetSignal asks an ILookupSignal for
 * candidate signals and matches them against the standard and calibrated items.
 * GetSignalSourceSignalAndHard walks the extra-signal hardware channels of the online channel
 * groups to find the one whose signal matches the source item. SaveLayOut and LoadLayOut store the
 * three items in the XML file at CommonDefine.SensorChannelFilePath, with one child element per
 * item under a single root. The same three instances are kept for the object's lifetime, and their
 * IDs change in place.
 */
using System;
using System.Collections.Generic;
using Common;
using Algorithm;
using System.IO;
using System.Xml;
using ObdeVio;
using Channel;

namespace CalibrateSystem
{
    /// <summary>
    /// 校准仪通道管理类
    /// </summary>
    public class CalibrateChannelMgr
    {

        #region Constant Define

        // CalibrateChannelMgr
        const string Xml_SensorChannel = "SensorChannel";
        // 标准传感器频道
        const string Xml_StandardSensorItem = "StandardSensorItem";
        // 被校传感器信道
        const string Xml_CalibrateSensorItem = "CalibrateSensorItem";
        // 信号输出器件
        const string Xml_SignalSourceItem = "SignalSourceItem";

        #endregion

        #region Attribute

        // 标准传感器通道
        ChannelItem _StandardSensorItem;
        // 被校传感器通道
        ChannelItem _CalibrateSensorItem;
        // 信号输出器件通道
        ChannelItem _SignalSourceItem;

        /// <summary>
        /// Returns the live instance rather than a copy, so a caller that sets IDs on it changes
        /// what GetSignal matches and what SaveLayOut writes; the other two properties behave the
        /// same way.
        /// </summary>
        public ChannelItem StandardSensorItem
        {
            get
            {
                return _StandardSensorItem;
            }
        }

        public ChannelItem CalibrateSensorItem
        {
            get
            {
                return _CalibrateSensorItem;
            }
        }

        public ChannelItem SignalSourceItem
        {
            get
            {
                return _SignalSourceItem;
            }
        }

        #endregion

        #region Public Function

        // 构造函数
        public CalibrateChannelMgr()
        {
            // 初始化ChannelItem
            _StandardSensorItem = new ChannelItem();
            // Each new ChannelItem starts with all three IDs at -1, so IsValid is false and
            // GetSignal finds nothing until LoadLayOut runs or a caller sets real IDs.
            _CalibrateSensorItem = new ChannelItem();
            _SignalSourceItem = new ChannelItem();
        }

        // 在数据库中得到信号
        public void GetSignal(ILookupSignal iFindSignal,
            out Signal standardSignal, out Signal calibrateSignal)
        {
            // Both outputs start null and stay null on every early return. Callers must check each
            // one separately, because one can be found while the other is not.
            standardSignal = null;
            calibrateSignal = null;

            if (iFindSignal == null)
            {
                return;
            }

            // 判断配置是否正确
            if (!_StandardSensorItem.IsValid()
                || !_CalibrateSensorItem.IsValid())
            {
                // Only the standard and calibrated items are checked here; the signal-source item
                // plays no part in this method.
                return;
            }

            List<Signal> lstSignal = new List<Signal>();
            // The lookup is limited to the single data type ID in this list, and the two boolean
            // flags are passed to FindSignal unchanged.
            List<int> lstDataTypeID = new List<int>() { 1 };
            iFindSignal.FindSignal(lstDataTypeID, ref lstSignal, true, false);
            // There is no break, so every signal is tested against both items and the last
            // matching signal in lstSignal wins. A single signal fills both outputs if the two
            // items hold the same three IDs.
            foreach (Signal signal in lstSignal)
            {
                if (_StandardSensorItem.IsFeach(signal))
                {
                    standardSignal = signal;
                }

                if (_CalibrateSensorItem.IsFeach(signal))
                {
                    calibrateSignal = signal;
                }
            }


        }


        // 得到信号输出设备，正在设置通道的信号输出信号

        public bool GetSignalSourceSignalAndHard(IMainController m_MainController,
           out Signal findSignal, out HardChannel findHard, out ChannelGroup ChannelGroup)
        {

            findSignal = null;
            findHard = null;
            ChannelGroup = null;
            // All three outputs are cleared first and are only ever set together on a match, so a
            // false return leaves all of them null.
            List<ChannelGroup> lstChannelGroup = m_MainController.
                GetOnLineGroupChannelManage().GetAllChannelGroup();

            // This object maps each hardware channel to its signal in the inner loop below.
            AnalysisTime aObj = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
            foreach (ChannelGroup item in lstChannelGroup)
            {
                if (item == null)
                {
                    continue;
                }
                // Only channels of the extra-signal style are searched, and groups that have none
                // are skipped.
                List<HardChannel> lstHardChannel = item.GetChannelBaseChannelStyle
                    (CHANNEL_STYLE.EXTRA_SIGNAL_CHANNEL_STYLE);
                if (lstHardChannel == null || lstHardChannel.Count == 0)
                {
                    continue;
                }

                foreach (HardChannel hardItem in lstHardChannel)
                {
                    // Hardware that is not a signal source, or that has no signal mapped to it, is
                    // skipped before the ID comparison.
                    if (!hardItem.IsSignalSource())
                    {
                        continue;
                    }
                    Signal signalItem = aObj.GetSignalBaseHardChannel(hardItem);
                    if (signalItem == null)
                    {
                        continue;
                    }

                    if (_SignalSourceItem.IsFeach(signalItem))
                    {
                        findSignal = signalItem;
                        findHard = hardItem;
                        ChannelGroup = item;
                        // The break leaves only the inner loop, so the search carries on through
                        // later groups, and a match in a later group replaces the outputs set
                        // here.
                        break;
                    }
                }
            }

            if (findSignal != null && findHard != null)
            {
                return true;
            }

            return false;
        }


        #region 保存加载

        // 保存布局
        public void SaveLayOut()
        {
            String filePath = CommonDefine.SensorChannelFilePath;
            // The old file is deleted before the new document is built, so if the save below
            // fails, no layout file remains on disk.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement xmlParent;
            // NewXmlDoc returns the document and, through the out parameter, its SensorChannel
            // root; the three item elements are attached to that root.
            XmlDocument xmlDoc = Utility.NewXmlDoc(Xml_SensorChannel, out xmlParent);

            XmlElement xmlStandardItem = xmlDoc.CreateElement(Xml_StandardSensorItem);
            // Each item writes its IDs as children of its own element. LoadLayOut finds these
            // elements again by the same constant names, so renaming a constant stops existing
            // files from loading.
            _StandardSensorItem.SaveLayOut(xmlStandardItem);
            xmlParent.AppendChild(xmlStandardItem);

            XmlElement xmlCalibrateItem = xmlDoc.CreateElement(Xml_CalibrateSensorItem);
            _CalibrateSensorItem.SaveLayOut(xmlCalibrateItem);
            xmlParent.AppendChild(xmlCalibrateItem);

            XmlElement xmlSourceItem = xmlDoc.CreateElement(Xml_SignalSourceItem);
            _SignalSourceItem.SaveLayOut(xmlSourceItem);
            xmlParent.AppendChild(xmlSourceItem);

            xmlDoc.Save(filePath);

        }

        // 加载校准信息
        public void LoadLayOut()
        {
            String filePath = CommonDefine.SensorChannelFilePath;
            if (!File.Exists(filePath))
            {
                return;
            }

            // A missing file or a missing root leaves all three items exactly as they were.
            XmlNode xmlParent = Utility.GetXmlNode(filePath, Xml_SensorChannel);
            if (xmlParent == null)
            {
                return;
            }

            // SelectSingleNode returns null for an absent child, and ChannelItem.LoadLayOut then
            // returns without touching that item, so each item loads independently of the others.
            XmlNode xmlStandardItem = xmlParent.SelectSingleNode(Xml_StandardSensorItem);
            _StandardSensorItem.LoadLayOut(xmlStandardItem);

            XmlNode xmlCalibrateItem = xmlParent.SelectSingleNode(Xml_CalibrateSensorItem);
            _CalibrateSensorItem.LoadLayOut(xmlCalibrateItem);

            XmlNode xmlSourceItem = xmlParent.SelectSingleNode(Xml_SignalSourceItem);
            _SignalSourceItem.LoadLayOut(xmlSourceItem);

        }

        #endregion

        #endregion
    }
}
