/*
 * Opens a compiled HTML help file through Windows Forms help, picking the Chinese or English
 * manual once, from the language setting, when the single shared instance is first created.
 * Tooltips push a topic ID in through UpdateUri as they load and clear it as they unload. ShowHelp
 * then opens that topic while one is set and the help index otherwise, and does nothing when the
 * file is missing.
 */
using System.IO;
using System.Windows.Forms;

namespace FenbeVel
{
    /// <summary>
    /// 帮助管理器需要设计成单例对象
    /// </summary>
    public class DHHelp
    {
        //完整的chm路径
        private string chmFile;
        //当前的主题ID
        private string chmTopicId;

        private static DHHelp instance;
        public static DHHelp Instance
        {
            get
            {
                if (instance == null)
                    instance = new DHHelp();
                return instance;
            }
        }

        private DHHelp()
        {
            // The comparison ignores case, so "English" or "ENGLISH" selects the English manual;
            // every other value, null included, selects the Chinese one.
            if (string.Compare(ObdeVio.MultiLanguage.LanguageType, "english", true) != 0)
            {
                this.chmFile = Path.Combine(ObdeVio.Utility.BaseDir,"Manual_Chn.chm");
            }
            else
            {
                this.chmFile = Path.Combine(ObdeVio.Utility.BaseDir, "Manual_En.chm");
            }
        }

        public bool IsEnable
        {
            get
            {
                // The file is checked on each call, so a manual added or removed after startup is
                // noticed.
                return File.Exists(chmFile);
            }
        }

        public void UpdateUri(string topicId)
        {
            this.chmTopicId = topicId;
        }
        public void ShowHelp()
        {
            // 没有帮助文件
            if (!IsEnable)
            {
                return;
            }

            // A null or empty topic, as set when a tooltip unloads, falls back to the index.
            if (!string.IsNullOrEmpty(chmTopicId))
            {
                Help.ShowHelp(null, chmFile, HelpNavigator.TopicId, chmTopicId);
            }
            else
            {
                Help.ShowHelpIndex(null, chmFile);
            }
        }
    }
}
