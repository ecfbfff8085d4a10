/*
 * Reads and writes calibration item definitions kept in an item XML file, together with a map XML
 * file that lists which item names each instrument code supports, and builds the helper object
 * that displays an item. FromXmlNode turns one Item element into a DemarcateItem, or null when
 * MeasureType or Handler is missing or when the environment limits items and the name is outside
 * the allowed set. Read, ReadAll and ReadSupportedItems all go through it. Save writes an item
 * back, creating its element when no element with that Name exists. SaveDecmarcateItemMap replaces
 * one instrument's item list. Both files are reloaded from disk on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Controls;
using Algorithm;
using DH.Xml;
using DH;
namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定条目制造工厂类
    /// </summary>
    public static class DemarcateItemFactory
    {
        /// <summary>
        /// 应变量条目名称
        /// </summary>
        private const string DemarcateItemStrainValue = "STRAINVALUE";

        /// <summary>
        /// 电压量条目名称
        /// </summary>
        private const string DemarcateItemVoltageValue = "VOLTAGEVALUE";

        /// <summary>
        /// 获取标定配置文件是否存在
        /// </summary>
        private static bool IsItemCfgExists
        {
            get
            {
                // The existence check runs anew on each access, so a file created after startup is
                // picked up by the next call.
                return File.Exists(DemarcateCfgFile.DemarcateItemFile);
            }
        }

        /// <summary>
        /// 标定映射关系配置是否存在
        /// </summary>
        private static bool IsMapCfgExists
        {
            get
            {
                return File.Exists(DemarcateCfgFile.DemarcateMapFile);
            }
        }

        /// <summary>
        /// 获取名为指定名称的标定条目
        /// </summary>
        /// <param name="itemName">条目名称</param>
        /// <returns>成功则返回标定条目，失败则返回null</returns>
        public static DemarcateItem Read(string itemName)
        {
            if (!IsItemCfgExists)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(DemarcateCfgFile.DemarcateItemFile);
            // The lookup compares against the Name attribute exactly, so XPath's case-sensitive
            // comparison means "Abc" and "ABC" are different items.
            string xpath = "descendant::Items/Item[@Name='" + itemName + "']";
            XmlNode node = doc.SelectSingleNode(xpath);
            // descendant:: searches the whole document, and SelectSingleNode returns the first
            // match in document order when names repeat.
            return DemarcateItemFactory.FromXmlNode(node);
        }

        /// <summary>
        /// 保存标定条目映射关系
        /// </summary>
        /// <param name="instrumentId">测试系统标识</param>
        /// <param name="itemNames">条目名</param>
        public static void SaveDecmarcateItemMap(int instrumentId, params string[] itemNames)
        {
            XmlDocument doc = new XmlDocument();
            //当前的配置文件如果不存在，则创建
            //如果存在，则追加到原来的节点后边
            if (!IsMapCfgExists)
            {
                XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
                // DocumentElement is still null here, so InsertBefore places the declaration at
                // the end of the empty document, which leaves it ahead of the root appended next.
                doc.InsertBefore(decl, doc.DocumentElement);
                XmlNode instrNode = doc.CreateElement("Decmarcate");
                XmlNode instrumentsNode = doc.CreateElement("Maps");
                instrNode.AppendChild(instrumentsNode);

                doc.AppendChild(instrNode);
            }
            else
            {
                doc.Load(DemarcateCfgFile.DemarcateMapFile);
            }
            // The Code comparison is unquoted, so XPath compares numerically and an attribute
            // value of "05" matches id 5. Only the first matching Instrument is updated.
            string xpath = "descendant::Maps/Instrument[@Code=" + instrumentId + "]";
            XmlNode instrNode1 = doc.SelectSingleNode(xpath);
            if (instrNode1 == null)
            {
                instrNode1 = doc.CreateElement("Instrument");
                doc.SelectSingleNode("descendant::Maps").AppendChild(instrNode1);
            }
            // RemoveAll drops the old attributes as well as the children, so the previous item
            // list is replaced rather than merged and Code has to be written again.
            instrNode1.RemoveAll();

            instrNode1.WriteValue("Code", instrumentId);
            // Names are written in the given order, with duplicates kept. Passing no names leaves
            // the instrument with an empty list.
            foreach (string item in itemNames)
            {
                XmlNode itemNode = doc.CreateElement("Item");
                itemNode.WriteValue("Name", item);
                instrNode1.AppendChild(itemNode);
            }
            // Saving rewrites the whole map file.
            doc.Save(DemarcateCfgFile.DemarcateMapFile);
        }

        /// <summary>
        /// 获取系统中支持的可配置的条目
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public static List<DemarcateItem> ReadSupportedItems(int instrumentId)
        {
            // Both files must exist. If either is missing, the result is an empty list even for
            // the inner version.
            if (!IsMapCfgExists || !IsItemCfgExists || !File.Exists(DemarcateCfgFile.DemarcateItemFile))
            {
                return new List<DemarcateItem>();
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(DemarcateCfgFile.DemarcateMapFile);
            string xpath = "descendant::Maps/Instrument[@Code=" + instrumentId + "]";

            List<string> items = new List<string>();
            //一个系统可以包含多条映射关系
            foreach (XmlNode node in doc.SelectNodes(xpath))
            {
                //获取该结点下面所有映射关系结点
                foreach (XmlNode itemNode in node.SelectNodes("Item"))
                {
                    // Names are lower-cased and de-duplicated here and compared lower-cased at the
                    // filter below, so the map-to-item match ignores case.
                    string itemName = itemNode.ReadString("Name", "").ToLower();
                    if (!items.Contains(itemName))
                    {
                        items.Add(itemName);
                    }
                }
            }
            ///读取所有条目
            XmlDocument doc1 = new XmlDocument();
            doc1.Load(DemarcateCfgFile.DemarcateItemFile);
            List<DemarcateItem> results = new List<DemarcateItem>();
            // Results follow the order of the item file, not the order of names in the map.
            foreach (XmlNode node in doc1.SelectNodes("descendant::Items/Item"))
            {
                DemarcateItem item = DemarcateItemFactory.FromXmlNode(node);
                if (item != null)
                {
                    // The inner version bypasses the map entirely and returns every item that
                    // FromXmlNode accepts.
                    if (DemarcateEnv.IsInnerVersion || items.Contains(item.Name.ToLower()))
                    {
                        results.Add(item);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// 读取所有条目
        /// </summary>
        /// <returns></returns>
        public static List<DemarcateItem> ReadAll()
        {
            if (!IsItemCfgExists)
            {
                return new List<DemarcateItem>();
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(DemarcateCfgFile.DemarcateItemFile);
            List<DemarcateItem> results = new List<DemarcateItem>();
            foreach (XmlNode node in doc.SelectNodes("descendant::Items/Item"))
            {
                // Items rejected by FromXmlNode are dropped silently, so entries that lack
                // MeasureType or Handler, or that fall outside the limited set, never show up
                // here.
                DemarcateItem item = DemarcateItemFactory.FromXmlNode(node);
                if (item != null)
                {
                    results.Add(item);
                }
            }
            return results;
        }

        /// <summary>
        /// 从xml结点创建DemarcateItem示例
        /// </summary>
        /// <param name="node">保存条目定义的Xml结点</param>
        /// <returns>成功返回标定条目实例，失败则返回null</returns>
        private static DemarcateItem FromXmlNode(XmlNode node)
        {
            // The default passed to each read below is the value used when the XML does not supply
            // that setting.
            DemarcateItem item = new DemarcateItem();
            item.Name = node.ReadString("Name", "");
            item.Description = node.ReadString("Description", "");
            item.Configurable = node.ReadBoolean("Configurable", true);
            item.CanBatch = node.ReadBoolean("CanBatch", false); ;
            item.ShowZeroStandard = node.ReadBoolean("ShowZero", false);
            item.UnifiedPrecision = node.ReadBoolean("Unified", true);
            item.IsHorizontalGrid = node.ReadBoolean("HorizontalGrid", true);
            item.ShowParameter = node.ReadBoolean("ShowParameter", true);
            item.UseAC = node.ReadBoolean("UseAC", false);
            // In this environment ShowParameter is forced off whatever the XML says. Because Save
            // writes ShowParameter from the item, saving such an item stores false back to the
            // file.
            if(DemarcateEnv.IsBase29Channel288Version)
            {
                item.ShowParameter = false;
            }
            item.SupportRevise = node.ReadBoolean("SupportRevise", false);
            item.AbsolutePrecisionEnabled = node.ReadBoolean("AbsolutePrecisionEnabled", false);
            item.PrecisionEnabled = node.ReadBoolean("PrecisionEnabled", true);
            item.IsMultimeterMonitored = node.ReadBoolean("Multimeter", false);
            item.WaitSwitch = node.ReadBoolean("WaitSwitch", true);
            // SignalSource is a '|'-separated list. Tokens that do not parse as SignalSourceType
            // are skipped, so an unparseable value leaves the list without them.
            string[] sourceTypes = node.ReadString("SignalSource", "").Split('|');
            SignalSourceType sourceType;
            foreach (string type in sourceTypes)
            {
                if (type.TryParseEnum<SignalSourceType>(true, out sourceType))
                {
                    item.SignalSource.Add(sourceType);
                }
            }
            //读取数据类型
            string measureType = node.ReadString("MeasureType", "");
            // MeasureType is required, and a blank value rejects the whole item. If every token
            // then fails to parse, the item is still accepted with an empty MeasureType list.
            if (measureType.Trim().Length < 1)
            {
                return null;
            }
            item.MeasureType = new List<Channel.MEASURE_TYPE>();
            string[] types = measureType.Split('|');
            Channel.MEASURE_TYPE mType = default(Channel.MEASURE_TYPE);
            bool success;
            foreach (string type in types)
            {
                //data type
                mType = default(Channel.MEASURE_TYPE);
                success = type.TryParseEnum<Channel.MEASURE_TYPE>(true, out mType);
                if (success)
                {
                    item.MeasureType.Add(mType);
                }
            }

            //获取标定的模式
            DemarcateMode mode = DemarcateMode.Auto;
            // Mode falls back to Auto when it is missing or unreadable.
            node.ReadEnum<DemarcateMode>(
                "Mode", true,
                DemarcateMode.Auto, out mode);
            item.Mode = mode;
            
            //获取是否需要切换正负
            item.EnableSwitchDirection = node.ReadBoolean("EnableSwitchDirection", false);
            
            //读取单位
            item.UnitName = node.ReadString("UnitName", "%");
            // EU falls back to UnitName, which itself defaults to "%". For example, UnitName "mV"
            // with no EU gives an EngineerUnitName of "mV".
            item.EngineerUnitName = node.ReadString("EU", string.Empty);
            if (item.EngineerUnitName.Length < 1)
            {
                item.EngineerUnitName = item.UnitName;
            }
            item.Coefficient = node.ReadSingle("Coefficient", 0.01f);

            //读取是否需要倒滤波
            item.Opsonic = node.ReadBoolean("Opsonic", false);

            string handlerType = node.ReadString("Handler", "");
            // Handler must have the form "ClassName,AssemblyName". A value without a comma rejects
            // the item.
            if (handlerType.Length < 1 || handlerType.IndexOf(",") == -1)
            {
                return null;
            }

            //获取平均和变化值
            item.AverageBatch = node.ReadInt32("Average", 1);
            item.ChangeRatio = node.ReadSingle("Ratio", 0.0F);
            item.FlatnessEnabled = node.ReadBoolean("Flatness", false);
            item.Delay = node.ReadInt32("Delay", 1000);
            item.IsSetupChannel = node.ReadBoolean("SetupChannel", false);

            // Only the first two comma-separated parts are used, and they are not trimmed. For
            // example, "Ns.Cls,Lib" gives a ClassName of "Ns.Cls" and an AssemblyName of "Lib",
            // which then becomes "Lib.dll".
            string[] hdlr = handlerType.Split(',');
            item.ClassName = hdlr[0];//类全名
            item.AssemblyName = hdlr[1];//类所在的程序集

            // The suffix test ignores case, so "Lib.DLL" is kept unchanged.
            if (!item.AssemblyName.ToLower().EndsWith(".dll"))
            {
                item.AssemblyName += ".dll";
            }
            //判断当前可配置项是否受限，并且该项是否属于受限范围内的
            if (DemarcateEnv.DemarcateItemLimited)
            {
                string p = item.Name.ToUpper();
                if (!DemarcateEnv.DemarcateLimitedItems.Contains(p))
                {
                    //不属于受限内的项，则忽略
                    return null;
                }
            }
            // Channel settings are read only for setup-channel items. Otherwise those properties
            // keep whatever defaults DemarcateItem gives them.
            if (item.IsSetupChannel)
            {
                item.StandardChannel = node.ReadInt32("StandardChannel", -1);
                item.CalibrateChannel = node.ReadInt32("CalibrateChannel", -1);

                item.StandardSensor = node.ReadString("StandardSensor", string.Empty);
                item.CalibrateSensor = node.ReadString("CalibrateSensor", string.Empty);
                item.ChnSignalIndex = node.ReadInt16("ChnSignalIndex", 0);
                item.SampleFreq = node.ReadString("SampleFreq", string.Empty);
            }
            return item;
        }

        /// <summary>
        /// 保存条目到配置文件，若条目已存在则更新其参数，若不存在则直接保存
        /// </summary>
        /// <param name="item">标定条目</param>
        public static void Save(DemarcateItem item)
        {
            // Unlike the map save, this never creates the item file: without it nothing is
            // written.
            if (!IsItemCfgExists)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(DemarcateCfgFile.DemarcateItemFile);
            string xpath = "descendant::Items/Item[@Name='" + item.Name + "']";
            XmlNode node = doc.SelectSingleNode(xpath);
            // Handler and SignalSource are written only when the element is new. For an existing
            // element they keep their stored values, so changes to ClassName, AssemblyName or
            // SignalSource are not persisted.
            if (node == null)
            {
                xpath = "descendant::Items";
                XmlNode itemsNode = doc.SelectSingleNode(xpath);
                // A file without an Items element causes a silent return with nothing saved.
                if (itemsNode == null)
                {
                    return;
                }
                //创建节点
                node = doc.CreateElement("Item");
                itemsNode.AppendChild(node);
                node.WriteValue("Handler", item.ClassName + "," + item.AssemblyName);
                node.WriteValue("SignalSource", string.Join("|", item.SignalSource.Select(s => s.ToString()).ToArray()));
            }
            node.WriteValue("Name", item.Name);
            node.WriteValue("Description", item.Description);
            node.WriteValue("Configurable", item.Configurable);
            node.WriteValue("CanBatch", item.CanBatch);
            node.WriteValue("ShowZero", item.ShowZeroStandard);
            node.WriteValue("Unified", item.UnifiedPrecision);
            node.WriteValue("HorizontalGrid", item.IsHorizontalGrid);
            node.WriteValue("ShowParameter", item.ShowParameter);
            node.WriteValue("SupportRevise", item.SupportRevise);
            node.WriteValue("AbsolutePrecisionEnabled", item.AbsolutePrecisionEnabled);
            node.WriteValue("PrecisionEnabled", item.PrecisionEnabled);
            node.WriteValue("Multimeter", item.IsMultimeterMonitored);
            node.WriteValue("WaitSwitch", item.WaitSwitch);
            node.WriteValue("UseAC", item.UseAC);
            // The types are joined with '|' and the trailing separator is cut off, so [A, B]
            // becomes "A|B|" and then "A|B". An empty list writes "", which FromXmlNode would then
            // reject on its next read.
            string types = string.Empty;
            foreach (Channel.MEASURE_TYPE type in item.MeasureType)
            {
                types += type.ToString() + "|";
            }
            if (types.Length > 0)
            {
                types = types.Substring(0, types.Length - 1);
            }
            node.WriteValue("MeasureType", types);
            node.WriteValue("Average", item.AverageBatch);
            node.WriteValue("Delay", item.Delay);
            node.WriteValue("Ratio", item.ChangeRatio);

            node.WriteValue("Mode", item.Mode);

            node.WriteValue("EnableSwitchDirection", item.EnableSwitchDirection);

            node.WriteValue("UnitName", item.UnitName);
            node.WriteValue("EU", item.EngineerUnitName);

            node.WriteValue("Coefficient", item.Coefficient);

            node.WriteValue("Opsonic", item.Opsonic);
            node.WriteValue("Flatness", item.FlatnessEnabled);

            node.WriteValue("SetupChannel", item.IsSetupChannel);
            // Channel settings are written only when SetupChannel is true. Values left from an
            // earlier save stay in the element but are not read back while SetupChannel is false.
            if (item.IsSetupChannel)
            {
                node.WriteValue("CalibrateChannel", item.CalibrateChannel);
                node.WriteValue("StandardChannel", item.StandardChannel);
                node.WriteValue("CalibrateSensor", item.CalibrateSensor);
                node.WriteValue("StandardSensor", item.StandardSensor);
                node.WriteValue<int>("ChnSignalIndex", item.ChnSignalIndex);
                node.WriteValue("SampleFreq", item.SampleFreq);

            }

            // Saving rewrites the whole item file.
            doc.Save(DemarcateCfgFile.DemarcateItemFile);
        }

        /// <summary>
        /// 获取标定的可视化控件，用于显示标定界面
        /// </summary>
        /// <returns></returns>
        public static ADemarcateHelper CreateDemarcateGrid(this DemarcateItem item)
        {
            //获取程序集
            string dmPath = DH.Reflect.AssemblyReflector.GetAssemblyFolder(typeof(DemarcateItemFactory).Assembly);
            // AssemblyName is appended as it stands, so the handler is looked for relative to the
            // folder of the assembly that holds this factory.
            dmPath += item.AssemblyName;
            // A missing handler assembly returns null without an exception.
            if (!File.Exists(dmPath))
            {
                return null;
            } 
           
            try
            {
                Assembly assembly = Assembly.LoadFile(dmPath);
                // CreateInstance needs the full type name and returns null when that type is not
                // found, which leads to a null result below.
                object obj = assembly.CreateInstance(item.ClassName);
           
                // An instance that is not an ADemarcateHelper also gives null, because the cast
                // yields null.
                ADemarcateHelper helper = obj as ADemarcateHelper;
                if (helper != null)
                {
                    helper.IsHorizontalGrid = item.IsHorizontalGrid;
                    helper.CurrentItem = item;
                    //以系统的发送目录+标识（按照年月日时分秒格式）创建各个存储路径
                    Algorithm.ProjectRunParam param = DemarcateEnv.Instance.SysMainController.GetProjectRunParam();
                    string path = param.CreateProjectDir;
                    // The project directory is trimmed, forward slashes become backslashes and a
                    // trailing backslash is ensured. For example, "D:/proj" becomes "D:\proj\".
                    path = path.Trim().Replace("/", "\\");
                    if (!path.EndsWith("\\"))
                    {
                        path += "\\";
                    }
                    // The folder name is a 14-digit timestamp with one-second resolution, so two
                    // helpers created in the same second share a storage folder.
                    string folder = DateTime.Now.ToString("yyyyMMddHHmmss");
                    helper.DataStorageFolder = path + folder + "\\";
                }
                return helper;
            }
            catch (Exception ex)
            {
                // Any failure while loading the assembly, creating the instance or reading the
                // project parameters is written to Trace by message only, and the method returns
                // null.
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            return null;
        }
    }

}
