/*
 * Loads an XML measurement configuration into static lookup tables and answers queries against
 * them. SetFilePath has to run first: it clears the tables and reads each element group under the
 * Measure root in a fixed order, with instrument types read before the sections that attach data
 * to them. It ends by caching a list of measure type names. Every query method reads only this
 * shared static state and maps between display names and numeric codes, falling back to 0, an
 * empty string or a fixed value when a key is missing. Generic option groups go through
 * GetItemValue, GetItemString and GetItemList, while per-instrument groups go through the
 * special-item lookups, which first pick one group by instrument id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

using ObdeVio;

namespace Channel
{
    /// <summary>
    /// The tables are static and shared by every caller. SetFilePath clears and refills the same
    /// dictionary and list instances, so a reload changes what every later query returns, including
    /// through references that callers obtained earlier.
    /// </summary>
    public class IniCfgQuery
    {
        /// <summary>
        /// Maps an instrument type id to its InstrInfo, which holds the yes/no capability flags,
        /// default name, image name, per-IP case count and optional per-interface override maps.
        /// The InstrumentTypeName, InstrumentTypeMove, InstrumentTypeEditID and
        /// InstrumentTypeBackData sections only attach to ids that are already present here.
        /// </summary>
        private static Dictionary<int, InstrInfo> m_DicInstrumentType = new Dictionary<int, InstrInfo>();
        /// <summary>
        /// Maps an interface type id to its display name, read from InterfaceType elements;
        /// GetInterfaceName returns an empty string for ids not listed.
        /// </summary>
        private static Dictionary<int, string> m_DicInterfaceType = new Dictionary<int, string>();
        /// <summary>
        /// Maps a measure type id to a BaseMeasureInfo holding its name, default meterage id, the
        /// ordered list of allowed meterage ids and its named parameters; queried both by id and by
        /// name.
        /// </summary>
        private static Dictionary<int, BaseMeasureInfo> m_MeasureInfo = new Dictionary<int, BaseMeasureInfo>();
        /// <summary>
        /// Maps a meterage id to its name, default unit and allowed unit strings, stored exactly as
        /// written in the file; unit conversion happens only in some of the readers below.
        /// </summary>
        private static Dictionary<int, Meterage> m_Meterage = new Dictionary<int, Meterage>();

        /// <summary>
        /// Holds names of UNIT elements whose active attribute is 1, after
        /// BaseChannel.CovertToCorrectUnit. It is public, but SetFilePath clears this same instance
        /// in place instead of replacing it.
        /// </summary>
        public static List<string> m_lstUnit = new List<string>();
        /// <summary>
        /// Maps a generic option tag name, such as "Filter", to its items in file order. A
        /// non-empty list carries at least one item marked default, because loading marks the first
        /// item when the file marks none.
        /// </summary>
        private static Dictionary<string, List<CItemValue>> m_DicItemValue = new Dictionary<string, List<CItemValue>>();
        /// <summary>
        /// Trigger level items with float values. The TriggerParameter pass replaces this whole
        /// list rather than appending to it.
        /// </summary>
        private static List<CItemValue> lstTrig = new List<CItemValue>();
        /// <summary>
        /// Maps a base group name, such as "PtType", to the groups read from its
        /// "&lt;name&gt;Special" elements. Each group lists the instrument ids it supports and
        /// carries its own item list.
        /// </summary>
        private static Dictionary<string, List<CSpecialItem>> m_DicSpecialItem = new Dictionary<string, List<CSpecialItem>>();
        /// <summary>
        /// Maps an edit parameter id to its name from EditParamName elements; GetParamName reads it
        /// by id and GetParamID searches it by name.
        /// </summary>
        private static Dictionary<int, string> m_DicParamName = new Dictionary<int, string>();

        /// <summary>
        /// Assigned only at the very end of a SetFilePath run that finds the Measure root, and null
        /// before that.
        /// </summary>
        private static String[] m_SecondAmpMeasureType;
        /// <summary>
        /// Reading this before a SetFilePath run has reached its end dereferences the null backing
        /// array, so callers must load the configuration first.
        /// </summary>
        public static String[] SecondAmpMeasureType
        {
            get
            {
                // Builds a new array and copies each element, so a caller that edits the returned
                // array cannot change the cached names.
                String[] strInfo = new String[m_SecondAmpMeasureType.Length];
                for (int i = 0; i < strInfo.Length; i++)
                {
                    strInfo[i] = m_SecondAmpMeasureType[i];
                }
                return strInfo;
            }
           
        }

        /// <summary>
        /// 设置配置文件的路径
        /// </summary>
        /// <param name="strPath"></param>
        public static void SetFilePath(string strPath)
        {

            // A missing file returns before anything is cleared, so the tables from the previous
            // load stay in use.
            if (!File.Exists(strPath))
                return;

            // Clears the tables so a reload does not mix two files. m_DicParamName is not cleared
            // here, so its entries build up across repeated calls.
            m_DicInstrumentType.Clear();
            // Dictionaries and lists are cleared rather than replaced, so references handed out
            // earlier, such as by GetMeasureInfo or through m_lstUnit, see the new contents after
            // the reload.
            m_DicInterfaceType.Clear();
            m_MeasureInfo.Clear();
            m_Meterage.Clear();
            m_DicItemValue.Clear();
            lstTrig.Clear();
            m_DicSpecialItem.Clear();
            m_lstUnit.Clear();

            // When no Measure root is found, the method returns after the clearing above, which
            // leaves the tables empty and SecondAmpMeasureType holding whatever it held before.
            XmlNode rootNode = ObdeVio.Utility.GetXmlNode(strPath, "Measure");
            if (rootNode == null || rootNode.ChildNodes == null)
                return;

            //仪器类型
            XmlNodeList instrNodeList = rootNode.SelectNodes("InstrumentType");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    // Six attributes are required (id, name, rebackdata, move, editid, image) and
                    // five are optional (existcontrol, maxcase, bridgefeedback, extkeeptime,
                    // usecfgrange).
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    XmlNode defaultNode = instrNodeList[i].Attributes.GetNamedItem("name");
                    XmlNode existRebackDataNode = instrNodeList[i].Attributes.GetNamedItem("rebackdata");
                    XmlNode existMoveNode = instrNodeList[i].Attributes.GetNamedItem("move");
                    XmlNode existEditIDNode = instrNodeList[i].Attributes.GetNamedItem("editid");
                    XmlNode imageNode = instrNodeList[i].Attributes.GetNamedItem("image");
                    XmlNode existControlNode = instrNodeList[i].Attributes.GetNamedItem("existcontrol");
                    XmlNode maxcase = instrNodeList[i].Attributes.GetNamedItem("maxcase"); //多IP下每个IP的最大数
                    XmlNode bridgeFeedbackNode = instrNodeList[i].Attributes.GetNamedItem("bridgefeedback");
                    XmlNode extkeeptime = instrNodeList[i].Attributes.GetNamedItem("extkeeptime"); //外触发是否插值功能
                    XmlNode usecfgrange = instrNodeList[i].Attributes.GetNamedItem("usecfgrange"); //使用配置文件的量程

                    // An element missing any required attribute is skipped as a whole, so none of
                    // its optional attributes are read either.
                    if (idNode == null || defaultNode == null || existRebackDataNode == null)
                        continue;

                    if (existMoveNode == null || existEditIDNode == null || imageNode == null)
                        continue;

                    InstrInfo info = new InstrInfo();
                    int type;
                    // If id is not an integer, the InstrInfo is never stored and the flag parsing
                    // below only fills an object that is then dropped. A repeated id replaces the
                    // earlier entry.
                    if (int.TryParse(idNode.InnerText, out type))
                    {
                        info.m_strDefaultName = defaultNode.InnerText;
                        info.m_strImageName = imageNode.InnerText;
                        // The entry is stored before its flags are parsed. InstrInfo is a class,
                        // since its fields are assigned through the dictionary indexer further
                        // down, so the assignments below still reach the stored entry.
                        m_DicInstrumentType[type] = info;
                    }

                    // The variable type is reused here for the parsed flag. This is harmless
                    // because the dictionary key was already used. Each flag becomes true only
                    // when the text parses to exactly 1, so "0" or "2" gives false, and
                    // non-numeric text leaves the flag unchanged.
                    if (int.TryParse(existRebackDataNode.InnerText, out type))
                        info.m_bRebackdata = (type == 1);

                    int nMove;
                    if (int.TryParse(existMoveNode.InnerText, out nMove))
                        info.m_bMove = (nMove == 1);

                    int nEditIDNode;
                    if (int.TryParse(existEditIDNode.InnerText, out nEditIDNode))
                        info.m_bEditMacID = (nEditIDNode == 1);

                    if (existControlNode != null && int.TryParse(existControlNode.InnerText, out type))
                        info.m_bControlInstr = (type == 1);

                    if (bridgeFeedbackNode != null && int.TryParse(bridgeFeedbackNode.InnerText, out type))
                        info.m_bBridgeFeedBack = (type == 1);

                    if (maxcase != null)
                    {
                        // int.TryParse writes 0 to its out argument on failure, so a non-numeric
                        // maxcase sets m_MaxCasePerIP to 0 instead of keeping its previous value.
                        int.TryParse(maxcase.InnerText, out info.m_MaxCasePerIP);
                    }

                    if (extkeeptime != null)
                    {
                        int nFlag = 0;
                        if (int.TryParse(extkeeptime.InnerText, out nFlag))
                        {
                            info.m_bShowExtTrigKeepTime = (nFlag == 1);
                        }
                    }

                    if (usecfgrange != null)
                    {
                        int nRange = 0;
                        if (int.TryParse(usecfgrange.InnerText, out nRange))
                        {
                            info.m_bUseIniVltRange = (nRange == 1);
                        }
                    }
                }
            }

            //仪器类型在各接口下的名称
            instrNodeList = rootNode.SelectNodes("InstrumentTypeName");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    int type;
                    // Name overrides are accepted only for instrument ids loaded in the pass
                    // above. This is why this pass has to come after the InstrumentType pass.
                    if (idNode == null || !int.TryParse(idNode.InnerText, out type) ||
                        !m_DicInstrumentType.ContainsKey(type))
                        continue;

                    XmlNodeList nodeList = instrNodeList[i].SelectNodes("Name");
                    if (nodeList == null)
                        continue;

                    // Each element installs a fresh map for its type. If two InstrumentTypeName
                    // elements share an id, only the names from the later one remain.
                    Dictionary<int, string> tempNameDic = new Dictionary<int, string>();
                    m_DicInstrumentType[type].m_DicName = tempNameDic;
                    for (int j = 0; j < nodeList.Count; j++)
                    {
                        XmlNode itemNode = nodeList[j].Attributes.GetNamedItem("item");
                        XmlNode valueNode = nodeList[j].Attributes.GetNamedItem("value");
                        if (itemNode == null || valueNode == null)
                            continue;

                        int id;
                        // The parse result is ignored, and a failed parse leaves id at 0. For
                        // example, item="abc" stores its value under interface key 0.
                        int.TryParse(itemNode.InnerText, out id);
                        tempNameDic[id] = valueNode.InnerText;
                    }
                }
            }

            //读取参数名称
            instrNodeList = rootNode.SelectNodes("EditParamName");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    XmlNode nameNode = instrNodeList[i].Attributes.GetNamedItem("name");
                    if (idNode == null || nameNode == null)
                        continue;

                    int nParamID;
                    // Parameter names are added on top of whatever earlier loads put in the map. A
                    // repeated id keeps the last name read.
                    if (int.TryParse(idNode.InnerText, out nParamID))
                        m_DicParamName[nParamID] = nameNode.InnerText;
                }
            }

            //关联移动
            instrNodeList = rootNode.SelectNodes("InstrumentTypeMove");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    int type;
                    // As with the name overrides, only instrument ids that are already loaded can
                    // receive per-interface Move overrides.
                    if (idNode == null || !int.TryParse(idNode.InnerText, out type) ||
                        !m_DicInstrumentType.ContainsKey(type))
                        continue;

                    XmlNodeList move_nodeList = instrNodeList[i].SelectNodes("Move");
                    if (move_nodeList == null)
                        continue;

                    Dictionary<int, bool> dicSubInstr1 = new Dictionary<int, bool>();
                    // A new map replaces any earlier one for this type, and GetExistMoveInstr
                    // treats an empty map the same as no map.
                    m_DicInstrumentType[type].m_DicMove = dicSubInstr1;
                    for (int j = 0; j < move_nodeList.Count; j++)
                    {
                        XmlNode idNode1 = move_nodeList[j].Attributes.GetNamedItem("item");
                        XmlNode valueNode = move_nodeList[j].Attributes.GetNamedItem("value");
                        if (idNode1 == null || valueNode == null)
                            continue;

                        int id, val;
                        int.TryParse(idNode1.InnerText, out id);
                        int.TryParse(valueNode.InnerText, out val);
                        // value must parse to 1 to mean true. For example, item="3" value="1"
                        // makes interface 3 report true, while value="0", "2" or non-numeric text
                        // reports false.
                        dicSubInstr1[id] = (val == 1);
                    }
                }
            }

            //关联编辑
            instrNodeList = rootNode.SelectNodes("InstrumentTypeEditID");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    int type;
                    if (idNode == null || !int.TryParse(idNode.InnerText, out type) ||
                        !m_DicInstrumentType.ContainsKey(type))
                        continue;

                    XmlNodeList editName_nodeList = instrNodeList[i].SelectNodes("EditID");
                    if (editName_nodeList == null)
                        continue;

                    Dictionary<int, bool> dicSubInstr1 = new Dictionary<int, bool>();
                    // Per-interface EditID overrides follow the same rules as Move: only for
                    // loaded ids, the later element replaces the map, and only 1 means true.
                    m_DicInstrumentType[type].m_DicEditID = dicSubInstr1;
                    for (int j = 0; j < editName_nodeList.Count; j++)
                    {
                        XmlNode idNode1 = editName_nodeList[j].Attributes.GetNamedItem("item");
                        XmlNode valueNode = editName_nodeList[j].Attributes.GetNamedItem("value");
                        if (idNode1 == null || valueNode == null)
                            continue;

                        int id, val;
                        int.TryParse(idNode1.InnerText, out id);
                        int.TryParse(valueNode.InnerText, out val);
                        dicSubInstr1[id] = (val == 1);
                    }
                }
            }

            //关联回读
            instrNodeList = rootNode.SelectNodes("InstrumentTypeBackData");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    int type;
                    if (idNode == null || !int.TryParse(idNode.InnerText, out type) ||
                        !m_DicInstrumentType.ContainsKey(type))
                        continue;

                    XmlNodeList rebackdata_nodeList = instrNodeList[i].SelectNodes("BackData");
                    if (rebackdata_nodeList == null)
                        continue;

                    Dictionary<int, bool> dicSubInstr1 = new Dictionary<int, bool>();
                    // Per-interface BackData overrides follow the same rules, and
                    // IsExistRebackData reads them with the instrument-wide rebackdata flag as
                    // fallback.
                    m_DicInstrumentType[type].m_DicBackData = dicSubInstr1;
                    for (int j = 0; j < rebackdata_nodeList.Count; j++)
                    {
                        XmlNode idNode1 = rebackdata_nodeList[j].Attributes.GetNamedItem("item");
                        XmlNode valueNode = rebackdata_nodeList[j].Attributes.GetNamedItem("value");
                        if (idNode1 == null || valueNode == null)
                            continue;

                        int id, val;
                        int.TryParse(idNode1.InnerText, out id);
                        int.TryParse(valueNode.InnerText, out val);
                        dicSubInstr1[id] = (val == 1);
                    }
                }
            }

            //接口类型
            instrNodeList = rootNode.SelectNodes("InterfaceType");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    XmlNode nameNode = instrNodeList[i].Attributes.GetNamedItem("name");
                    if (idNode == null || nameNode == null)
                        continue;

                    int type;
                    // An id that fails to parse is skipped, and a repeated id keeps the last name.
                    if (int.TryParse(idNode.InnerText, out type))
                        m_DicInterfaceType[type] = nameNode.InnerText;
                }
            }

            //换档位
            instrNodeList = rootNode.SelectNodes("MeasureType");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    XmlNode nameNode = instrNodeList[i].Attributes.GetNamedItem("name");
                    // A MeasureType needs an integer id and a name. The default attribute is
                    // optional, and a missing or non-numeric default leaves m_nDefMeterageID at
                    // whatever BaseMeasureInfo starts with, or 0 after a failed parse.
                    XmlNode defNode = instrNodeList[i].Attributes.GetNamedItem("default");
                    if (idNode == null || nameNode == null)
                        continue;

                    int type;
                    if (!int.TryParse(idNode.InnerText, out type))
                        continue;

                    BaseMeasureInfo info = new BaseMeasureInfo();
                    info.m_nID = type;
                    info.m_strName = nameNode.InnerText;

                    //默认换档类型
                    if (defNode != null)
                        int.TryParse(defNode.InnerText, out info.m_nDefMeterageID);

                    //支持的换档类型
                    XmlNodeList meterageNodeList = instrNodeList[i].SelectNodes("AllowMeterage");
                    // Allowed meterage ids are kept in file order, with non-numeric ids skipped.
                    // GetMeasureTypeMeterage and GetMeterageIDByMeasureType expose exactly this
                    // order.
                    if (meterageNodeList != null)
                    {
                        int nCnt = meterageNodeList.Count;
                        for (int j = 0; j < nCnt; j++)
                        {
                            XmlNode idNode1 = meterageNodeList[j].Attributes.GetNamedItem("id");
                            if (idNode1 == null)
                                continue;

                            int nID;
                            // Duplicate AllowMeterage ids are not filtered, so the same meterage
                            // can appear twice in the list.
                            if (int.TryParse(idNode1.InnerText, out nID))
                                info.lstMeterage.Add(nID);
                        }
                    }

                    //换档参数名称
                    XmlNodeList paramNodeList = instrNodeList[i].SelectNodes("Param");
                    if (paramNodeList != null)
                    {
                        int nCnt = paramNodeList.Count;
                        for (int j = 0; j < nCnt; j++)
                        {
                            XmlNode idNode1 = paramNodeList[j].Attributes.GetNamedItem("id");
                            XmlNode itemNode = paramNodeList[j].Attributes.GetNamedItem("name");
                            if (idNode1 == null || itemNode == null)
                                continue;

                            MeasuerParam Mp = new MeasuerParam();
                            // A non-numeric parameter id becomes 0, because TryParse writes 0 on
                            // failure.
                            int.TryParse(idNode1.InnerText, out Mp.ParamID);
                            Mp.Name = itemNode.InnerText;
                            info.lstParam.Add(Mp);
                        }
                    }

                    // The measure info is stored only after its meterage and parameter lists are
                    // filled. A repeated id replaces the earlier entry.
                    m_MeasureInfo[type] = info;
                }
            }

            //换档位类型
            instrNodeList = rootNode.SelectNodes("Meterage");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode idNode = instrNodeList[i].Attributes.GetNamedItem("id");
                    XmlNode nameNode = instrNodeList[i].Attributes.GetNamedItem("name");
                    // For Meterage elements, the default attribute holds the default unit text. An
                    // entry is kept only when id, name and default are all present and id is an
                    // integer.
                    XmlNode unitNode = instrNodeList[i].Attributes.GetNamedItem("default");
                    if (idNode == null)
                        continue;

                    int type;
                    if (nameNode == null || unitNode == null || !int.TryParse(idNode.InnerText, out type))
                        continue;

                    Meterage md = new Meterage();
                    md.m_nID = type;
                    md.m_strName = nameNode.InnerText;

                    //默认单位
                    md.m_strDefUnit = unitNode.InnerText;

                    //单位
                    XmlNodeList allowUnitNodeList = instrNodeList[i].SelectNodes("EU");
                    // EU names are stored unconverted. GetUnitByMeterage and GetDefaultUnit
                    // convert them when read, while GetMeterageBaseUnit compares against these raw
                    // strings.
                    if (allowUnitNodeList != null)
                    {
                        int nCnt = allowUnitNodeList.Count;
                        for (int j = 0; j < nCnt; j++)
                        {
                            XmlNode sUint = allowUnitNodeList[j].Attributes.GetNamedItem("name");
                            if (sUint != null)
                                md.lstUnt.Add(sUint.InnerText);
                        }
                    }

                    // A repeated meterage id replaces the earlier entry.
                    m_Meterage[type] = md;
                }
            }

            //单位
            instrNodeList = rootNode.SelectNodes("UNIT");
            if (instrNodeList != null)
            {
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    // UNIT elements need both active and name. Only active equal to 1 is kept, and
                    // non-numeric active parses to 0, so that unit is skipped.
                    XmlNode activeNode = instrNodeList[i].Attributes.GetNamedItem("active");
                    XmlNode nameNode = instrNodeList[i].Attributes.GetNamedItem("name");
                    if (activeNode == null || nameNode == null)
                        continue;

                    int nActive = 0;
                    int.TryParse(activeNode.InnerText, out nActive);
                    if (nActive != 1)
                        continue;

                    // The list is cleared with the other tables above, so loading twice lists
                    // each unit once.
                    if (!string.IsNullOrEmpty(nameNode.InnerText))
                        m_lstUnit.Add(BaseChannel.CovertToCorrectUnit(nameNode.InnerText));
                }
            }

            //公共项
            List<string> lstFind = new List<string>() { "ChannelUse", "TriggerUse", "AntiFilter", "StrainType",
                "BridgeMode", "ThermoType", "Integral", "HeatFlowIntegral", "Filter", "Solate", "CANBaudrate",
                "WaveSaoType", "SigChange", "SigMode", "OctaveMulti", "ResetMode", "VideoFrame", "WithFreq",
                "ShowMV", "CoiefType", "ElectrodeType", "ElectrolyticCellType", "ECPolarityType", "ECReactive",
                "ECWaveDirection", "ECPlusDegree", "ECWaveDCType", "ECPotentialVS", "ECWaveSignalSource",
                "VideoRect0", "VideoRect1", "VideoRect2", "VideoRect3", "BridgeTypeName", "BridgeTypeM",
                "WaveFormName", "PressSensorType", "HeatSensorType", "BalancePercent", "StaticRenneliaShowType",
                "ChannelCoreType", "CoiefModify", "LinkType", "WaveType" };

            // Each name in the list becomes a key of m_DicItemValue. The getters further down look
            // these up by the same literal strings, so a tag name has to match exactly, including
            // case and spelling such as "WithFreq".
            ReadItem(lstFind, rootNode, m_DicItemValue);

            //触发电平
            instrNodeList = rootNode.SelectNodes("TriggerParameter");
            if (instrNodeList != null)
            {
                // The trigger list is built separately because its values are floats, which the
                // generic item table does not hold.
                List<CItemValue> lstItem = new List<CItemValue>();
                bool bDefault = false;
                int count = instrNodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode nameNode = instrNodeList[i].Attributes["item"];
                    XmlNode valueNode = instrNodeList[i].Attributes["value"];
                    XmlNode defaultNode = instrNodeList[i].Attributes["default"];
                    if (nameNode == null || valueNode == null)
                        continue;

                    CItemValue item = new CItemValue();
                    // Only the float value is kept for trigger items; GetTrigLevelValue returns it
                    // when the name matches.
                    item.m_fltValue = ExtFun.ToFloat(valueNode.InnerText);
                    item.m_strName = nameNode.InnerText;
                    if (defaultNode != null && ExtFun.ToInt(defaultNode.InnerText) == 1)
                    {
                        item.m_bDefault = true;
                        bDefault = true;
                    }

                    lstItem.Add(item);
                }

                // When no element is marked default, the first one is. For example, items
                // "Low","Mid","High" with no default attribute make "Low" the default.
                if (lstItem.Count != 0 && bDefault == false)
                {
                    lstItem[0].m_bDefault = true;
                }

                // lstTrig is replaced only when this section's node list is non-null; otherwise
                // the list cleared at the start stays empty.
                lstTrig = lstItem;
            }

            //按仪器区分的特殊项
            lstFind.Clear();
            // These six groups vary per instrument. Each is read from "<name>Special" elements,
            // each of which holds SupportInstrID children and item children named after the group
            // itself.
            lstFind.Add("PtType");
            lstFind.Add("BridgeType");
            lstFind.Add("FilterCoief");
            lstFind.Add("WaveForm");
            lstFind.Add("BridgeTypeBT");
            lstFind.Add("ElectrolyticCellOnOff");

            for (int i = 0; i < lstFind.Count; i++)
            {
                // For example, "PtType" reads PtTypeSpecial elements, and inside each one it reads
                // PtType children as items.
                string strSpecial = lstFind[i] + "Special";
                XmlNodeList support_nodeList = rootNode.SelectNodes(strSpecial);
                if (support_nodeList == null)
                    continue;

                // One CSpecialItem is built per Special element, in file order. This order decides
                // which group the lookups pick when several could match.
                List<CSpecialItem> lstSpecial = new List<CSpecialItem>();
                bool bDefaultSpecial = false;
                for (int j = 0; j < support_nodeList.Count; j++)
                {
                    CSpecialItem item = new CSpecialItem();
                    XmlNode specialNode = support_nodeList[j];
                    XmlNode defaultNode = specialNode.Attributes["default"];
                    // The group-level default only matters when an instrument id is listed in no
                    // group, as the lookup methods then fall back to the last group marked
                    // default.
                    if (defaultNode != null && ExtFun.ToInt(defaultNode.InnerText) == 1)
                    {
                        bDefaultSpecial = true;
                        item.m_bDefault = true;
                    }

                    XmlNodeList idNodeList = specialNode.SelectNodes("SupportInstrID");
                    // Item children are selected by the group name itself, such as BridgeType
                    // inside BridgeTypeSpecial.
                    XmlNodeList itemNodeList = specialNode.SelectNodes(lstFind[i]);
                    if (idNodeList != null)
                    {
                        for (int k = 0; k < idNodeList.Count; k++)
                        {
                            XmlNode idNode1 = idNodeList[k].Attributes["item"];
                            // Support ids are taken in order and are not checked for duplicates
                            // across groups. If one id appears in two groups, the earlier group
                            // wins in the lookups.
                            item.m_vecSupportID.Add(ExtFun.ToInt(idNode1.InnerText));
                        }
                    }

                    if (itemNodeList != null)
                    {
                        bool bDefault = false;
                        for (int k = 0; k < itemNodeList.Count; k++)
                        {
                            XmlNode itemNode = itemNodeList[k];
                            XmlNode nameNode = itemNode.Attributes["item"];
                            XmlNode valueNode = itemNode.Attributes["value"];
                            XmlNode itemDefaultNode = itemNode.Attributes["default"];
                            if (nameNode == null || valueNode == null)
                                continue;

                            CItemValue info = new CItemValue();
                            // Special items keep the value both as an integer from ExtFun.ToInt
                            // and as the raw string, while generic items keep only the integer.
                            info.m_nValue = ExtFun.ToInt(valueNode.InnerText);
                            info.m_strValue = valueNode.InnerText;
                            info.m_strName = nameNode.InnerText;
                            if (itemDefaultNode != null && ExtFun.ToInt(itemDefaultNode.InnerText) == 1)
                            {
                                info.m_bDefault = true;
                                bDefault = true;
                            }

                            item.m_vecItem.Add(info);
                        }

                        // Inside each group, the first item becomes the default when none is
                        // marked, just as for the generic items.
                        if (item.m_vecItem.Count != 0 && bDefault == false)
                        {
                            item.m_vecItem[0].m_bDefault = true;
                        }
                    }

                    lstSpecial.Add(item);
                }

                // When no group is marked default, the first group is marked, so the lookups have
                // a fallback whenever the list is non-empty.
                if (bDefaultSpecial == false && lstSpecial.Count > 0)
                {
                    lstSpecial[0].m_bDefault = true;
                }

                // Every one of the six names gets an entry whenever its node list is non-null,
                // even if the list is empty; the lookups check for the empty case.
                m_DicSpecialItem[lstFind[i]] = lstSpecial;
            }

            // Eleven fixed slots: slots 0 to 5 take the names of measure types 151 to 156, then
            // slots 6 to 10 take types 0, 18, 20, 35 and 157. An id missing from the file leaves
            // an empty string in its slot.
            m_SecondAmpMeasureType = new string[11];
            for (int i = 0; i < 6; i++)
            {
                // For example, i = 0 reads measure type 151, and i = 5 reads measure type 156.
                m_SecondAmpMeasureType[i] = GetMeasureTypeName(151 + i);
            }
            // This runs after the MeasureType pass, which is why the names exist here. Slot 10
            // repeats the pattern with id 157 right after the 151 to 156 run.
            m_SecondAmpMeasureType[6] = GetMeasureTypeName(0);
            m_SecondAmpMeasureType[7] = GetMeasureTypeName(18);
            m_SecondAmpMeasureType[8] = GetMeasureTypeName(20);
            m_SecondAmpMeasureType[9] = GetMeasureTypeName(35);
            m_SecondAmpMeasureType[10] = GetMeasureTypeName(157);
        }

        /// <summary>
        /// 读取所有项
        /// </summary>
        /// <param name="vecFind"></param>
        /// <param name="rootNode"></param>
        /// <param name="mapItemValue"></param>
        private static void ReadItem(List<string> vecFind, XmlNode root,
            Dictionary<string, List<CItemValue>> mapItemValue)
        {
            XmlNodeList nodeList;
            XmlNode backDataNode;
            int count = vecFind.Count;
            int i = 0;
            for (; i < count; i++)
            {
                // Each tag name is queried directly under the root. Elements without both item and
                // value attributes are skipped silently, while a default attribute is optional.
                nodeList = root.SelectNodes(vecFind[i]);
                if (nodeList != null)
                {
                    List<CItemValue> itemList = new List<CItemValue>();
                    bool bDefault = false;
                    for (int j = 0; j < nodeList.Count; j++)
                    {
                        backDataNode = nodeList[j];
                        XmlNode nodeName = backDataNode.Attributes["item"];
                        XmlNode nodeValue = backDataNode.Attributes["value"];
                        XmlNode defaultNode = backDataNode.Attributes["default"];
                        if (nodeName != null && nodeValue != null)
                        {
                            CItemValue info = new CItemValue();
                            // Only the integer form of the value is kept, so items in these
                            // generic groups are matched by integer in GetItemString and by name
                            // in GetItemValue.
                            info.m_nValue = ExtFun.ToInt(nodeValue.InnerText);
                            info.m_strName = nodeName.InnerText;
                            if (defaultNode != null)
                            {
                                int nDefault = ExtFun.ToInt(defaultNode.InnerText);
                                if (nDefault == 1)
                                {
                                    info.m_bDefault = true;
                                    bDefault = true;
                                }
                            }

                            itemList.Add(info);
                        }
                    }

                    // The same default fallback as elsewhere: when no element has default equal to
                    // 1, the first kept item is marked.
                    if (itemList.Count != 0 && bDefault == false)
                    {
                        itemList[0].m_bDefault = true;
                    }

                    // Each key is overwritten on every load, and the table was cleared beforehand,
                    // so no stale list survives a reload.
                    mapItemValue[vecFind[i]] = itemList;
                }
            }
        }

        /// <summary>
        /// 获取换档位信息
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, BaseMeasureInfo> GetMeasureInfo()
        {
            // Returns the live cached dictionary, not a copy. Changes a caller makes to it alter
            // what every other query sees, and the next SetFilePath clears this same instance.
            return m_MeasureInfo;
        }

        /// <summary>
        /// 获取换档位类型
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, Meterage> GetMeterageInfo()
        {
            // Like GetMeasureInfo, this returns the live dictionary, which the next load clears
            // and refills in place.
            return m_Meterage;
        }

        //------接口-------
        /// <summary>
        /// 获取换档位名称
        /// </summary>
        /// <param name="measureType"></param>
        /// <returns></returns>
        public static bool GetParamName(int nParamID, out string strParamName)
        {
            // An unknown id sets the out value to an empty string and returns false.
            if (m_DicParamName.ContainsKey(nParamID))
            {
                strParamName = m_DicParamName[nParamID];
                return true;
            }
            else
                strParamName = "";

            return false;
        }

        /// <summary>
        /// 通过换档位名称获取ID
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static bool GetParamID(string strName, out int nParamID)
        {
            // A linear reverse search. If two ids share a name, the one reached first in
            // dictionary enumeration is returned. A miss sets 0 and returns false.
            foreach (KeyValuePair<int, string> it in m_DicParamName)
            {
                if (it.Value == strName)
                {
                    nParamID = it.Key;
                    return true;
                }
            }
            nParamID = 0;
            return false;
        }

        /// <summary>
        /// 获取换档位名称
        /// </summary>
        /// <param name="nMeasureType"></param>
        /// <returns></returns>
        public static string GetMeasureTypeName(int nMeasureType)
        {
            // An unknown measure type gives an empty string, which is also what fills
            // SecondAmpMeasureType slots for ids absent from the file.
            if (m_MeasureInfo.ContainsKey(nMeasureType) == false)
                return "";

            return m_MeasureInfo[nMeasureType].m_strName;
        }

        /// <summary>
        /// 通过换档位名称获取ID
        /// </summary>
        /// <param name="strMeasureName"></param>
        /// <returns></returns>
        public static bool GetMeasureTypeID(string strMeasureName, out int nMeasureTypeID)
        {
            // Finds the measure type id by exact, case-sensitive name. A miss sets the out value
            // to 0 and returns false.
            foreach (KeyValuePair<int, BaseMeasureInfo> it in m_MeasureInfo)
            {
                if (it.Value.m_strName == strMeasureName)
                {
                    nMeasureTypeID = it.Key;
                    return true;
                }
            }
            nMeasureTypeID = 0;
            return false;
        }

        /// <summary>
        /// 根据仪器类型与接口类型获取仪器类型名
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        /// <param name="nInterfaceType">接口类型，参考@M_CY</param>
        /// <returns></returns>
        public static string GetInstrumentName(int nInstrumentType, int nInterfaceType)
        {
            // An unknown instrument type gives an empty string.
            if (!m_DicInstrumentType.ContainsKey(nInstrumentType))
                return "";

            InstrInfo info = m_DicInstrumentType[nInstrumentType];
            // A per-interface name wins only when one was loaded for that exact interface. For
            // example, if type 5 has a name for interface 2 only, interface 2 returns that name
            // and interface 7 returns the default name.
            if (info.m_DicName == null || info.m_DicName.Count == 0 || !info.m_DicName.ContainsKey(nInterfaceType))
                return info.m_strDefaultName;

            return info.m_DicName[nInterfaceType];
        }

        /// <summary>
        /// 根据仪器类型判断是否存在Move命令
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        /// <param name="nInterfaceType">接口类型，参考@I_CY</param>
        /// <returns></returns>
        public static bool IsExistMoveInstr(int nInstrumentType, int nInterfaceType)
        {
            // Unknown instrument types report false.
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                return false;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];

            // With no per-interface Move map, or an empty one, the instrument-wide move flag
            // decides the answer.
            if (info.m_DicMove == null || info.m_DicMove.Count == 0)
            {
                return info.m_bMove;
            }

            if (info.m_DicMove.ContainsKey(nInterfaceType) == false)
                return info.m_bMove;

            // An interface listed in the map overrides the instrument-wide flag. For example,
            // move="1" with <Move item="4" value="0"/> gives false for interface 4 and true for
            // every other interface.
            return info.m_DicMove[nInterfaceType];
        }

        /// <summary>
        /// 得到插值功能是否启用
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <returns></returns>
        public static bool IsShowExtTrigKeepTime(int nInstrumentType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                return false;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];
            // Returns the extkeeptime flag, which is true only when that attribute parsed to 1.
            return info.m_bShowExtTrigKeepTime;
        }

        /// <summary>
        /// 得到是否采用配置文件的电压量程
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <returns></returns>
        public static bool IsUseIniVltRange(int nInstrumentType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                return false;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];
            // Returns the usecfgrange flag, which is true only when that attribute parsed to 1;
            // unknown types give false.
            return info.m_bUseIniVltRange;
        }

        /// <summary>
        /// 根据仪器类型判断是否存在Reback命令
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        /// <param name="nInterfaceType">接口类型，参考@I_CY</param>
        /// <returns></returns>
        public static bool IsExistRebackData(int nInstrumentType, int nInterfaceType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                return false;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];

            // Same override scheme as IsExistMoveInstr, using the BackData map and falling back to
            // the rebackdata flag.
            if (info.m_DicBackData == null || info.m_DicBackData.Count == 0)
            {
                return info.m_bRebackdata;
            }

            if (info.m_DicBackData.ContainsKey(nInterfaceType) == false)
                return info.m_bRebackdata;

            return info.m_DicBackData[nInterfaceType];
        }

        /// <summary>
        /// 根据仪器类型判断是否存在控制模块
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        /// <returns></returns>
        public static bool IsExistControl(int nInstrumentType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                return false;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];
            // Returns the existcontrol flag; an instrument without that attribute keeps whatever
            // InstrInfo starts with.
            return info.m_bControlInstr;
        }

        /// <summary>
        /// 根据仪器类型判断是否有桥压反馈类型选项
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        public static bool IsBridgeFeedback(int nInstrumentType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                // Unlike the other flag queries, an unknown instrument type reports true here.
                return true;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];
            return info.m_bBridgeFeedBack;
        }

        /// <summary>
        /// 得到对应仪器类型的多IP时每IP支持的最大个数
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        /// <returns></returns>
        public static int GetControlMaxCasePerIP(int nInstrumentType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                // An unknown type gives 1. A known type returns the stored count, which is 0 when
                // maxcase was present but not numeric.
                return 1;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];
            return info.m_MaxCasePerIP;
        }

        /// <summary>
        /// 根据仪器类型判断是否存在EDIT命令
        /// </summary>
        /// <param name="nInstrumentType">仪器类型，参考@I_CY</param>
        /// <param name="nInterfaceType">接口类型，参考@I_CY</param>
        public static bool IsExistEditMacID(int nInstrumentType, int nInterfaceType)
        {
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
            {
                return false;
            }

            InstrInfo info = m_DicInstrumentType[nInstrumentType];

            // Same override scheme as IsExistMoveInstr, using the EditID map and falling back to
            // the editid flag.
            if (info.m_DicEditID == null || info.m_DicEditID.Count == 0)
            {
                return info.m_bEditMacID;
            }

            if (info.m_DicEditID.ContainsKey(nInterfaceType) == false)
                return info.m_bEditMacID;

            return info.m_DicEditID[nInterfaceType];
        }

        /// <summary>
        /// 根据接口类型返回对应的名称
        /// </summary>
        /// <param name="nInterfaceType">接口类型，参考@I_CY</param>
        /// <returns></returns>
        public static string GetInterfaceName(int nInterfaceType)
        {
            // An unknown interface id gives an empty string.
            if (m_DicInterfaceType.ContainsKey(nInterfaceType) == false)
                return "";

            return m_DicInterfaceType[nInterfaceType];
        }

        /// <summary>
        /// 根据仪器类型索引图片名
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <returns></returns>
        public static string GetInstrumentImage(int nInstrumentType)
        {
            // An unknown type returns null, not an empty string as most other string getters here
            // do, so callers must check for null.
            if (m_DicInstrumentType.ContainsKey(nInstrumentType) == false)
                return null;

            InstrInfo insInfo = m_DicInstrumentType[nInstrumentType];

            return insInfo.m_strImageName;
        }


        //换档位类型列表
        public static string GetMeasureMeterageName(int nMeterageType)
        {
            // An unknown meterage id gives an empty string.
            if (m_Meterage.ContainsKey(nMeterageType) == false)
                return "";

            return m_Meterage[nMeterageType].m_strName;
        }


        //换档位类型列表
        public static int GetMeterageIDByName(string nMeterageName)
        {
            // Returns the first meterage whose name matches exactly. A miss returns 0, which
            // cannot be told apart from a meterage whose id is 0.
            foreach (KeyValuePair<int, Meterage> it in m_Meterage)
            {
                if (it.Value.m_strName == nMeterageName)
                {
                    return it.Key;
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取换档位类型列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> GetAllMeterage()
        {

            // Builds a new id-to-name map on each call, so a caller can modify it freely.
            Dictionary<int, string> dic = new Dictionary<int, string>();

            foreach (KeyValuePair<int, Meterage> it in m_Meterage)
            {
                dic[it.Key] = it.Value.m_strName;
            }

            return dic;
        }

        /// <summary>
        /// 获取换档位类型列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUnitByMeterage(int nMeterageType)
        {
            // Returns a new list, which is empty for an unknown meterage.
            List<string> lstMeterage = new List<string>();

            if (m_Meterage.ContainsKey(nMeterageType) == false)
                return lstMeterage;

            List<string> list = m_Meterage[nMeterageType].lstUnt;
            foreach (string str in list)
            {
                // Each stored unit is converted first, and then any "^2" becomes a superscript
                // two. For example, a converted "m/s^2" is returned as "m/s²".
                string sUnit = BaseChannel.CovertToCorrectUnit(str);
                if (sUnit.Contains("^2"))
                {
                    sUnit = sUnit.Replace("^2", "²");
                }
                lstMeterage.Add(sUnit);
            }
            return lstMeterage;
        }

        /// <summary>
        /// 获取换档位类型列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMeterageByMeasureType(int nMeasureType)
        {
            List<string> lstMeterage = new List<string>();

            if (m_MeasureInfo.ContainsKey(nMeasureType) == false)
                return lstMeterage;

            // The ids come from the measure type's AllowMeterage list, in file order.
            List<int> list = m_MeasureInfo[nMeasureType].lstMeterage;

            foreach (int n in list)
            {
                // An id with no Meterage entry adds an empty string instead of being skipped, so
                // positions here line up with GetMeterageIDByMeasureType.
                lstMeterage.Add(GetMeasureMeterageName(n));
            }

            return lstMeterage;
        }

        /// <summary>
        /// 获取换档位类型列表
        /// </summary>
        /// <returns></returns>
        public static List<int> GetMeterageIDByMeasureType(int nMeasureType)
        {
            List<int> lstMeterage = new List<int>();

            if (m_MeasureInfo.ContainsKey(nMeasureType) == false)
                return lstMeterage;

            List<int> list = m_MeasureInfo[nMeasureType].lstMeterage;

            // Copies the ids into a new list so callers cannot change the cached order.
            lstMeterage.AddRange(list);

            return lstMeterage;
        }

        /// <summary>
        /// 根据指定的换档位通过名称返回ID
        /// </summary>
        /// <param name="nMeasureType"></param>
        /// <param name="paramname"></param>
        /// <param name="nParamID"></param>
        /// <returns></returns>
        public static bool GetParamIDByName(int nMeasureType, string paramname, out int nParamID)
        {
            // The out value is 0 unless a parameter of this measure type has exactly this name.
            // The first match in file order wins.
            nParamID = 0;

            if (m_MeasureInfo.ContainsKey(nMeasureType))
            {
                List<MeasuerParam> list = m_MeasureInfo[nMeasureType].lstParam;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Name == paramname)
                    {
                        nParamID = list[i].ParamID;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 根据换档位ID返回名称
        /// </summary>
        /// <param name="nmeasuretype"></param>
        /// <param name="nParamID"></param>
        /// <param name="paramname"></param>
        /// <returns></returns>
        public static bool GetParamNameByID(int nMeasureType, int nParamID, out string paramname)
        {
            // The out value is an empty string unless a parameter with this id exists. With
            // duplicate ids, the first one in file order wins.
            paramname = "";

            if (m_MeasureInfo.ContainsKey(nMeasureType))
            {
                List<MeasuerParam> list = m_MeasureInfo[nMeasureType].lstParam;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].ParamID == nParamID)
                    {
                        paramname = list[i].Name;
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsExistParamID(int nMeasureType, int nParamID)
        {
            if (m_MeasureInfo.ContainsKey(nMeasureType) == false)
                return false;

            // Only the parameters declared under this measure type's Param elements are checked,
            // not the global EditParamName table.
            List<MeasuerParam> list = m_MeasureInfo[nMeasureType].lstParam;

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ParamID == nParamID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 根据换档类型，获取对应默认单位
        /// </summary>
        /// <param name="MeterageID"></param>
        /// <returns></returns>
        public static string GetDefaultUnit(int MeterageID)
        {
            string strUnit;
            if (m_Meterage.ContainsKey(MeterageID) == false)
                return "";

            // Converts the raw default unit and then turns "^2" into a superscript two, as
            // GetUnitByMeterage does, so both return matching text.
            strUnit = BaseChannel.CovertToCorrectUnit(m_Meterage[MeterageID].m_strDefUnit);

            if (strUnit.Contains("^2"))
            {
                strUnit = strUnit.Replace("^2", "²");
            }

            return strUnit;
        }

        /// <summary>
        /// 根据换档参数Index返回应激类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static bool GetChannelUseValue(string strParamValue)
        {
            // Uses the position of the name in the ChannelUse list rather than the item's numeric
            // value. For example, with items "A","B", "A" gives index 0 and true, and "B" gives
            // index 1 and false.
            List<string> vecParamList;

            GetChannelUseList(out vecParamList);

            int nParamIndex = GetParamIndex(vecParamList, strParamValue);
            if (nParamIndex == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取换档位类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetMeasureType(string strParamValue)
        {
            // Matches measure type names exactly and skips null entries. A miss returns 0, where
            // GetMeasureTypeID reports a miss through a bool instead.
            Dictionary<int, BaseMeasureInfo> dic = m_MeasureInfo;
            if (dic != null && dic.Count != 0)
            {
                foreach (int val in dic.Keys)
                {
                    BaseMeasureInfo pBsc = dic[val];
                    if (pBsc == null)
                        continue;
                    if (pBsc.m_strName == strParamValue)
                    {
                        return val;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取换档位量程类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetMeasureMeterage(string strParamValue)
        {
            Dictionary<int, Meterage> dic = m_Meterage;
            if (dic != null && dic.Count != 0)
            {
                foreach (int val in dic.Keys)
                {
                    Meterage pMg = dic[val];
                    // Meterage entries whose id is 0 are never matched, so a miss and an id-0 name
                    // both return 0.
                    if (pMg != null && pMg.m_nID != 0 && pMg.m_strName == strParamValue)
                    {
                        return val;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取换档位默认推荐的量程类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetMeasureTypeDefaultMeterage(int nMeasureType)
        {
            if (!m_MeasureInfo.ContainsKey(nMeasureType))
                return 0;

            BaseMeasureInfo pBm = m_MeasureInfo[nMeasureType];
            if (pBm == null)
                return 0;

            // Returns the default attribute read for this measure type, or 0 when the type is
            // unknown.
            return pBm.m_nDefMeterageID;
        }


        /// <summary>
        /// 获得某个换档类型下支持的量程数目
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetMeasureTypeMeterageCount(int nMeasureType)
        {

            if (!m_MeasureInfo.ContainsKey(nMeasureType))
                return 0;

            BaseMeasureInfo pBm = m_MeasureInfo[nMeasureType];

            // Counts the allowed meterage ids, including any duplicates listed in the file.
            return pBm.lstMeterage.Count;
        }

        /// <summary>
        /// 获得某个换档类型下支持的量程类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetMeasureTypeMeterage(int nMeasureType, int nIndex)
        {

            if (!m_MeasureInfo.ContainsKey(nMeasureType))
                return 0;

            BaseMeasureInfo pBm = m_MeasureInfo[nMeasureType];
            // An index outside the list returns 0. For example, with allowed ids {3,5}, index 1
            // gives 5 and index 2 gives 0.
            if (nIndex < 0 || nIndex >= pBm.lstMeterage.Count)
                return 0;

            return pBm.lstMeterage[nIndex];
        }

        /// <summary>
        /// 获取某个量程类型对应的默认单位
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static string GetUnitBaseMeterage(int nGroupType)
        {
            if (!m_Meterage.ContainsKey(nGroupType))
                return "";

            Meterage pMc = m_Meterage[nGroupType];

            // Returns the raw default unit, without the conversion or superscript replacement that
            // GetDefaultUnit applies.
            return pMc.m_strDefUnit;
        }

        public static bool GetMeterageBaseUnit(string strUnit, ref int nMeterageType)
        {
            // The ref value is reset to 0 before searching, so a miss leaves 0 rather than the
            // caller's input.
            nMeterageType = 0;

            if (m_Meterage == null)
                return false;

            List<string> lstUnit;

            foreach (int nkey in m_Meterage.Keys)
            {
                Meterage meterage = m_Meterage[nkey];
                if (meterage == null)
                    continue;
                lstUnit = meterage.lstUnt;
                if (lstUnit == null || lstUnit.Count == 0)
                    continue;
                if (meterage.m_nID == 0)
                    continue;
                // Compares against the raw, unconverted unit strings with exact matching, and
                // skips meterages with id 0 or no units. The first match in dictionary enumeration
                // wins.
                if (lstUnit.Contains(strUnit))
                {
                    nMeterageType = nkey;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据换档参数Index返回采样频率类趋势
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetAntiFilterValue(string strParamValue)
        {
            // A name not found in the AntiFilter group returns 0, as every GetItemValue wrapper
            // does.
            return GetItemValue("AntiFilter", strParamValue);
        }

        /// <summary>
        /// 根据换档参数值返回触发应激类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetTrigUseValue(string strParamValue)
        {
            return GetItemValue("TriggerUse", strParamValue);
        }

        /// <summary>
        /// 根据触发电平名称返回触发电平值
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static float GetTrigLevelValue(string strParamValue)
        {
            int i = 0;
            // A linear search over the trigger levels by exact name.
            for (; i < lstTrig.Count; i++)
            {
                if (lstTrig[i].m_strName == strParamValue)
                    break;
            }

            // A name not found gives 1.0 rather than 0.
            if (i >= lstTrig.Count)
                return 1f;

            return lstTrig[i].m_fltValue;
        }

        /// <summary>
        /// 根据换档参数Index返回触发极性系数
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetTrigPolarityValue(string strParamValue)
        {
            return 0;
        }

        /// <summary>
        /// 根据换档参数Index返回校准系数类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetCalibartionUseValue(string strParamValue, int nSelectIndex)
        {
            int nParamIndex;

            switch (nSelectIndex)
            {
                case 0:
                    // Maps selection index 0 to 1 and every other index to 0; the string argument
                    // is not read.
                    nParamIndex = 1;
                    break;
                default:
                    nParamIndex = 0;
                    break;
            }
            return nParamIndex;
        }

        /// <summary>
        /// 根据换档参数Index返回力显示类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetStrainShowValue(string strParamValue)
        {
            return GetItemValue("StrainType", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回波形类型参专用
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetWaveTypeValue(string strParamValue)
        {
            return GetItemValue("WaveType", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回桥路类型参数
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetBridgeTypeValue(string strParamValue)
        {
            return GetItemValue("BridgeTypeName", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回桥路类型参数专用体外应变时
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetBridgeTypeValueBT(string strParamValue)
        {
            return GetItemValue("BridgeTypeM", strParamValue);
        }

        /// <summary>
        /// 根据仪器类型返回平衡百分比
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <returns></returns>
        public static int GetBalanceValue(int nInstrumentType)
        {
            // Looks up the instrument id as text in the BalancePercent items. For example, an item
            // named "12" with value 30 gives 30 for type 12, while a missing name gives 0 and is
            // turned into 50.
            int value = GetItemValue("BalancePercent", nInstrumentType.ToString());
            if (value == 0)
            {
                value = 50; // 如果没有设置就当作 50% 处理
            }
            return value;
        }

        /// <summary>
        /// 根据仪器类型返回默认的桥路类型
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <returns></returns>
        public static int GetDefaultBridgeType(int nInstrumentType)
        {
            // Returns 0 when the BridgeType special group was never loaded or holds no groups.
            if (!m_DicSpecialItem.ContainsKey("BridgeType"))
                return 0;

            List<CSpecialItem> list = m_DicSpecialItem["BridgeType"];
            if (list == null || list.Count == 0)
                return 0;

            bool bExist = false;
            int i, j, k;
            k = 0;
            // Picks a group: the first one whose SupportInstrID list contains the type, otherwise
            // the last group marked default. For example, with G0 (default, ids 1,2) and G1 (ids
            // 7), type 7 picks G1 and type 9 picks G0.
            for (i = 0; i < list.Count; i++)
            {
                if (list[i].m_bDefault)
                    k = i;

                for (j = 0; j < list[i].m_vecSupportID.Count; j++)
                {
                    if (list[i].m_vecSupportID[j] == nInstrumentType)
                    {
                        bExist = true;
                        k = i;
                        break;
                    }
                }

                if (bExist)
                    break;
            }

            // Returns the chosen group's first item marked default, and otherwise the first item's
            // value.
            for (j = 0; j < list[k].m_vecItem.Count; j++)
            {
                if (list[k].m_vecItem[j].m_bDefault)
                    return list[k].m_vecItem[j].m_nValue;
            }

            if (list[k].m_vecItem.Count == 0)
                return 0;

            return list[k].m_vecItem[0].m_nValue;
        }

        /// <summary>
        /// 根据仪器类型返回体外应变默认的桥路类型
        /// </summary>
        public static int GetDefaultBridgeTypeBT(int nInstrumentType)
        {
            // Same selection as GetDefaultBridgeType, but a missing or empty BridgeTypeBT group or
            // item list gives 3 instead of 0.
            if (!m_DicSpecialItem.ContainsKey("BridgeTypeBT"))
                return 3;

            List<CSpecialItem> list = m_DicSpecialItem["BridgeTypeBT"];
            if (list == null || list.Count == 0)
                return 3;

            bool bExist = false;
            int i, j, k;
            k = 0;
            for (i = 0; i < list.Count; i++)
            {
                if (list[i].m_bDefault)
                    k = i;

                for (j = 0; j < list[i].m_vecSupportID.Count; j++)
                {
                    if (list[i].m_vecSupportID[j] == nInstrumentType)
                    {
                        bExist = true;
                        k = i;
                        break;
                    }
                }

                if (bExist)
                    break;
            }

            for (j = 0; j < list[k].m_vecItem.Count; j++)
            {
                if (list[k].m_vecItem[j].m_bDefault)
                    return list[k].m_vecItem[j].m_nValue;
            }

            if (list[k].m_vecItem.Count == 0)
                return 3;

            return list[k].m_vecItem[0].m_nValue;
        }

        /// <summary>
        /// 根据换档参数Index返回桥路模式
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetBridgeModeValue(string strParamValue)
        {
            return GetItemValue("BridgeMode", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回铂热电阻参数
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetPtValue(int nInstrumentType, string strParamValue)
        {
            // PtType values depend on the instrument, so this goes through the special-item
            // lookup, and an unmatched name returns 0.
            return GetSpecialItemValue(nInstrumentType, "PtType", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回热电偶类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetThermoTypeValue(string strParamValue)
        {
            return GetItemValue("ThermoType", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回积分类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetIntegralType(string strParamValue)
        {
            return GetItemValue("Integral", strParamValue);

        }

        /// <summary>
        /// 根据热流积分方式返回积分类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetHeatIntergralType(string strParamValue)
        {
            return GetItemValue("HeatFlowIntegral", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回热电偶参数
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetThermoType(string strParamValue)
        {
            return GetItemValue("ThermoType", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回隔离类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetSolateType(string strParamValue)
        {
            return GetItemValue("Solate", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回通道滤波类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetFilterType(string strParamValue)
        {
            // A name not found in the Filter group returns 0.
            return GetItemValue("Filter", strParamValue);
        }

        /// <summary>
        /// 根据换档参数Index返回波形类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static int GetWaveFormType(int nInstrumentType, string strParamValue)
        {
            // WaveForm values depend on the instrument, so the name is resolved inside the group
            // chosen for nInstrumentType.
            return GetSpecialItemValue(nInstrumentType, "WaveForm", strParamValue);
        }

        /// <summary>
        /// 通过名称获取采样幅值
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetSaoAmpType(string strParamValue)
        {
            return GetItemValue("WaveSaoType", strParamValue);
        }

        /// <summary>
        /// 根据名称获取CAN波特率数字
        /// </summary>
        /// <returns></returns>
        public static int GetCANBaudrate(string strParamValue)
        {
            return GetItemValue("CANBaudrate", strParamValue);
        }

        /// <summary>
        /// 得到压力传感器类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetPressSensorType(string strParamValue)
        {
            return GetItemValue("PressSensorType", strParamValue);
        }

        /// <summary>
        /// 得到热流传感器类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetHeatSensorType(string strParamValue)
        {
            return GetItemValue("HeatSensorType", strParamValue);
        }

        public static int GetWidthFreqType(string strParamValue)
        {
            return GetItemValue("WithFreq", strParamValue);
        }

        public static int GetShowMVType(string strParamValue)
        {
            return GetItemValue("ShowMV", strParamValue);
        }

        public static int GetStaticRenneliaShowType(string strParamValue)
        {
            return GetItemValue("StaticRenneliaShowType", strParamValue);
        }

        /// <summary>
        /// 获得通道模块类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetChannelCoreType(string strParamValue)
        {
            return GetItemValue("ChannelCoreType", strParamValue);
        }

        public static int GetElectrodeType(string strParamValue)
        {
            return GetItemValue("ElectrodeType", strParamValue);
        }

        public static int GetElectrolyticCellType(string strParamValue)
        {
            return GetItemValue("ElectrolyticCellType", strParamValue);
        }

        public static int GetElectrolyticCellOnOff(int nExperimentType, string strParamValue)
        {
            // The experiment type is matched against the SupportInstrID entries of the
            // ElectrolyticCellOnOffSpecial groups.
            return GetSpecialItemValue(nExperimentType, "ElectrolyticCellOnOff", strParamValue);
        }

        public static int GetECPolarityType(string strParamValue)
        {
            return GetItemValue("ECPolarityType", strParamValue);
        }

        public static int GetECReactiveType(string strParamValue)
        {
            return GetItemValue("ECReactive", strParamValue);
        }

        public static int GetECWaveDirectiostrParamValue(string strParamValue)
        {
            return GetItemValue("ECWaveDirection", strParamValue);
        }

        public static int GetECPlusDegreeValue(string strParamValue)
        {
            return GetItemValue("ECPlusDegree", strParamValue);
        }

        public static int GetECWaveDCType(string strParamValue)
        {
            return GetItemValue("ECWaveDCType", strParamValue);
        }

        public static int GetECWaveSignalSourceType(string strParamValue)
        {
            return GetItemValue("ECWaveSignalSource", strParamValue);
        }

        public static int GetECPotentialVSType(string strParamValue)
        {
            return GetItemValue("ECPotentialVS", strParamValue);
        }

        public static int GetCoiefModifyType(string strParamValue)
        {
            return GetItemValue("CoiefModify", strParamValue);
        }

        public static bool GetFilterCoief(int nInstrumentType, float fltSampleFreq, string strFilter, List<double> vecACoief, List<double> vecBCoief, ref int nDelCount)
        {
            return false;
        }

        /// <summary>
        /// 根据参数索引获取应激类型
        /// </summary>
        /// <param name="nUsedFlag"></param>
        /// <returns></returns>
        public static string GetChannelUse(int nUsedFlag)
        {
            // Looks up the ChannelUse name for a numeric value, giving an empty string when no
            // item has that value.
            return GetItemString("ChannelUse", nUsedFlag);
        }


        /// <summary>
        /// 根据名称获取应激类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetChannelUse(string name)
        {
            // Looks up by name in ChannelUse and returns the item's stored value, unlike
            // GetChannelUseValue, which uses list position.
            return GetItemValue("ChannelUse", name);
        }

        /// <summary>
        /// 根据参数索引获取抗混滤波
        /// </summary>
        /// <param name="nAntiFilter"></param>
        /// <returns></returns>
        public static string GetAntiFilter(int nAntiFilter)
        {
            return GetItemString("AntiFilter", nAntiFilter);
        }

        //根据名称获取抗混滤波
        public static int GetAntiFilter(string name)
        {
            return GetItemValue("AntiFilter", name);
        }

        /// <summary>
        /// 根据参数索引获取触发类型
        /// </summary>
        /// <param name="nTrigUse"></param>
        /// <returns></returns>
        public static string GetTrigUse(int nTrigUse)
        {
            return GetItemString("TriggerUse", nTrigUse);
        }

        /// <summary>
        /// 根据参数索引获取校准系数类型
        /// </summary>
        /// <param name="nCalUse"></param>
        /// <returns></returns>
        public string GetCalibrationUse(int nCalUse)
        {
            return GetItemString("calibrationUse", nCalUse);
        }

        /// <summary>
        /// 根据参数索引获取力的显示类型
        /// </summary>
        /// <param name="nShowType"></param>
        /// <returns></returns>
        public static string GetStrainShowType(int nShowType)
        {
            return GetItemString("StrainType", nShowType);
        }

        /// <summary>
        /// 根据换档参数Index返回波形类型
        /// </summary>
        /// <param name="nShowType"></param>
        /// <returns></returns>
        public static string GetWaveType(int nShowType)
        {
            return GetItemString("WaveType", nShowType);
        }

        /// <summary>
        /// 根据参数索引获取桥压反馈电压
        /// </summary>
        /// <param name="nBridgeVoltageMode"></param>
        /// <returns></returns>
        public static string GetBridgeMode(int nBridgeVoltageMode)
        {
            return GetItemString("BridgeMode", nBridgeVoltageMode);
        }

        /// <summary>
        /// 根据参数索引获取铂热电阻类型
        /// </summary>
        /// <param name="nPtType"></param>
        /// <returns></returns>
        public static string GetPtType(int nInstrumentType, int nPtType)
        {
            // Resolves the PtType name within the group chosen for this instrument; the same value
            // can map to different names for different instruments.
            return GetSpecialItemString(nInstrumentType, "PtType", nPtType);
        }

        /// <summary>
        /// 根据参数索引PT来去线制类型
        /// </summary>
        /// <param name="nLinkType"></param>
        /// <returns></returns>
        public static string GetPtLinkType(int nLinkType)
        {
            return GetItemString("LinkType", nLinkType);
        }

        public static int GetPtType(int nInstrumentType, string name)
        {
            return GetSpecialItemValue(nInstrumentType, "PtType", name);
        }

        public static int GetPtLinkType(string name)
        {
            return GetItemValue("LinkType", name);
        }

        /// <summary>
        /// 根据参数索引获取热电偶类型
        /// </summary>
        /// <param name="nThermoType"></param>
        /// <returns></returns>
        public static string GetThermoType(int nThermoType)
        {
            return GetItemString("ThermoType", nThermoType);
        }

        /// <summary>
        /// 根据积分方式参数索引获取积分方式类型
        /// </summary>
        /// <param name="nIntegralType"></param>
        /// <returns></returns>
        public static string GetIntegralName(int nIntegralType)
        {
            return GetItemString("Integral", nIntegralType);

        }

        /// <summary>
        /// 根据热流积分方式返回积分类型名称
        /// </summary>
        /// <param name="nIntegralType"></param>
        /// <returns></returns>
        public static string GetHeatIntegralName(int nIntegralType)
        {
            return GetItemString("HeatFlowIntegral", nIntegralType);
        }

        /// <summary>
        /// 根据桥路类型参数索引获取桥路类型
        /// </summary>
        /// <param name="nBridgeType"></param>
        /// <returns></returns>
        public static string GetBridgeName(int nBridgeType)
        {
            // Names come from the generic BridgeTypeName items, not from the per-instrument
            // BridgeType special groups.
            return GetItemString("BridgeTypeName", nBridgeType);
        }

        /// <summary>
        /// 根据桥路类型参数索引获取桥路类型专用体外应变
        /// </summary>
        /// <param name="nBridgeType"></param>
        /// <returns></returns>
        public static string GetBridgeNameBT(int nBridgeType)
        {
            return GetItemString("BridgeTypeM", nBridgeType);
        }

        /// <summary>
        /// 根据隔离类型参数索引获取隔离类型
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        public static string GetSolateType(int nType)
        {
            return GetItemString("Solate", nType);

        }

        /// <summary>
        /// 根据系数类型参数索引系数类型
        /// </summary>
        /// <param name="nCoiefType"></param>
        /// <returns></returns>
        public static string GetCoiefType(int nCoiefType)
        {
            return GetItemString("CoiefType", nCoiefType);
        }

        public static int GetCoiefType(string name)
        {
            return GetItemValue("CoiefType", name);
        }

        /// <summary>
        /// 滤波类型参数索引系数类型
        /// </summary>
        /// <param name="nFilterType"></param>
        /// <returns></returns>
        public static string GetFilterType(int nFilterType)
        {
            return GetItemString("Filter", nFilterType);
        }

        /// <summary>
        /// 根据换档参数Index返回波形类型
        /// </summary>
        /// <param name="nParamIndex"></param>
        /// <returns></returns>
        public static string GetWaveForm(int nInstrumentType, int nWaveForm)
        {
            // Resolves the waveform name within the WaveForm group chosen for this instrument.
            return GetSpecialItemString(nInstrumentType, "WaveForm", nWaveForm);
        }

        /// <summary>
        /// 根据参数索引获取采样幅值类型
        /// </summary>
        /// <returns></returns>
        public static string GetWaveSaoType(int nWaveSaoType)
        {
            return GetItemString("WaveSaoType", nWaveSaoType);
        }


        /// <summary>
        /// 根据参数索引获取CAN通讯的波特率数字
        /// </summary>
        /// <param name="nBaudrate"></param>
        /// <returns></returns>
        public static string GetCANBaudrateName(int nBaudrate)
        {
            return GetItemString("CANBaudrate", nBaudrate);
        }

        /// <summary>
        /// 得到压力传感器类型名称
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        public static string GetPressSensorTypeName(int nType)
        {
            return GetItemString("PressSensorType", nType);
        }

        /// <summary>
        /// 得到热流传感器类型名称
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        public string GetHeatSensorTypeName(int nType)
        {
            return GetItemString("HeatSensorType", nType);
        }

        public static string GetWidthFreqTypeName(int nType)
        {
            return GetItemString("WithFreq", nType);
        }

        public static string GetShowMVTypeName(int nType)
        {
            return GetItemString("ShowMV", nType);
        }

        public static string GetStaticRenneliaShowTypeName(int nType)
        {
            return GetItemString("StaticRenneliaShowType", nType);
        }

        /// <summary>
        /// 获得通道模块类型名称
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        public static string GetChannelCoreTypeName(int nType)
        {
            return GetItemString("ChannelCoreType", nType);
        }

        public static string GetElectrodeTypeName(int nType)
        {
            return GetItemString("ElectrodeType", nType);
        }

        public static string GetElectrolyticCellTypeName(int nType)
        {
            return GetItemString("ElectrolyticCellType", nType);
        }

        public static string GetElectrolyticCellOnOffName(int nExperimentType, int nType)
        {
            // Resolves the on/off name within the ElectrolyticCellOnOff group chosen for the
            // experiment type.
            return GetSpecialItemString(nExperimentType, "ElectrolyticCellOnOff", nType);
        }

        public static string GetECPolarityTypeName(int nType)
        {
            return GetItemString("ECPolarityType", nType);
        }

        public static string GetECReactiveTypeName(int nType)
        {
            return GetItemString("ECReactive", nType);
        }

        public static string GetECWaveDirectionTypeName(int nType)
        {
            return GetItemString("ECWaveDirection", nType);
        }

        public static string GetECPlusDegreeName(int nType)
        {
            return GetItemString("ECPlusDegree", nType);
        }

        public static string GetECWaveDCTypeName(int nType)
        {
            return GetItemString("ECWaveDCType", nType);
        }

        public static string GetECWaveSignalSourceName(int nType)
        {
            return GetItemString("ECWaveSignalSource", nType);
        }

        public static string GetECPotentialVSName(int nType)
        {
            return GetItemString("ECPotentialVS", nType);
        }

        public static string GetCoiefModifyName(int nType)
        {
            return GetItemString("CoiefModify", nType);
        }

        /// <summary>
        /// 获取应激类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetChannelUseList(out List<string> vecParamList)
        {
            // Names are returned in file order, which is the order GetChannelUseValue's index
            // refers to.
            GetItemList("ChannelUse", out vecParamList);
        }

        /// <summary>
        /// 获取抗混滤波列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetAntiFilterUseList(out List<string> vecParamList)
        {
            GetItemList("AntiFilter", out vecParamList);
        }

        /// <summary>
        /// 获取触发类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetTrigUseList(out List<string> vecParamList)
        {
            GetItemList("TriggerUse", out vecParamList);
        }

        /// <summary>
        /// 获取触发幅值列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetTriggerValueList(out List<string> vecParamList)
        {
            // Returns trigger level names in file order as a new list; it is empty before any
            // TriggerParameter section has been read.
            vecParamList = new List<string>();
            for (int i = 0; i < lstTrig.Count; i++)
                vecParamList.Add(lstTrig[i].m_strName);
        }

        public static void GetTriggerModeList(List<string> vecParamList)
        {
        }

        /// <summary>
        /// 获取校准系数列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetCalibrationUseList(out List<string> vecParamList)
        {
            GetItemList("calibrationUse", out vecParamList);
        }

        /// <summary>
        /// 获取力的显示类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetStrainShowList(out List<string> vecParamList)
        {
            GetItemList("StrainType", out vecParamList);
        }

        public static void GetBridgeTypeList(int nInstrumentType, out List<string> vecParamList)
        {
            // Lists the item names of the BridgeType group chosen for this instrument, or an empty
            // list when the group is absent.
            GetSpecialItemList(nInstrumentType, "BridgeType", out vecParamList);
        }

        /// <summary>
        /// 获取波形类型专用
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetWaveFormList(int nInstrumentType, out List<string> vecParamList)
        {
            GetSpecialItemList(nInstrumentType, "WaveForm", out vecParamList);
        }

        /// <summary>
        /// 获取桥路类型列表专用体外应变
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetBridgeTypeList_BT(int nInstrumentType, out List<string> vecParamList)
        {
            GetSpecialItemList(nInstrumentType, "BridgeTypeBT", out vecParamList);
        }


        /// <summary>
        /// 获取桥压反馈电压列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetBridgeModeList(out List<string> vecParamList)
        {
            GetItemList("BridgeMode", out vecParamList);
        }

        /// <summary>
        /// 获取铂热电阻类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetPtTypeList(int nInstrumentType, out List<string> vecParamList)
        {
            GetSpecialItemList(nInstrumentType, "PtType", out vecParamList);
        }

        /// <summary>
        /// 获取热电偶类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetThermoTypeList(out List<string> vecParamList)
        {
            GetItemList("ThermoType", out vecParamList);
        }

        /// <summary>
        /// 获取单位列表
        /// </summary>
        /// <param name="vecParamList"></param>
        /// <returns></returns>
        public static void GetUnitList(List<string> vecParamList)
        {
            if (vecParamList == null)
                return;
            // Clears the caller's list and copies the units into it. A null list is ignored, and
            // the cached list itself is never handed out.
            vecParamList.Clear();
            if (m_lstUnit != null && m_lstUnit.Count > 0)
            {
                foreach (string s in m_lstUnit)
                {
                    vecParamList.Add(s);
                }
            }
        }

        /// <summary>
        /// 获取隔离类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public void GetSolateTypeList(out List<string> vecParamList)
        {
            GetItemList("Solate", out vecParamList);
        }

        /// <summary>
        /// 获取滤波类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetFilterTypeList(out List<string> vecParamList)
        {
            GetItemList("Filter", out vecParamList);
        }

        /// <summary>
        /// 获取采样幅值列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetWaveSaoTypeList(out List<string> vecParamList)
        {
            GetItemList("WaveSaoType", out vecParamList);
        }

        /// <summary>
        /// 获取CAN波特率列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetCANBaudrateList(out List<string> vecParamList)
        {
            GetItemList("CANBaudrate", out vecParamList);
        }

        /// <summary>
        /// 获取压力传感器类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetPressSensorTypeList(out List<string> vecParamList)
        {
            GetItemList("PressSensorType", out vecParamList);
        }

        /// <summary>
        /// 获取热流传感器类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetHeatSensorTypeList(out List<string> vecParamList)
        {
            GetItemList("HeatSensorType", out vecParamList);
        }

        /// <summary>
        /// 获取视频帧频列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetVideoFrame(out List<string> vecParamList)
        {
            GetItemList("VideoFrame", out vecParamList);
        }

        /// <summary>
        /// 获取视频阙值列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetVideoRect(int nVideoType, out List<string> vecParamList)
        {
            // Builds keys "VideoRect0" to "VideoRect3". Only those four were read at load, so any
            // other number gives an empty list.
            string scp = string.Format("VideoRect{0}", nVideoType);
            GetItemList(scp, out vecParamList);
        }

        /// <summary>
        /// 获取显示频宽类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetWidthFreq(out List<string> vecParamList)
        {
            GetItemList("WithFreq", out vecParamList);
        }

        /// <summary>
        /// 获取显示mV类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetShowMV(out List<string> vecParamList)
        {
            GetItemList("ShowMV", out vecParamList);
        }

        public static void GetStaticRenneliaShowTypeList(out List<string> vecParamList)
        {
            GetItemList("StaticRenneliaShowType", out vecParamList);
        }

        /// <summary>
        /// 获取模块类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetChannelCoreTYpeList(out List<string> vecParamList)
        {
            GetItemList("ChannelCoreType", out vecParamList);
        }

        public static void GetElectrodeTypeList(out List<string> vecParamList)
        {
            GetItemList("ElectrodeType", out vecParamList);
        }

        public static void GetElectrolyticCellTypeList(out List<string> vecParamList)
        {
            GetItemList("ElectrolyticCellType", out vecParamList);
        }

        public static void GetElectrolyticCellOnOffList(int nExperimentType, out List<string> vecParamList)
        {
            GetSpecialItemList(nExperimentType, "ElectrolyticCellOnOff", out vecParamList);
        }

        public static void GetECPolarityTypeList(out List<string> vecParamList)
        {
            GetItemList("ECPolarityType", out vecParamList);
        }

        public static void GetECReactiveTypeList(out List<string> vecParamList)
        {
            GetItemList("ECReactive", out vecParamList);
        }

        public static void GetECWaveDirectionTypeList(out List<string> vecParamList)
        {
            GetItemList("ECWaveDirection", out vecParamList);
        }

        public static void GetECPlusDegreeList(out List<string> vecParamList)
        {
            GetItemList("ECPlusDegree", out vecParamList);
        }

        /// <summary>
        /// 根据名称返回秒转时间间隔类型
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetPulseExChange(string strParamValue)
        {
            return GetItemValue("SigChange", strParamValue);
        }

        /// <summary>
        /// 根据名称返回信号模式
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetPulseSignalMode(string strParamValue)
        {
            return GetItemValue("SigMode", strParamValue);
        }

        /// <summary>
        /// 根据名称返回倍频程参数
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetPulseXMode(string strParamValue)
        {
            return GetItemValue("OctaveMulti", strParamValue);
        }

        /// <summary>
        /// 根据名称返回复位方式
        /// </summary>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public static int GetPulseResetMode(string strParamValue)
        {
            return GetItemValue("ResetMode", strParamValue);
        }

        public static void GetGetECPotentialVS(out List<string> lst)
        {
            GetItemList("ECPotentialVS", out lst);
        }

        public static void GetECWaveSignalSource(out List<string> lst)
        {
            GetItemList("ECWaveSignalSource", out lst);
        }

        public static void GetECWaveDCType(out List<string> lst)
        {
            GetItemList("ECWaveDCType", out lst);
        }

        public static int GetECPotentialVS(string strParamValue)
        {
            return GetItemValue("ECPotentialVS", strParamValue);
        }

        /// <summary>
        /// 获取秒转时间间隔类型列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetPulseExChangeList(out List<string> vecParamList)
        {
            GetItemList("SigChange", out vecParamList);
        }

        /// <summary>
        /// 获取信号模式列表
        /// </summary>
        /// <param name="vecParamList"></param>
        public static void GetPulseSignalModeList(out List<string> vecParamList)
        {
            GetItemList("SigMode", out vecParamList);
        }

        /// <summary>
        /// 获取倍频程参数列表
        /// </summary>
        /// <returns></returns>
        public static void GetPulseXModeList(out List<string> vecParamList)
        {
            GetItemList("OctaveMulti", out vecParamList);
        }

        /// <summary>
        /// 获取复位方式列表
        /// </summary>
        /// <returns></returns>
        public static void GetPulseResetModeList(out List<string> vecParamList)
        {
            GetItemList("ResetMode", out vecParamList);
        }

        /// <summary>
        /// 根据索引返回秒转时间间隔类型名称
        /// </summary>
        /// <param name="nExChange"></param>
        /// <returns></returns>
        public static string GetPulseExChangeName(int nExChange)
        {
            return GetItemString("SigChange", nExChange);
        }

        /// <summary>
        /// 根据索引返回信号模式名称
        /// </summary>
        /// <param name="nSignalMode"></param>
        /// <returns></returns>
        public static string GetPulseSignalModeName(int nSignalMode)
        {
            return GetItemString("SigMode", nSignalMode);
        }

        /// <summary>
        /// 得到倍频程参数
        /// </summary>
        /// <param name="nXMode"></param>
        /// <returns></returns>
        public static string GetPulseXModeName(int nXMode)
        {
            return GetItemString("OctaveMulti", nXMode);
        }

        /// <summary>
        /// 得到复位参数
        /// </summary>
        /// <param name="nResetMode"></param>
        /// <returns></returns>
        public static string GetPulseResetModeName(int nResetMode)
        {
            return GetItemString("ResetMode", nResetMode);
        }

        //----------------------------------------------------------
        /// <summary>
        /// 通过名称查询索引
        /// </summary>
        /// <param name="vecParamList"></param>
        /// <param name="strParam"></param>
        /// <returns></returns>
        protected static int GetParamIndex(List<string> vecParamList, string strParam)
        {
            int nIndex = 0;
            // Returns the position of the first exact match, or 0 when the loop finds none.
            for (int i = 0; i < vecParamList.Count; i++)
            {
                if (vecParamList[i] == strParam)
                {
                    nIndex = i;
                    break;
                }
            }

            return nIndex;
        }

        /// <summary>
        /// 通过索引查询名称
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        protected static string GetItemString(string key, int nValue)
        {
            List<CItemValue> lstValue;
            // Returns the name of the first item in the group whose integer value matches. An
            // unknown key or value gives an empty string.
            if (m_DicItemValue.ContainsKey(key))
            {
                lstValue = m_DicItemValue[key];
                for (int i = 0; i < lstValue.Count; i++)
                {
                    if (lstValue[i].m_nValue == nValue)
                    {
                        return lstValue[i].m_strName;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// 通过名称查询索引
        /// </summary>
        /// <param name="key"></param>
        /// <param name="strItem"></param>
        /// <returns></returns>
        protected static int GetItemValue(string key, string strItem)
        {
            List<CItemValue> lstValue;
            // Returns the value of the first item whose name matches exactly. An unknown key or
            // name gives 0.
            if (m_DicItemValue.ContainsKey(key))
            {
                lstValue = m_DicItemValue[key];
                for (int i = 0; i < lstValue.Count; i++)
                {
                    if (lstValue[i].m_strName == strItem)
                    {
                        return lstValue[i].m_nValue;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 通过索引查询名称列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="vecParamList"></param>
        /// <returns></returns>
        protected static void GetItemList(string key, out List<string> vecParamList)
        {
            List<CItemValue> lstValue;
            // The out list is never null: it holds the group's names in file order, or nothing
            // when the key was not loaded.
            if (m_DicItemValue.ContainsKey(key))
            {
                vecParamList = new List<string>();
                lstValue = m_DicItemValue[key];
                for (int i = 0; i < lstValue.Count; i++)
                {
                    vecParamList.Add(lstValue[i].m_strName);
                }

                return;
            }

            vecParamList = new List<string>();
        }

        /// <summary>
        /// 通过唯一的key索引查询名称
        /// </summary>
        /// <param name="key"></param>
        /// <param name="nValue"></param>
        /// <returns></returns>
        protected static string GetSpecialItemString(int nInstrumentType, string key, int nValue)
        {
            // Returns an empty string when the group name is unknown or has no groups.
            if (!m_DicSpecialItem.ContainsKey(key))
                return "";

            List<CSpecialItem> lstSpecialItem = m_DicSpecialItem[key];
            if (lstSpecialItem == null || lstSpecialItem.Count == 0)
                return "";

            bool bExist = false;
            int i, j, k;
            k = 0;
            // Group choice: stop at the first group whose SupportInstrID list contains the
            // instrument type. Without a match, k ends at the last group marked default, or 0.
            for (i = 0; i < lstSpecialItem.Count; i++)
            {
                if (lstSpecialItem[i].m_bDefault)
                    k = i;

                for (j = 0; j < lstSpecialItem[i].m_vecSupportID.Count; j++)
                {
                    if (lstSpecialItem[i].m_vecSupportID[j] == nInstrumentType)
                    {
                        bExist = true;
                        k = i;
                        break;
                    }
                }

                if (bExist)
                    break;
            }

            // Searches only the chosen group's items, so a value that exists only in another
            // instrument's group returns an empty string.
            for (j = 0; j < lstSpecialItem[k].m_vecItem.Count; j++)
            {
                if (lstSpecialItem[k].m_vecItem[j].m_nValue == nValue)
                {
                    return lstSpecialItem[k].m_vecItem[j].m_strName;
                }
            }

            return "";
        }

        /// <summary>
        /// 通过名称唯一的key查询索引
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="key"></param>
        /// <param name="strItem"></param>
        /// <returns></returns>
        protected static int GetSpecialItemValue(int nInstrumentType, string key, string strItem)
        {
            if (!m_DicSpecialItem.ContainsKey(key))
                return 0;

            List<CSpecialItem> lstSpecialItem = m_DicSpecialItem[key];
            if (lstSpecialItem == null || lstSpecialItem.Count == 0)
                return 0;

            bool bExist = false;
            int i, j, k;
            k = 0;
            // The same group choice as GetSpecialItemString: the first group listing the
            // instrument, otherwise the last default group.
            for (i = 0; i < lstSpecialItem.Count; i++)
            {
                if (lstSpecialItem[i].m_bDefault)
                    k = i;

                for (j = 0; j < lstSpecialItem[i].m_vecSupportID.Count; j++)
                {
                    if (lstSpecialItem[i].m_vecSupportID[j] == nInstrumentType)
                    {
                        bExist = true;
                        k = i;
                        break;
                    }
                }

                if (bExist)
                    break;
            }

            // Matches the name within the chosen group only, returning 0 on a miss.
            for (j = 0; j < lstSpecialItem[k].m_vecItem.Count; j++)
            {
                if (lstSpecialItem[k].m_vecItem[j].m_strName == strItem)
                {
                    return lstSpecialItem[k].m_vecItem[j].m_nValue;
                }
            }

            return 0;
        }

        /// <summary>
        /// 通过名称查询索引列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="key"></param>
        /// <param name="vecParamList"></param>
        /// <returns></returns>
        protected static void GetSpecialItemList(int nInstrumentType, string key, out List<string> vecParamList)
        {
            // The list is created before any check, so the out value is never null, even when the
            // key is unknown.
            vecParamList = new List<string>();

            if (!m_DicSpecialItem.ContainsKey(key))
                return;

            List<CSpecialItem> lstSpecialItem = m_DicSpecialItem[key];
            if (lstSpecialItem == null || lstSpecialItem.Count == 0)
                return;

            bool bExist = false;
            int i, j, k;
            k = 0;
            // Picks a group with the same rule, written with continue: the first group listing the
            // instrument, otherwise the last default group.
            for (i = 0; i < lstSpecialItem.Count; i++)
            {
                if (lstSpecialItem[i].m_bDefault)
                    k = i;

                for (j = 0; j < lstSpecialItem[i].m_vecSupportID.Count; j++)
                {
                    if (lstSpecialItem[i].m_vecSupportID[j] != nInstrumentType)
                        continue;

                    bExist = true;
                    k = i;
                    break;
                }

                if (bExist)
                    break;
            }

            // Copies the chosen group's item names in file order.
            for (j = 0; j < lstSpecialItem[k].m_vecItem.Count; j++)
                vecParamList.Add(lstSpecialItem[k].m_vecItem[j].m_strName);
        }

        /// <summary>
        /// 通过名称唯一的key查询索引列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="key"></param>
        /// <param name="vecParamList"></param>
        /// <returns></returns>
        protected static void GetSpecialItemList(int nInstrumentType, string key, List<CItemValue> vecParamList)
        {
            if (!m_DicSpecialItem.ContainsKey(key))
                return;

            List<CSpecialItem> lstSpecialItem = m_DicSpecialItem[key];
            if (lstSpecialItem == null || lstSpecialItem.Count == 0)
                return;

            bool bExist = false;
            int i = 0, k = 0;
            // Same selection rule as the other special-item lookups.
            for (i = 0; i < lstSpecialItem.Count; i++)
            {
                if (lstSpecialItem[i].m_bDefault)
                {
                    k = i;
                }

                for (int j = 0; j < lstSpecialItem[i].m_vecSupportID.Count; j++)
                {
                    if (lstSpecialItem[i].m_vecSupportID[j] == nInstrumentType)
                    {
                        bExist = true;
                        k = i;
                        break;
                    }
                }
                if (bExist)
                    break;
            }
            // A null list skips the copy after the group has been chosen. AddRange adds the cached
            // CItemValue objects themselves, so changing their fields changes what later lookups
            // return.
            if (vecParamList != null)
            {
                vecParamList.Clear();
                vecParamList.AddRange(lstSpecialItem[k].m_vecItem);
            }
        }
    }
}
