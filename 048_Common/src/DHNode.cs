/*
 * Turns one configuration XML element into a UI node: its id, a localized display name, icon
 * settings and tooltip text. The node loads its icon bitmaps only when they are first asked for.
 * ParseNode is the only place that fills the node's fields, and the constructor calls it with an
 * empty module type. The NodeBitmap and NodeUnableBitmap getters pass the stored path to
 * LoadBitmap, using the image type read during parsing, and cache what comes back. The rest of the
 * file is small EventArgs classes that carry balance channels, a sampling frequency, a run name,
 * IP settings or a stop flag in public fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml;
using ObdeVio;
using System.Windows.Controls;
using System.Windows;
using Channel;
using System.Windows.Documents;
using Common;

namespace Common
{
    /// <summary>
    /// CommonInterface-界面xml公共配置节点数据类 : DHNode
    /// </summary>
    public class DHNode
    {
        /// <summary>
        /// These values pick the branch in LoadBitmap; 0 is also what ParseNode assigns when no
        /// Image child or no numeric type is given.
        /// </summary>
        public const int IMAGE_TYPE_THEME = 0; //图标根据皮肤而响应变换
        public const int IMAGE_TYPE_FILE = 1;  //本地图片，不响应换肤变换
        public const int IMAGE_TYPE_DLL = 2;   //程序集图标

        /// <summary>
        /// TipType keeps the tip type as the raw attribute text, so these integers are not applied
        /// to it during parsing.
        /// </summary>
        public const int TIP_TYPE_NONE = 0;   //气泡
        public const int TIP_TYPE_SIMPLE = 1;   //气泡
        public const int TIP_TYPE_NORMAL = 2;  //普通气泡
        public const int TIP_TYPE_HELP = 3;    //带有超链接的帮助气泡

        /// <summary>
        /// Image and Tip are child element names looked up with SelectSingleNode relative to the
        /// node; the other names are attributes.
        /// </summary>
        public const string XML_NODE = "Node";
        protected const string XML_ID = "id";
        protected const string XML_NAMEKEY = "namekey";
        protected const string XML_IMAGE = "Image";
        protected const string XML_IMANGESOURCE = "imagesource";
        protected const string XML_UNIMAGESOURCE = "unimagesource";
        protected const string XML_TIP = "Tip";
        protected const string XML_TYPE = "type";
        protected const string XML_TIPTITLE = "tipTitle";
        protected const string XML_TIPCONTENT = "tipContent";
        protected const string XML_TIPHELPURI = "tipHelpUri";

        /// <summary>
        /// m_ShowImage and m_ShowUnImage hold raw paths from the XML, while the two BitmapImage
        /// fields cache the loaded results.
        /// </summary>
        protected string m_ID;
        protected string m_Name;
        protected int m_ImageType;
        protected string m_ModuleType;
        protected string m_ShowImage;
        protected BitmapImage m_NodeBitmap;
        protected string m_ShowUnImage;
        protected BitmapImage m_NodeUnBitmap;

        protected string m_TipType;
        protected string m_TipTitle;
        protected string m_TipContent;
        protected string m_TipHelpUri;

        /// <summary>节点ID
        /// </summary>
        public string ID { get { return m_ID; } }

        /// <summary>节点显示名称
        /// </summary>
        public string Name { get { return m_Name; } }

        /// <summary>图标类型，0：皮肤，1：本地图标文件，2：资源dll
        /// </summary>
        public int ImageType { get { return m_ImageType; } }

        /// <summary>模块类型名(FFSettingImage.xml,AnalysisImage.xml...)，如果是带有多个子节点的，会将子节点运行模块类名也放到此字段。名称用;分割。
        /// OverviewMainWindow特殊处理，总体界面模块
        /// </summary>
        public string ModuleType { get { return m_ModuleType; } }

        /// <summary>从文件或者是资源DLL中加载的图标，如果使用皮肤中的图标，不会加载。
        /// </summary>
        public BitmapImage NodeBitmap { get { return GetNodeBitmapImage(); } set { m_NodeBitmap = value; } }

        /// <summary>从文件或者是资源DLL中加载的图标，如果使用皮肤中的图标，不会加载。
        /// </summary>
        public BitmapImage NodeUnableBitmap { get { return GetNodeUnableBitmapImage(); } set { m_NodeUnBitmap = value; } }

        /// <summary>气泡类型
        /// </summary>
        public string TipType { get { return m_TipType; } }

        /// <summary>气泡标题
        /// </summary>
        public string TipTitle { get { return m_TipTitle; } }

        /// <summary>气泡内容
        /// </summary>
        public string TipContent { get { return m_TipContent; } }

        /// <summary>气泡帮助文档链接
        /// </summary>
        public string TipHelpUri { get { return m_TipHelpUri; } }

        /// <summary>初始化函数
        /// </summary>
        /// <param name="node">Node节点</param>
        public DHNode(XmlNode node = null)
        {
            // With a null node, ParseNode returns false at once and every field stays at its
            // default. That includes m_ModuleType, which stays null rather than "" because it is
            // assigned after the null check.
            ParseNode("", node);
        }

        /// <summary>根据语言ID重新加载语言
        /// </summary>
        /// <param name="languageid">语言ID</param>
        public void ChangeName(int languageid)
        {
            // Only the name is reloaded here; the tip title and content keep the text resolved at
            // parse time.
            m_Name = ObdeVio.MultiLanguage.GetText(languageid);
        }

        /// <summary>解析各项属性
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool ParseNode(string moduleType, XmlNode node)
        {
            if (null == node)
                return false;

            // The module type is stored before the id check, so a parse that fails for lack of an
            // id still records it.
            m_ModuleType = moduleType;

            //节点ID
            XmlNode id = node.Attributes.GetNamedItem(XML_ID);
            // A missing id stops the parse here, so on an object parsed before, the name, image
            // and tip fields keep their earlier values.
            if (id != null)
                m_ID = id.InnerText;
            else
                return false;

            //节点名称
            XmlNode namekey = node.Attributes.GetNamedItem(XML_NAMEKEY);
            if (namekey != null)
            {
                int key;
                // The name key must be an integer; a value such as "abc" leaves the name empty
                // instead of looking anything up.
                if (Int32.TryParse(namekey.InnerText, out key))
                {
                    m_Name = ObdeVio.MultiLanguage.GetText(key);
                }
                else
                    m_Name = "";
            }
            else
                m_Name = "";

            // Resetting here means a re-parse without an Image child, or without a numeric type,
            // falls back to theme icons.
            m_ImageType = IMAGE_TYPE_THEME;  //不存在该节点时，默认值为0

            //子节点-图标信息
            XmlNode image = node.SelectSingleNode(XML_IMAGE);
            if (image != null)
            {
                XmlNode imageType = image.Attributes.GetNamedItem(XML_TYPE);
                if (imageType != null)
                {
                    int type;
                    // Any integer is accepted, including values outside 0–2. LoadBitmap then hits
                    // its default branch and returns null.
                    if (Int32.TryParse(imageType.InnerText, out type))
                    {
                        m_ImageType = type;
                    }
                }

                XmlNode imanageSource = image.Attributes.GetNamedItem(XML_IMANGESOURCE); //Normal
                if (imanageSource != null)
                {
                    m_ShowImage = imanageSource.InnerText;
                }

                XmlNode imanageUnSource = image.Attributes.GetNamedItem(XML_UNIMAGESOURCE); //UnNormal
                if (imanageUnSource != null)
                {
                    m_ShowUnImage = imanageUnSource.InnerText;
                }
            }//end it(image....

            //气泡信息
            XmlNode tip = node.SelectSingleNode(XML_TIP);
            if (tip != null)
            {
                XmlNode type = tip.Attributes.GetNamedItem(XML_TYPE);
                if (type != null)
                {
                    // Kept as text; it is not converted to one of the TIP_TYPE constants.
                    m_TipType = type.InnerText;
                }

                XmlNode tipTitle = tip.Attributes.GetNamedItem(XML_TIPTITLE);
                if (tipTitle != null)
                {
                    m_TipTitle = tipTitle.InnerText;
                    int titleId;
                    // The title can be literal text or a numeric language key. For example, "1203"
                    // becomes MultiLanguage.GetText(1203), while "Save" is kept as written.
                    if (Int32.TryParse(m_TipTitle, out titleId))
                    {
                        m_TipTitle = ObdeVio.MultiLanguage.GetText(titleId);
                    }
                }

                XmlNode tipContent = tip.Attributes.GetNamedItem(XML_TIPCONTENT);
                if (tipContent != null)
                {
                    m_TipContent = tipContent.InnerText;
                    int contentId;
                    // Same rule as the title: numeric content is treated as a language key.
                    if (Int32.TryParse(m_TipContent, out contentId))
                    {
                        m_TipContent = ObdeVio.MultiLanguage.GetText(contentId);
                    }
                }

                XmlNode tipUri = tip.Attributes.GetNamedItem(XML_TIPHELPURI);
                if (tipUri != null)
                {
                    m_TipHelpUri = tipUri.InnerText;
                }
            }//end if (tip != null)

            return true;
        }

        /// <summary>是否存在不可用的图片
        /// </summary>
        /// <returns></returns>
        public bool IsExistUnableImage()
        {
            // Only checks that an unimagesource attribute gave a non-empty path; it does not check
            // that the image can actually be loaded.
            if (string.IsNullOrEmpty(m_ShowUnImage))
                return false;
            return true;
        }

        /// <summary>获取节点图标
        /// </summary>
        protected BitmapImage GetNodeBitmapImage()
        {
            // A null result (empty path, missing file or load error) is not cached, so each later
            // access tries to load again.
            if (null == m_NodeBitmap)
            {
                m_NodeBitmap = LoadBitmap(m_ShowImage);
            }
            return m_NodeBitmap;
        }

        /// <summary>获取节点不可用图标
        /// </summary>
        protected BitmapImage GetNodeUnableBitmapImage()
        {
            if (null == m_NodeUnBitmap)
            {
                // Loaded with the same m_ImageType as the normal icon, because the node has only
                // one image type.
                m_NodeUnBitmap = LoadBitmap(m_ShowUnImage);
            }
            return m_NodeUnBitmap;
        }

        /// <summary>加载图标
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        protected BitmapImage LoadBitmap(string image)
        {
            // Binds the static loader to this node's image type.
            return LoadBitmap(m_ImageType, image);
        }

        /// <summary>加载配置工具包含所选语言的图标
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static BitmapImage LoadConfigBitmapByLanguageType(string fileName)
        {
            //获取配置软件包含语言图片目录
            string imagePath = ObdeVio.MultiLanguage.LanguageType + "/" + fileName;
            // The path becomes LanguageType + "/" + fileName and is resolved under ImagesDir
            // through the file branch. For example, "a.png" is looked up as ImagesDir combined
            // with "<LanguageType>/a.png".
            return LoadBitmap(IMAGE_TYPE_FILE, imagePath);
        }//

        /// <summary>加载图标
        /// </summary>
        /// <param name="type"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static BitmapImage LoadBitmap(int type, string image)
        {
            BitmapImage bitmap;
            Uri uri;
            // A null or empty name returns null before any URI is built.
            if (string.IsNullOrEmpty(image))
                return null;
            bitmap = null;
            uri = null;
            try
            {
                switch (type)
                {
                    case IMAGE_TYPE_THEME:
                        // Theme images are taken from the Source/Images folder of the theming
                        // assembly through a pack URI.
                        uri = new Uri("pack://application:,,,/LORDELIX.Theming;component/Source/Images/" + image, UriKind.RelativeOrAbsolute);
                        bitmap = new BitmapImage(uri);
                        break;
                    case IMAGE_TYPE_FILE:
                        // Path.Combine returns image unchanged if it is already rooted, so
                        // absolute paths in the XML bypass ImagesDir.
                        string curImagePath = Path.Combine(ObdeVio.Utility.ImagesDir, image);
                        // A missing file returns null without writing to the log.
                        if (File.Exists(curImagePath)) //存在对应图片文件
                        {
                            bitmap = new BitmapImage();
                            // The BeginInit/EndInit form is used so UriSource can be set before
                            // the bitmap is initialized.
                            bitmap.BeginInit();
                            bitmap.UriSource = new System.Uri(curImagePath, UriKind.Absolute);
                            bitmap.EndInit();
                        }
                        break;
                    case IMAGE_TYPE_DLL:
                        // For resource-DLL icons, the configured string is itself the full URI,
                        // such as a pack URI naming another assembly.
                        uri = new Uri(image, UriKind.RelativeOrAbsolute);
                        bitmap = new BitmapImage(uri);
                        break;
                    default:
                        // Unknown type values return null without logging.
                        return null;
                }
            }
            catch (Exception ex)
            {
                // Bad URIs or failed loads are logged with their message and stack trace, and the
                // caller gets null instead of an exception.
                bitmap = null;
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
            return bitmap;
        }
    }

    /// <summary>均衡相关的事件参数
    /// </summary>
    public class BalanceEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the caller's list reference as given, so later changes to that list are visible
        /// through these arguments.
        /// </summary>
        public List<Channel_Key> m_BalanceChns;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="balnacechns"></param>
        public BalanceEventArgs(List<Channel_Key> balnacechns)
        {
            m_BalanceChns = balnacechns;
        }
    }

    /// <summary>采样频率相关的事件参数
    /// </summary>
    public class SampleFreqEventArgs : EventArgs
    {
        /// <summary>
        /// Sampling frequency passed to handlers of a sampling-rate event.
        /// </summary>
        public float m_SampleFreq;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sampleFreq"></param>
        public SampleFreqEventArgs(float sampleFreq)
        {
            m_SampleFreq = sampleFreq;
        }
    }

    /// <summary>重连实验相关的事件参数
    /// </summary>
    public class ReconnectEventArgs : EventArgs
    {
        /// <summary>
        /// Run name to use when reconnecting.
        /// </summary>
        public string strRunName;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="strName"></param>
        public ReconnectEventArgs(string strName)
        {
            strRunName = strName;
        }
    }

    /// <summary>Ip相关的事件参数
    /// </summary>
    public class SetIPEventArgs : EventArgs
    {
        public string m_strIp;
        public string m_strNetMask;
        public string m_strGateway;
        /// <summary>
        /// Flag passed along with the address settings; the shown code only stores it.
        /// </summary>
        public bool m_bNetwork;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="strIp"></param>
        /// <param name="strNetMask"></param>
        /// <param name="strGateway"></param>
        /// <param name="bNetwork"></param>
        public SetIPEventArgs(string strIp, string strNetMask, string strGateway,bool bNetwork)
        {
            m_strIp = strIp;
            m_strNetMask = strNetMask;
            m_strGateway = strGateway;
            m_bNetwork = bNetwork;
        }
    }


    /// <summary>停止采样相关的事件参数
    /// </summary>
    public class StopSampleEventArgs : EventArgs
    {
        public bool m_AutoStop;
        /// <summary>
        /// 初始化
        /// </summary>
        public StopSampleEventArgs(bool autoStop = false)
        {
            // Defaults to false when called without an argument.
            m_AutoStop = autoStop;
        }
    }
}
