namespace ObdeVio
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class MultiLanguage
    {
        public const string EnglishLanguage = "english";
        public const string ChineseLanguage = "chinese";
        private static Dictionary<int, string> items;
        public static string LanguageType;

        /// <summary>
        /// Loads every item once, on first use of the class, from
        /// CfgDir\&lt;LanguageType&gt;\language.xml; a later ChangeLanguageType takes effect only
        /// after restart.
        /// </summary>
        static MultiLanguage()
        {
            items = new Dictionary<int, string>();
            LanguageType = GetLanguageType();
            XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.CfgDir, LanguageType + @"\language.xml"));
            XmlNodeList childNodes = document.SelectNodes("//item");
            document = null;
            foreach (XmlNode node in childNodes)
            {
                // A duplicate id throws here and fails the type initializer, so the class becomes
                // unusable.
                items.Add(node.Attributes["id"].Value.ToInt(), node.Attributes["text"].Value);
            }
            childNodes = null;
        }

        /// <summary>
        /// Unknown ids yield an empty string rather than throwing, so missing translations show
        /// blank.
        /// </summary>
        public static string GetText(int id)
        {
            if (items.ContainsKey(id))
            {
                return items[id];
            }
            return "";
        }

        /// <summary>
        /// 用编号 id 的文本设置窗体标题（WPF 窗口的 Title 或 WinForms 窗体的 Text）
        /// </summary>
        public static void SetLanguageFormName(int id, object form)
        {
            System.Reflection.PropertyInfo title = form.GetType().GetProperty("Title") ?? form.GetType().GetProperty("Text");
            if (title != null)
            {
                title.SetValue(form, GetText(id), null);
            }
        }

        /// <summary>
        /// Any failure reading LanguageConfig.xml, including a missing node or attribute, falls
        /// back to "chinese".
        /// </summary>
        private static string GetLanguageType()
        {
            try
            {
                XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.CfgDir, "LanguageConfig.xml"));
                string str = document.SelectSingleNode("//languageType").Attributes["defaultLanguage"].Value;
                document = null;
                return str;
            }
            catch
            {
                return "chinese";
            }
        }

        /// <summary>
        /// Only rewrites the stored choice; the loaded texts stay as they are.
        /// </summary>
        public static void ChangeLanguageType(string languageType)
        {
            string filename = Path.Combine(Utility.CfgDir, "LanguageConfig.xml");
            XmlDocument document = Utility.NewXmlDoc(filename);
            document.SelectSingleNode("//languageType").Attributes["defaultLanguage"].Value = languageType;
            document.Save(filename);
            document = null;
        }
    }
}
