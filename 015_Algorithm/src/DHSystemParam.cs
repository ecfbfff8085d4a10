/*
 * Holds system-wide acquisition, display, video and balance settings and moves them to and from an
 * XML element. Save appends one child element per setting under the given node, then one VideoInfo
 * child per camera, which each camera fills in itself. Load clears the camera list and passes
 * every child node to SetValue. SetValue matches the element name against the same constants and
 * parses the text into the matching field, so a setting whose element is absent keeps its current
 * value, usually the constructor default. Clone returns a copy with its own lists that still
 * shares the camera objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
namespace Algorithm
{
    public class DHSystemParam
    {
        /// <summary>
        /// Element names shared by Save and SetValue; renaming one stops existing files from
        /// loading that setting, because the unmatched name falls to the default case and is
        /// skipped.
        /// </summary>
        private const string MEMORYBUFFERCOUNT = "MemoryBufferCount";
        private const string REBACK_PROMPT = "RebackPrompt";
        private const string MAXCOUNTREADFROMFILE = "MaxCountFromDataFile";
        private const string ALLOWSCOPESAMPLE = "AllowScopeSample";
        private const string XML_USERVIDEO = "UseVideo";
        private const string XML_USERVIDEOINFO = "VideoInfo";
        private const string XML_USERVIDEOID = "VideoID";
        private const string XML_USERSTATUS = "VideoStatus";
        private const string XML_ISDISPLAYTIP = "IsDisplayTip";
        /// <summary>
        /// 分析选择走带部件时是否列出设置文件
        /// </summary>
        private const string XML_IsListInAnalysisSetupFilesView = "IsListInAnalysisSetupFilesView";
        /// <summary>
        /// 参数选择走带部件时是否列出设置文件
        /// </summary>
        private const string XML_IsIsListInParamsSetupFilesView = "IsListInParamsSetupFilesView";
        private const string XML_ISOVERDUE = "IsOverDue";
        private const string XML_SAVEDAY = "DataSaveDay";
        private const string XML_KEEPSAMPLE = "KeepSample";
        private const string XML_CHNNAMEVISIBLE = "ChannelNameVisible";
        private const string XML_DETAILVISIBLE = "DetailVisible";
        private const string XML_SoftWareStartAutoWork = "SoftWareStartAutoWork";//8.23增加是否软件启动后自动演示		
        private const string XML_EIDCUSTOM = "EIDCustomParamID";//8.23
        private const string XML_USECHANGEHIGHSAMPLE = "UseChangeHighSample";//20140413 增加快速采集
        private const string XML_PARAMFILENAME = "ParamFileName";
       

        private const string XML_BALANCEPARAMNAME = "BalanceFileName";
        private const string XML_DOWNBALANCE = "DownBalance";

 

        protected const string XML_KEEPSAME = "KeepSameAsClient";
        /// <summary>
        /// Has no property; it is read and written only through GetMemoryBufferCount and
        /// SetMemoryBufferCount, and loaded as is with no lower bound.
        /// </summary>
        protected int m_MemoryBufferCount;
        /// <summary>
        /// Loading raises any value below 0x8000 (32768) to 32768, but the property setter does not
        /// apply that floor.
        /// </summary>
        protected int m_GetDataFromFileCount;
        public int MaxCountReadFromFile { get { return m_GetDataFromFileCount; } set { m_GetDataFromFileCount = value; } }
        protected bool m_IsRebackPrompt = true;
        public bool RebackPrompt { get { return m_IsRebackPrompt; } set { m_IsRebackPrompt = value; } }
        protected bool m_IsAllowScopeSample = true;
        public bool AllowScopeSample { get { return m_IsAllowScopeSample; } set { m_IsAllowScopeSample = value; } }//20140422 修改为单道，快速设备采集是不用示波采样的
        protected bool m_IsKeepSameAsClient = false;
        public bool KeepSameAsClient { get { return m_IsKeepSameAsClient; } set { m_IsKeepSameAsClient = value; } }
        private bool m_IsUseVideo = false;
        public bool IsUseVideo { get { return m_IsUseVideo; } set { m_IsUseVideo = value; } }
        /// <summary>
        /// Rebuilt on each Load from the VideoInfo elements, in document order.
        /// </summary>
        public List<Camera_SaveInfo> m_Cameras = new List<Camera_SaveInfo>();

        /// <summary>
        /// Saved as one comma-separated element; loading drops duplicates and any piece that is not
        /// an integer.
        /// </summary>
        public List<int> m_EIDCustomParamIDs = new List<int>();//存储的是下标从0开始的ID
        /// <summary>
        /// Set to true whenever an EIDCustomParamID element is read, even an empty one; Load never
        /// sets it back to false.
        /// </summary>
        public bool m_IsReadEIDCustomParam = false;//表示是否设置了自定义库参数的Key值

        private bool m_IsDisplayTip = true;
        public bool IsDisplayTip { get { return m_IsDisplayTip; } set { m_IsDisplayTip = value; } }
        private bool m_IsListInAnalysisSetupFilesView = false;
        /// <summary>
        /// 分析选择走带部件时是否列出设置文件
        /// </summary>
        public bool IsListInAnalysisSetupFilesView { get { return m_IsListInAnalysisSetupFilesView; } set { m_IsListInAnalysisSetupFilesView = value; } }
        private bool m_IsListInParamsSetupFilesView = false;
        /// <summary>
        /// 参数选择走带部件时是否列出设置文件
        /// </summary>
        public bool IsListInParamsSetupFilesView { get { return m_IsListInParamsSetupFilesView; } set { m_IsListInParamsSetupFilesView = value; } }
        private bool m_IsAllowContinueSample = false;
        public bool IsAllowContinueSample { get { return m_IsAllowContinueSample; } set { m_IsAllowContinueSample = value; } }
        public bool m_IsDelMacOverdueData;
        /// <summary>
        /// Loading raises values below 1 to 1, so a saved 0 or a non-number comes back as 1.
        /// </summary>
        public int m_MacSaveDay = 1;
        public bool m_IsChnNameVisible=true;
        public bool m_IsDetailVisible = true;
        public bool m_IsSoftWareStartAutoWork;
        public string m_ParamFileName = "";

        /// <summary>
        /// Stored in XML as 1 or 0 rather than True or False, and read back as true only for
        /// exactly 1.
        /// </summary>
        public bool m_bDownBalanceFile = false;
        public string m_BalanceFileName = "";

        public bool m_bUseChangeHighSpeed = false;//20140413 是否启用快速采样模式


        /// <summary>
        /// These values stay in force after Load for any setting missing from the XML. 0x80000 is
        /// 524288 entries read from file and 0x32000 is a buffer count of 204800.
        /// </summary>
        public DHSystemParam()
        {
            this.IsDisplayTip = true;

            this.IsListInAnalysisSetupFilesView = false;

            this.IsListInParamsSetupFilesView = false;

            this.m_IsUseVideo = false;

            m_bUseChangeHighSpeed = false;

            m_IsKeepSameAsClient = false;

            m_GetDataFromFileCount = 0X80000;

            m_Cameras = new List<Camera_SaveInfo>();

            m_IsAllowScopeSample = true;  
            m_IsRebackPrompt = true;     

            m_MemoryBufferCount = 0X32000;

            m_MacSaveDay = 1;
        }

        /// <summary>
        /// Adds children without removing existing ones, so saving twice into the same node doubles
        /// every element. A later Load would then take the last value of each scalar and add every
        /// camera twice.
        /// </summary>
        public void Save(XmlElement node)
        {
            int i = 0;
            XmlElement item = null;
            item = node.OwnerDocument.CreateElement(MEMORYBUFFERCOUNT);
            item.InnerText = m_MemoryBufferCount.ToString();
            node.AppendChild(item);

            //20140407 增加曲线快速刷新选项
            item = node.OwnerDocument.CreateElement(XML_USECHANGEHIGHSAMPLE);
            // bool.ToString writes "True" or "False", which bool.TryParse in SetValue reads back
            // without regard to case.
            item.InnerText = m_bUseChangeHighSpeed.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(REBACK_PROMPT);
            item.InnerText = m_IsRebackPrompt.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(MAXCOUNTREADFROMFILE);
            item.InnerText = m_GetDataFromFileCount.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(ALLOWSCOPESAMPLE);
            item.InnerText = m_IsAllowScopeSample.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_KEEPSAME);
            item.InnerText = m_IsKeepSameAsClient.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_USERVIDEO);
            item.InnerText = m_IsUseVideo.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_ISDISPLAYTIP);
            item.InnerText = m_IsDisplayTip.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_IsListInAnalysisSetupFilesView);
            item.InnerText = IsListInAnalysisSetupFilesView.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_IsIsListInParamsSetupFilesView);
            item.InnerText = IsListInParamsSetupFilesView.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_ISOVERDUE);
            item.InnerText = m_IsDelMacOverdueData.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_SAVEDAY);
            item.InnerText = m_MacSaveDay.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_KEEPSAMPLE);
            item.InnerText = m_IsAllowContinueSample.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_CHNNAMEVISIBLE);
            item.InnerText = m_IsChnNameVisible.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_DETAILVISIBLE);
            item.InnerText = m_IsDetailVisible.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_SoftWareStartAutoWork);
            item.InnerText = m_IsSoftWareStartAutoWork.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_PARAMFILENAME);
            item.InnerText = m_ParamFileName;
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_BALANCEPARAMNAME);
            item.InnerText = m_BalanceFileName;
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_DOWNBALANCE);
            // Written as an integer so SetValue can read it with int.TryParse and test for 1.
            int iDownBalance=(this.m_bDownBalanceFile ? 1 : 0);
            item.InnerText = iDownBalance.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(XML_EIDCUSTOM);
            // Joins the IDs with commas and no trailing separator: [3, 7, 9] gives "3,7,9", and an
            // empty list gives an empty element.
            string strEIDID = "";
            for (i = 0; i < m_EIDCustomParamIDs.Count; i++)
            {
                if (i != m_EIDCustomParamIDs.Count - 1)
                    strEIDID = strEIDID + m_EIDCustomParamIDs[i].ToString() + ",";
                else
                    strEIDID = strEIDID + m_EIDCustomParamIDs[i].ToString();
            }
            item.InnerText = strEIDID;
            node.AppendChild(item);

            foreach (Camera_SaveInfo ci in m_Cameras)
            {
                // The element is attached before the camera writes into it, and each camera gets
                // its own VideoInfo sibling, which SetValue turns back into one list entry apiece.
                item = node.OwnerDocument.CreateElement(XML_USERVIDEOINFO);
                node.AppendChild(item);
                ci.Save(item);
            }
        }

        /// <summary>
        /// Clearing the cameras first keeps repeated loads from piling up entries. Every child node
        /// is dispatched, including comments and text, whose names match no case and are skipped.
        /// </summary>
        public void Load(XmlNode node)
        {
            m_Cameras.Clear();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        /// <summary>
        /// The node argument is used only for VideoInfo, whose camera reads its own sub-elements.
        /// Every other case works from strValue alone.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {

                case XML_ISDISPLAYTIP:
                    // When parsing fails, bool.TryParse still writes false into the out field, so
                    // malformed text resets the flag instead of keeping its old value. The same
                    // holds for every bool case below.
                    bool.TryParse(strValue, out m_IsDisplayTip);
                    break;
                case XML_USERVIDEO:
                    bool.TryParse(strValue, out m_IsUseVideo);
                    break;
                case XML_USERVIDEOINFO:
                    {
                        Camera_SaveInfo ci = new Camera_SaveInfo();
                        ci.Load(node);
                        m_Cameras.Add(ci);
                    }
                    break;
                case MEMORYBUFFERCOUNT:
                    // A failed int.TryParse stores 0 here, since this case has no floor.
                    int.TryParse(strValue, out m_MemoryBufferCount);
                    break;
                case REBACK_PROMPT:
                    bool.TryParse(strValue, out m_IsRebackPrompt);
                    break;
                case XML_KEEPSAME:
                    bool.TryParse(strValue, out m_IsKeepSameAsClient);
                    break;
                case MAXCOUNTREADFROMFILE:
                    int.TryParse(strValue, out m_GetDataFromFileCount);

                    // Example: "1000" parses to 1000, which is below 32768, so it becomes 32768.
                    // "abc" yields 0 and also becomes 32768.
                    if (m_GetDataFromFileCount < 0X8000)
                        m_GetDataFromFileCount = 0x8000;
                    break;
                case ALLOWSCOPESAMPLE:
                    bool.TryParse(strValue, out m_IsAllowScopeSample);
                    break;
                case XML_SoftWareStartAutoWork:
                    bool.TryParse(strValue, out m_IsSoftWareStartAutoWork);
                    break;
                case XML_KEEPSAMPLE:
                    bool.TryParse(strValue, out m_IsAllowContinueSample);
                    break;
                case XML_ISOVERDUE:
                    bool.TryParse(strValue, out m_IsDelMacOverdueData);
                    break;
                case XML_SAVEDAY:
                    int.TryParse(strValue, out m_MacSaveDay);
                    if (m_MacSaveDay < 1)
                        m_MacSaveDay = 1;
                    break;
                case XML_CHNNAMEVISIBLE:
                    bool.TryParse(strValue, out m_IsChnNameVisible);
                    break;
                case XML_DETAILVISIBLE:
                    bool.TryParse(strValue, out m_IsDetailVisible);
                    break;
                case XML_EIDCUSTOM:
                    // The list is emptied before parsing, so the loaded IDs replace the current
                    // ones rather than adding to them.
                    m_EIDCustomParamIDs.Clear();
                    m_IsReadEIDCustomParam = true;
                    string[] strIDs = null;
                    // An empty element leaves the list empty while the flag above stays true.
                    if (strValue != null && strValue.Length > 0)
                        strIDs = strValue.Split(new char[] { ',' });
                    else
                        break;
                    int j = 0;
                    int ID = -1;
                    for (j = 0; j < strIDs.Length; j++)
                    {
                        // Example: "2,,5,2,x" splits into "2", "", "5", "2" and "x". The empty
                        // piece and "x" fail to parse and the second 2 is a duplicate, so the list
                        // ends up as [2, 5].
                        if (int.TryParse(strIDs[j], out ID) == false)
                            continue;
                        if (m_EIDCustomParamIDs.Contains(ID) == false)
                            m_EIDCustomParamIDs.Add(ID);
                    }
                    break;
                case XML_USECHANGEHIGHSAMPLE:
                    bool.TryParse(strValue, out m_bUseChangeHighSpeed);
                    break;
                case XML_PARAMFILENAME:
                    // Taken from InnerText, so an empty element gives "" rather than null.
                    m_ParamFileName = strValue;
                    break;


                    
                case   XML_DOWNBALANCE:
                    {
                       int iValue;
                       if (true == int.TryParse(strValue,out iValue))
                        {
                            // "1" gives true, and "0" or "2" give false. Text that does not parse
                            // leaves the current value untouched, unlike the bool cases.
                            this.m_bDownBalanceFile = (iValue==1)?true:false;
                        }
                    }
                    break;
                case    XML_BALANCEPARAMNAME:
                    // Stored verbatim with no check on the path; an empty element gives "".
                    m_BalanceFileName = strValue;
                    break;
                default:
                    break;
            }
        }

        public DHSystemParam Clone()
        {
            // MemberwiseClone copies the references to m_Cameras and m_EIDCustomParamIDs, so the
            // copy gets its own two lists holding the same entries. The camera objects in them are
            // still shared, while the int, bool and string fields are independent.
            DHSystemParam param = (DHSystemParam)this.MemberwiseClone();
            param.m_Cameras = new List<Camera_SaveInfo>(m_Cameras);
            param.m_EIDCustomParamIDs = new List<int>(m_EIDCustomParamIDs);
            return param;
        }

        /// <summary>
        /// Only way to read the buffer count; it returns whatever was last loaded or set,
        /// defaulting to 204800.
        /// </summary>
        public int GetMemoryBufferCount()
        {
            return m_MemoryBufferCount;
        }

        /// <summary>
        /// No range check is made, and Save writes the value exactly as given.
        /// </summary>
        public void SetMemoryBufferCount(int bufferCount)
        {
            m_MemoryBufferCount = bufferCount;
        }
    }
}
