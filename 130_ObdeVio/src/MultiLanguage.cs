/*
 * Gets user interface text from the language.xml file in the folder of the current language under
 * the config directory. The language comes from LanguageConfig.xml, with "chinese" as the
 * fallback. Numeric ids are loaded by the static constructor, and string ids are loaded on the
 * first non-numeric lookup. Reflection helpers write these texts into the Title, Text or Header of
 * forms and controls. Translate walks a control tree and replaces string captions with texts keyed
 * by the root control's type and the caption. ChangeLanguageType rewrites only the config file and
 * does not change LanguageType or any text already loaded.
 */
namespace ObdeVio
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class MultiLanguage
    {
        public const string EnglishLanguage = "english";
        public const string ChineseLanguage = "chinese";
        /// <summary>
        /// Maps each item id, converted to int, to its text. It is filled once by the static
        /// constructor.
        /// </summary>
        private static Dictionary<int, string> items;

        /// <summary>
        /// 预定义文本编号(language.xml 的 item id)
        /// </summary>
        public enum PreDefTextIDDef
        {
            PreProjectOpen = 62101,
            PreProjectSwith = 62102,
            SUB_OBVETIX_MODULE_ANALYSIS_OPEN_FILE_FILTER = 62103,
            SUB_OBVETIX_MODULE_ANALYSIS_DEF_STR_3 = 62104,
        }
        public static string LanguageType;

        static MultiLanguage()
        {
            items = new Dictionary<int, string>();
            // This must run before the path is built because it names the subfolder, so "english"
            // reads CfgDir\english\language.xml.
            LanguageType = GetLanguageType();
            XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.CfgDir, LanguageType + @"\language.xml"));
            XmlNodeList childNodes = document.SelectNodes("//item");
            document = null;
            foreach (XmlNode node in childNodes)
            {
                // Add throws on a repeated id, and that exception makes the type initializer fail
                // for every later use of the class.
                items.Add(node.Attributes["id"].Value.ToInt(), node.Attributes["text"].Value);
            }
            childNodes = null;
        }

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
                // An unknown id sets the title to "".
                title.SetValue(form, GetText(id), null);
            }
        }

        /// <summary>
        /// 用键 key 的文本设置控件的标题（Title、Text 或 Header，取其一）
        /// </summary>
        public static void UpdateControlText(object control, string key)
        {
            System.Type type = control.GetType();
            System.Reflection.PropertyInfo title = type.GetProperty("Title") ?? type.GetProperty("Text") ?? type.GetProperty("Header");
            // Only the first property name found is tried. A Header of type object passes this
            // check because object accepts a string, while a Text that is not a string type is
            // skipped.
            if (title != null && title.PropertyType.IsAssignableFrom(typeof(string)))
            {
                title.SetValue(control, GetText(key), null);
            }
        }

        private static string GetLanguageType()
        {
            try
            {
                XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.CfgDir, "LanguageConfig.xml"));
                // A missing file, node or attribute that throws here falls to the catch and gives
                // "chinese".
                string str = document.SelectSingleNode("//languageType").Attributes["defaultLanguage"].Value;
                document = null;
                return str;
            }
            catch
            {
                return "chinese";
            }
        }

        public static void ChangeLanguageType(string languageType)
        {
            string filename = Path.Combine(Utility.CfgDir, "LanguageConfig.xml");
            XmlDocument document = Utility.NewXmlDoc(filename);
            document.SelectSingleNode("//languageType").Attributes["defaultLanguage"].Value = languageType;
            document.Save(filename);
            document = null;
        }

        /// <summary>
        /// Maps raw id strings to text, numeric ids included. It stays null until the first
        /// non-numeric key is looked up and then reads the language folder named by LanguageType at
        /// that moment.
        /// </summary>
        private static Dictionary<string, string> keyItems;

        /// <summary>
        /// 按文字编号（如 "Str0667"、"COMMON_029"）取 language.xml 中的文本；数字编号同 GetText(int)，找不到时为空
        /// </summary>
        public static string GetText(string key)
        {
            int id;
            // "62101" is served from the int dictionary, while "Str0667" goes to keyItems.
            if (int.TryParse(key, out id))
                return GetText(id);
            if (keyItems == null)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.CfgDir, LanguageType + @"\language.xml"));
                foreach (XmlNode node in document.SelectNodes("//item"))
                    dic[node.Attributes["id"].Value] = node.Attributes["text"].Value;
                keyItems = dic;
            }
            string text;
            // A null key is looked up as "".
            return keyItems.TryGetValue(key ?? "", out text) ? text : "";
        }

        /// <summary>
        /// 按来源和原文取译文：language.xml 中编号为 "来源\原文" 的项；没有时为原文
        /// </summary>
        public static string GetText(string source, string text)
        {
            // For source "App\Ns\MainWindow" and text "Open" the key is "App\Ns\MainWindow\Open".
            // Because "" marks a miss, an item with empty text also returns the original.
            string result = GetText(source + "\\" + text);
            return result != "" ? result : text;
        }

        /// <summary>
        /// 共用实例：MultiLanguage._In.Translate(控件)
        /// </summary>
        public static readonly MultiLanguage _In = new MultiLanguage();

        /// <summary>
        /// 自定义翻译字符串：控件及其子项(Content、Child、Children、Items)中为字符串的 Title/Content/Header
        /// 换成 GetText("程序集\命名空间\类", 原文)，类为传入的控件；没有译文时留原文
        /// </summary>
        public void Translate(object control)
        {
            System.Type type = control.GetType();
            // The source comes from the control passed in, so every child in the tree shares that
            // prefix.
            Translate(control, type.Assembly.GetName().Name + "\\" + type.Namespace + "\\" + type.Name);
        }

        private void Translate(object item, string source)
        {
            if (item == null)
                return;
            foreach (System.Reflection.PropertyInfo p in item.GetType().GetProperties())
            {
                // Indexed properties are skipped because GetValue with no index arguments would
                // throw for them.
                if (p.GetIndexParameters().Length != 0 || (p.Name != "Title" && p.Name != "Content" && p.Name != "Header"
                    && p.Name != "Child" && p.Name != "Children" && p.Name != "Items"))
                    continue;
                object value = p.GetValue(item, null);
                string text = value as string;
                if (text != null)
                {
                    // Only writable string properties are replaced, and a string Child is left as
                    // it is.
                    if (p.CanWrite && p.Name != "Child")
                        p.SetValue(item, GetText(source, text), null);
                }
                else if (value is System.Collections.IEnumerable)
                {
                    foreach (object child in (System.Collections.IEnumerable)value)
                        Translate(child, source);
                }
                else if (p.Name != "Title" && p.Name != "Header")
                {
                    // Non-string Content, Child, Children or Items values are descended into.
                    // Non-string Title and Header values are not, and a null value returns at
                    // once.
                    Translate(value, source);
                }
            }
        }
    }
}
