/*
 * Loads the authorization XML once, when the class is first touched, and answers permission
 * questions from it for the rest of the process. The static constructor decodes the auth file into
 * the shared `doc`. It then collects feature GUIDs, package names, module names and MAC addresses
 * from it. Next it drops features whose plugin-cache items have stat -1 or 0, and finally reads
 * option flags from the hardware INI file. Every query method runs an XPath on `doc`, so if the
 * file is missing or fails to decode, all lists come out empty. `AddMacAddress` changes `doc` only
 * in memory; `SaveAuthority` writes it back through `Decrypt`.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Management;
using System.Reflection;

namespace ObdeVio
{
    public class AuthQuery
    {
        /// <summary>
        /// Feature GUIDs granted to this run: built once in the static constructor from six
        /// sections, minus disabled plugin items, and read by both `Validate` overloads that take a
        /// key.
        /// </summary>
        private static List<Guid> keys;
        /// <summary>
        /// Shared parsed authorization; every reader queries it, so it stays empty (no root) when
        /// `Decoder` finds no file or hits an exception.
        /// </summary>
        private static XmlDocument doc = new XmlDocument();

        /// <summary>
        /// Read by `GetPluginManage` and written by `SetPluginManage`, both using Base64 of
        /// big-endian UTF-16 text when `Decrypt.IsNeedJiaJieMi` is set.
        /// </summary>
        private static string pmFileName = Path.Combine(Utility.CfgDir, "DhpM.dhx");//插件管理缓存
        /// <summary>
        /// Read by `Decoder` and written by `SaveAuthority`, both through `Decrypt`, so its on-disk
        /// format is whatever that class defines.
        /// </summary>
        private static string authFileName = Path.Combine(Utility.CfgDir, "Dhuat.dhl");

        /// <summary>
        /// These readonly flags are all assigned again in the static constructor from the hardware
        /// INI, so the initializers here only matter until that runs.
        /// </summary>
        public static readonly bool IsCustomVersion = false;
        public static readonly string CustomVersion = "";

        public static readonly bool IsUseNewFileOperator = false;
        public static readonly bool IsAutoExportAccess;
        public static readonly bool IsAutoExportMatlab;
        public static readonly string AutoExportMatlabDirectory = "";
        public static readonly bool IsFFTSupportExtraGear;
        public static readonly bool Is3DSupportConfigColor;

        #region ======权限管理======
        /// <summary>
        /// MAC地址列表
        /// </summary>
        public static readonly List<String> lstMacAddress = new List<string>();

        /// <summary>
        /// 允许运行的Package
        /// </summary>
        public static readonly List<String> DHAllowPackage;
        /// <summary>
        /// 允许使用的模块（Module类）
        /// </summary>
        public static readonly List<String> DHAllowModule;
        /// <summary>
        /// 自定义的FFT档位
        /// </summary>
        public static readonly List<Int32> FFTExtraGear;
        #endregion

        /// <summary>
        /// Order matters: `doc` must be decoded before any section is read, and `keys` must be
        /// complete before disabled plugin items are removed from it.
        /// </summary>
        static AuthQuery()
        {
            keys = new List<Guid>();

            DHAllowPackage = new List<string>();
            DHAllowModule = new List<string>();

            // If decoding fails, the exception is logged inside `Decoder`, and every following
            // section read returns an empty list rather than throwing.
            Decoder();

            //功能点列表
            keys.AddRange(GetKeyList(CfgOption.AnalysisManage));
            // Sections are concatenated, so a GUID listed in two sections appears twice, and each
            // matching plugin item below removes only one occurrence.
            keys.AddRange(GetKeyList(CfgOption.MathManage));
            keys.AddRange(GetKeyList(CfgOption.ChannelManage));
            keys.AddRange(GetKeyList(CfgOption.ChatManage));
            keys.AddRange(GetKeyList(CfgOption.DataExportManage));
            keys.AddRange(GetKeyList(CfgOption.SpecialityManage));

            //包权限列表
            DHAllowPackage.AddRange(GetKeyListForString(CfgOption.PackageManage));
            //模块权限列表
            DHAllowModule.AddRange(GetKeyListForString(CfgOption.ModuleManage));

            //读取Authority中的MacAddress加入到AuthQuery的MacAddress列表中
            lstMacAddress = GetMacAddress(CfgOption.MacAddress);
            // The plugin cache is applied after all sections are read so that it can only withdraw
            // features, never add them.
            XmlNode node = GetPluginManage();
            if (node != null)
            {
                // Only items whose stat attribute is exactly -1 or 0 withdraw their key; any other
                // value, or no stat at all, leaves the feature granted.
                XmlNodeList nodes = node.SelectNodes("//it[@stat='-1' or @stat='0']");
                node = null;
                foreach (XmlNode item in nodes)
                {
                    if (keys.Contains(ExtFun.ToGuid(item.Attributes["key"].Value)))
                        keys.Remove(ExtFun.ToGuid(item.Attributes["key"].Value));
                }
                nodes = null;
            }

            // Missing keys fall back to the defaults given in each read, so an absent INI leaves
            // every flag false and both strings empty.
            CommonIniFile ssdRead = new CommonIniFile(ValteRio.HardWareCfgPath);

            //新增自定义
            IsCustomVersion = ssdRead.ReadInt("SystemParameter", "CustomVersion", 0) == 1;
            CustomVersion = ssdRead.ReadString("SystemParameter", "Version", "");

            //0：否，不自动导出；1：是，自动导出
            IsAutoExportAccess = ssdRead.ReadInt("SystemParameter", "AutoExportAccess", 0) != 0;

            //是否使用新文件操作
            IsUseNewFileOperator = ssdRead.ReadInt("SystemParameter", "UseFileMapping", 0) == 1;

            //0：否，不自动导出；1：是，自动导出
            IsAutoExportMatlab = ssdRead.ReadInt("SystemParameter", "IsAutoExportMatlab", 0) == 1;
            AutoExportMatlabDirectory = ssdRead.ReadString("SystemParameter", "AutoExportMatlabDirectory", "");

            //是否支持全通道FFT参数切换档位
            IsFFTSupportExtraGear = ssdRead.ReadInt("SystemParameter", "IsFFTSupportExtraGear", 0) == 1;

            //3D波形是否支持配置颜色和Phase
            Is3DSupportConfigColor = ssdRead.ReadInt("SystemParameter", "Is3DSupportConfigColor", 0) == 1;

            // The list must exist before `ConvertToList`, which clears and fills it through the
            // ref parameter.
            FFTExtraGear = new List<int>();

            //FFT变种档位，用逗号隔开
            string str = ssdRead.ReadString("SystemParameter", "FFTExtraGear", "");

            // For example, "100,,200" becomes [100, 200], and an empty or missing key leaves the
            // list empty.
            ConvertToList(str, ref FFTExtraGear);
            return;
        }

        /// <summary>
        /// 将字符串转换为整形列表
        /// </summary>
        /// <param name="str"></param>
        /// <param name="lst"></param>
        private static void ConvertToList(string str, ref List<int> lst)
        {
            // Clearing first means the list reflects only this string, and null or empty input
            // returns with it empty.
            lst.Clear();
            if (string.IsNullOrEmpty(str))
                return;
            try
            {
                string[] ss = str.Split(',');
                for (int i = 0; i < ss.Length; i++)
                {
                    // Empty pieces from doubled or trailing commas are skipped instead of
                    // converted.
                    if (string.IsNullOrEmpty(ss[i]))
                        continue;
                    // If any conversion throws, the catch empties the whole list, so one bad entry
                    // discards every gear rather than leaving a partial list.
                    lst.Add(ExtFun.ToInt(ss[i]));
                }
            }
            catch (Exception) { lst.Clear(); }
        }

        /// <summary>
        /// Package是否允许加载
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public static Boolean IsAllowLoadPackage(String package)
        {
            // Linear scan with case-sensitive string equality, so "Pkg" does not match "pkg", and
            // an empty permission list denies every package.
            for (int i = 0; i < DHAllowPackage.Count; i++)
            {
                //匹配
                if (DHAllowPackage[i] == package)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 模块是否允许加载
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public static Boolean IsAllowLoadModule(String module)
        {
            // Same exact, case-sensitive match as for packages, against the names read from the
            // ModuleManage section.
            for (int i = 0; i < DHAllowModule.Count; i++)
            {
                //匹配
                if (DHAllowModule[i] == module)
                {
                    return true;
                }
            }
            return false;
        }

        

        /// <summary>
        /// 返回插件管理配置
        /// </summary>
        /// <returns></returns>
        public static XmlNode GetPluginManage()
        {
            string str;
            // A missing file returns null directly; any exception from reading, Base64 decoding or
            // parsing is swallowed and also yields null.
            try
            {
                XmlNode xn = null;
                if (File.Exists(pmFileName))
                {
                    str = File.ReadAllText( pmFileName);
                    // Reverses the encoding applied by `SetPluginManage` under the same flag, so
                    // both must see the same `IsNeedJiaJieMi` value.
                    if (Decrypt.IsNeedJiaJieMi)
                    {
                        str = System.Text.Encoding.BigEndianUnicode.GetString(Convert.FromBase64String(str));
                    }

                    // The cache file holds only the item fragments, so they are wrapped in a
                    // JALNETEC/PluginManage root to give one well-formed document before the
                    // PluginManage node is selected.
                    str = string.Format("<JALNETEC><PluginManage>{0}</PluginManage></JALNETEC>", str);
                    xn = ExtFun.ToXmlNode(str, "//PluginManage");
                }
                // Null here means there is no cache file, which the static constructor treats as
                // "withdraw nothing".
                return xn;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// 保存插件管理配置
        /// </summary>
        public static void SetPluginManage( string xml)
        {
            // `GetPluginManage` wraps whatever is stored inside a PluginManage root, so the string
            // written here should be the item fragments alone; write errors propagate to the
            // caller.
            if (Decrypt.IsNeedJiaJieMi)
            {
                File.WriteAllText(pmFileName, Convert.ToBase64String(System.Text.Encoding.BigEndianUnicode.GetBytes(xml)));
            }else
            {
                File.WriteAllText(pmFileName, xml);
            }
        }

        #region======授权信息保存======
        /// <summary>
        /// 保存授权信息到文件中
        /// </summary>
        public static void SaveAuthority()
        {
            // Nothing is written when no authorization was loaded, so a missing or failed auth
            // file is never replaced by an empty one.
            if (doc == null || string.IsNullOrEmpty(doc.InnerXml))
            {
                return;
            }
            Decrypt.Encoder(authFileName, doc.InnerXml);
        }
        #endregion

        #region  ======公司项目序列号游标======

        /// <summary>
        /// 获取客户端申请序列号功能点，当授权不足时，会返回多个code,这些code代表多个使用中一台机器可以转轮的clientSn
        /// </summary>
        /// <returns></returns>
        public static List<string> GetClientCode()
        {
            // Looks up every clientCode element anywhere in the authorization document.
            return GetMultiValue(AuthQuery.CfgOption.clientCode);
        }

        /// <summary>
        /// 获取多个Code 
        /// </summary>
        public static List<string> GetMultiValue(CfgOption cfg)
        {
            // The XPath uses the enum member name verbatim as the element name, matching that
            // element at any depth.
            XmlNodeList nodes = doc.SelectNodes("//" + cfg.ToString());
            List<string> codeList = new List<string>();

            // With no matching element, a single "00000000" is returned; but if elements exist and
            // all are empty, the result is an empty list.
            if (nodes == null || nodes.Count == 0)
            {
                codeList.Add("00000000");
                return codeList;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].InnerText != "")
                    codeList.Add(nodes[i].InnerText);
            }
            return codeList;
        }

        /// <summary>
        /// 从授权中获取单个节点的InnerText内容
        /// </summary>
        public static string GetValue(CfgOption cfg)
        {
            // Takes the first match in document order, and returns "" rather than null when the
            // element is absent.
            XmlNode nd = (XmlNode)doc.SelectSingleNode("//" + cfg.ToString());
            if (nd == null)
            {
                return "";
            }
            return nd.InnerText;
        }
        #endregion

        #region ======授权判断======
        /// <summary>
        /// 验证类型和枚举关键字是否匹配
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="validateObj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Validate<T>(T validateObj, Guid key)
        {
            // Validation uses the runtime type of the object, not T, and a null object is always
            // refused.
            if (validateObj == null)
            {
                return false;
            }
            return Validate(validateObj.GetType(), key);
        }

        /// <summary>
        /// 验证功能,通过反射获取类的属性验证授权
        /// </summary>
        /// <param name="validateType">类的类型</param>
        /// <param name="key">功能唯一标识</param>
        /// <returns>匹配成功返回True，失败返回False</returns>
        public static bool Validate(Type validateType, Guid key)
        {
            bool result;
            // Types not carrying the `docosahexaenoicacid` attribute (checked with inherit true,
            // so a base class counts) are always allowed; only marked types need their key
            // granted.
            if (!(validateType.IsDefined(typeof(docosahexaenoicacid), true)))
            {
                result = true;
            }
            else if (keys.Contains(key))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Boolean Validate(Guid key)
        {
            // Pure membership in `keys`, with no attribute check, so it reflects plugin-cache
            // removals as well.
            return keys.Contains(key);
        }
        #endregion


        /// <summary>
        /// 获取功能列表
        /// </summary>
        /// <returns></returns>
        public static List<Guid> GetKeyList(CfgOption cfg)
        {
            // For each element named after `cfg`, only direct children named sn are read; other
            // children and deeper descendants are ignored.
            List<Guid> keyList = new List<Guid>();
            XmlNodeList nodes = doc.SelectNodes("//" + cfg.ToString());
            foreach (XmlNode item in nodes)
            {
                if (item.ChildNodes != null)
                {
                    foreach (XmlNode child in item.ChildNodes)
                    {
                        if (child.Name == "sn")
                        {
                            keyList.Add(ExtFun.ToGuid(child.InnerText));
                        }
                    }
                }

            }
            return keyList;
        }

        /// <summary>
        /// 获取功能列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetKeyListForString(CfgOption cfg)
        {
            // Same traversal as `GetKeyList`, but it keeps the raw sn text, without trimming or
            // conversion.
            List<string> keyList = new List<string>();
            XmlNodeList nodes = doc.SelectNodes("//" + cfg.ToString());
            foreach (XmlNode item in nodes)
            {
                if (item.ChildNodes != null)
                {
                    foreach (XmlNode child in item.ChildNodes)
                    {
                        if (child.Name == "sn")
                        {
                            keyList.Add(child.InnerText);
                        }
                    }
                }

            }
            return keyList;
        }
        #region ======获取MAC地址======

        /// <summary>
        /// 获取MAC地址
        /// </summary>
        /// <returns></returns>
        public static StrList GetMacAddress(CfgOption cfg)
        {
            // Every direct child counts whatever its name, including a bare text child. Values are
            // uppercased, so stored addresses compare without regard to their case.
            StrList macAddressList = new StrList();
            XmlNodeList nodes = doc.SelectNodes("//" + cfg.ToString());
            foreach (XmlNode item in nodes)
            {
                if (item.ChildNodes != null)
                {
                    foreach (XmlNode child in item.ChildNodes)
                    {
                        macAddressList.Add(child.InnerText.ToUpper());
                    }
                }

            }
            return macAddressList;
        }
        #endregion
        /// <summary>
        /// 获取硬件配置信息
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfactType"></param>
        /// <returns></returns>
        public static StrList GetHardwareCfg(int instrumentType, int interfactType)
        {
            // It does not read `doc`; for example, (3, 1) gives one entry,
            // "[SystemParameter]\r\ninstrumentType=3\r\ninterfaceType=1".
            return new StrList { string.Format("[SystemParameter]\r\ninstrumentType={0}\r\ninterfaceType={1}", instrumentType, interfactType) };
        }
        /// <summary>
        /// 根据节点集返回接口与仪器的键值字典
        /// </summary>
        /// <returns></returns>
        private static KeyValueDict GetKyeValueDict(XmlNodeList nodes)
        {
            // Each hardware node becomes one entry, keyed by its InterfaceType/InterfaceName pair.
            // Its value is a list mapping each instrumentType child's text to that child's name
            // attribute.
            KeyValueDict keyValueList = new KeyValueDict();

            foreach (XmlNode node in nodes)
            {

                KeyValueList keyValueInnerList = new KeyValueList();
                foreach (XmlNode item in node.SelectNodes("instrumentType"))
                {
                    keyValueInnerList.Add(item.InnerText, item.Attributes["name"].Value);
                }
                keyValueList.Add(new KeyValue() { Key = node.Attributes["InterfaceType"].Value, Value = node.Attributes["InterfaceName"].Value }, keyValueInnerList);
            }
            return keyValueList;
        }

        public static KeyValueDict GetInterfaceInstrument()
        {
            // Matches only elements named exactly Hardware; numbered groups such as Hardware0 are
            // read by `GetAllGroupInterfaceInstrument`.
            XmlNodeList nodes = (XmlNodeList)doc.SelectNodes("//Hardware");
            return GetKyeValueDict(nodes);
        }
        /// <summary>
        /// 获取所有的组合情况
        /// </summary>
        /// <returns></returns>
        public static List<KeyValueDict> GetAllGroupInterfaceInstrument()
        {
            List<KeyValueDict> valueDicts = new List<KeyValueDict>();

            // The count selects elements Hardware0 through Hardware{count-1}; for example, 2 reads
            // Hardware0 and Hardware1, and a zero or negative count returns an empty list.
            int count = ExtFun.ToInt(GetValue(CfgOption.HardWareGroupCount));

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    XmlNodeList nodes = doc.SelectNodes("//Hardware" + i);
                    valueDicts.Add(GetKyeValueDict(nodes));
                }
            }
            return valueDicts;
        }

        /// <summary>
        /// 解码授权信息
        /// </summary>
        private static void Decoder()
        {
            try
            {
                // A missing file leaves `doc` empty without logging. Exceptions are logged and
                // swallowed, so the static constructor still finishes, with no permissions
                // granted.
                if (File.Exists(authFileName))
                {
                    doc.InnerXml = Decrypt.Decoder(authFileName);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("Decoder " + authFileName + "\r\n" + ex.StackTrace + "\r\n" + ex.Message, Utility.LogLevel.Error);                
            }
        }

        /// <summary>
        /// 添加当前授权的Pc的Mac地址
        /// </summary>
        public static void AddMacAddress(string macAddress)
        {
            // Changes only the in-memory document, not `lstMacAddress`, and a later
            // `SaveAuthority` call is needed to persist it.
            if (doc == null || string.IsNullOrEmpty(doc.InnerXml))
            {
                return;
            }
            // A path relative to the document, so only a root element named JALNETEC qualifies; a
            // MacAddress element elsewhere is not used.
            XmlNode dhtestnode = doc.SelectSingleNode("JALNETEC");
            if (dhtestnode == null)
            {
                return;
            }

            XmlNode MacAddressnode = dhtestnode.SelectSingleNode(CfgOption.MacAddress.ToString());
            if (MacAddressnode == null)
            {
                return;
            }
            XmlElement element = doc.CreateElement("address");
            // Assigning InnerXml parses the value as markup rather than escaping it as text.
            element.InnerXml = macAddress;
            MacAddressnode.AppendChild(element);
        }

        #region 枚举
        /// <summary>
        /// XML文件中各项配置选项
        /// </summary>
        public enum CfgOption
        {
            //版本名称
            /// <summary>
            /// 产品名称
            /// </summary>
            productName,

            //debug模式
            /// <summary>
            /// 调试模式  Debug data to print some debug info showed on window.
            /// </summary>
            debug,

            //adc显示模式
            show,

            //客户名称
            /// <summary>
            /// 客户名称
            /// </summary>
            clientName,

            //客户编号
            /// <summary>
            /// 客户编号
            /// </summary>
            clientCode,


            //授权机器数
            /// <summary>
            /// 限制机器数量
            /// </summary>
            limited,

            //到期时间
            /// <summary>
            /// 到期时间
            /// </summary>
            deadLine,

            /// <summary>
            /// 硬件管理
            /// </summary>
            HardwareManage,

            /// <summary>
            /// 分析功能管理
            /// </summary>
            AnalysisManage,

            /// <summary>
            /// 数学计算管理
            /// </summary>
            MathManage,

            /// <summary>
            /// 聊天管理
            /// </summary>
            ChatManage,

            /// <summary>
            /// 通道管理
            /// </summary>
            ChannelManage,

            /// <summary>
            /// 数据导出管理
            /// </summary>
            DataExportManage,

            /// <summary>
            /// 专题管理
            /// </summary>
            SpecialityManage,

            /// <summary>
            /// 客服端序列号
            /// </summary>
            ClientSN,

            /// <summary>
            /// MAC地址
            /// </summary>
            MacAddress,

            /// <summary>
            /// 忽略对比的MAC地址
            /// </summary>
            IgnoreMacAddress,

            /// <summary>
            /// 包权限
            /// </summary>
            PackageManage,

            /// <summary>
            /// 模块权限
            /// </summary>
            ModuleManage,

            /// <summary>
            /// 多硬件
            /// </summary>
            UseMultiHardWare,


            /// <summary>
            /// 硬件组合数
            /// </summary>
            HardWareGroupCount,
            /// <summary>
            /// 是否支持海外文档模式
            /// </summary>
            HaiWai,

            /// <summary>
            /// 是否检查试用期
            /// </summary>
            CheckLegal,

            /// <summary>
            /// 试用截止日期
            /// </summary>
            AppEdate,

            //以下为 ParamCommonControl 读取的授权项（节点名即成员名）
            多分组拨码卡,
            /// <summary>
            /// Members are turned into XPath element names with `ToString`, so renaming a member
            /// changes which XML element is read; the numeric values are not used in these lookups.
            /// </summary>
            支持的分组数上限,
            chi_soft_name,
            //消息框标题（按钮名称）
            BtnName,
            //软件名称（消息框标题）
            SoftName,
            //以下为 ModalAnalysis 视图读作标题文字的授权项（节点名即成员名）
            General,
            SoftInfo,
            Title,
            客户信息
        }

        #endregion



    }
}
