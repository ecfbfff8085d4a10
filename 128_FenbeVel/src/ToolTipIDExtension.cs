/*
 * Builds WPF tooltips from XAML. ProvideValue maps the kind code in ID1 to a style fetched from
 * application resources and cached in static fields. It turns the numeric IDs in ID2 and ID3 into
 * localized title and body text and hands them to CreateToolTip. The result is a DHToolTip that
 * carries the title as its help topic. On load it sets that title as DHHelp's current topic and on
 * unload it clears it, so a ShowHelp call made while the tooltip is open targets that topic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using ObdeVio;

namespace FenbeVel
{
    /*设置控件的见名知意提示信息.
     * <Button>
            <ToolTipService.ToolTip>
                <ToolTipExtension:ToolTipIDExtension ID1 ="3" ID2 ="1" ID3 ="2"/>
            </ToolTipService.ToolTip>
        </Button>

        ID1 =1(纯文本,(多行),位置:下方)
        ID1 =2(标准提示信息:两行文本,标题,和详细说明.位置:下方)
        ID1 =3(带帮助样式的提示信息:两行文本,标题,和详细说明.位置:下方)

        ID2作为标题文本的ID,ID3作为详细说明文本的ID.所有提示信息都有一秒延迟.
     */
    public class ToolTipIDExtension : MarkupExtension//可调用的弹出信息扩展
    {
        /// <summary>
        /// These style caches are shared by every extension instance and filled lazily; if
        /// TryFindResource finds nothing, the field stays null and the lookup is tried again next
        /// time.
        /// </summary>
        private static Style toolTipWithHelpStyle;
        private static Style toolTipNormalStyle;
        private static Style toolTipSimpleStyle;

        //得到或者设置弹出方式.
        //1(纯文本,位置:下方)
        //2(标准提示信息:两行文本,标题,和详细说明.位置:下方)
        //3(带帮助样式的标准提示信息,位置:下方)
        private string mIDType;
        public string ID1
        {
            get { return mIDType; }
            set { mIDType = value; }
        }

        private string mContent2;//标题文本的ID
        public string ID2
        {
            get { return mContent2; }
            set { mContent2 = value; }
        }

        private string mContent3;//详细说明文本的ID
        public string ID3
        {
            get { return mContent3; }
            set { mContent3 = value; }
        }

        /// <summary>
        /// 设置窗口控件弹出提示信息
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)//XAML引用扩展时候,触发的函数,提供具体的信息控件
        {
            // Kind codes are matched as exact strings; any other value, null included, loads no
            // style.
            if (this.ID1 == "3")
            {
                if (toolTipWithHelpStyle == null)
                {
                    toolTipWithHelpStyle = (Style)Application.Current.TryFindResource("toolTipWithHelpStyle");
                }
            }
            else if (this.ID1 == "2")
            {
                if (toolTipNormalStyle == null)
                {
                    toolTipNormalStyle = (Style)Application.Current.TryFindResource("toolTipNormalStyle");
                }
            }
            else if (this.ID1 == "1")
            {
                if (toolTipSimpleStyle == null)
                {
                    toolTipSimpleStyle = (Style)Application.Current.TryFindResource("toolTipNormalStyle");
                }
            }

            string tipTitle;//提示信息标题
            string tipContent;//提示信息主要详细信息
            // ID2 and ID3 must be decimal integer strings for every kind; int.Parse throws on null
            // or non-numeric text before any tooltip is built.
            tipTitle = ObdeVio.MultiLanguage.GetText(int.Parse(ID2));
            tipContent = ObdeVio.MultiLanguage.GetText(int.Parse(ID3));

            return CreateToolTip(ID1, tipTitle, tipContent);
        }

        /// <summary>
        /// 创建一个提示信息
        /// </summary>
        public ToolTip CreateToolTip(string tipType, string tipTitle, string tipContent)
        {
            DHToolTip toolTip = new DHToolTip();

            // The localized title text, not its numeric ID, is what DHHelp later receives as the
            // CHM topic ID.
            toolTip.HelpUri = tipTitle;//标题作为此提示框的帮助主题.
            toolTip.FontFamily = new FontFamily("Microsoft YaHei");

            // For an unrecognized kind, no style and no content are set, but the placement and
            // delay below still apply.
            if (tipType == "3")
            {
                toolTip.Style = toolTipWithHelpStyle;
            }
            else if (tipType == "2")
            {
                toolTip.Style = toolTipNormalStyle;
            }
            else if (tipType == "1")
            {
                toolTip.Style = toolTipSimpleStyle;
            }

            // For example, ID1 = "2" yields a bold 13-point title with a 7-unit bottom margin
            // stacked above a wrapping 12-point body.
            if (tipType == "2" || tipType == "3")//带大标题的提示信息情况
            {
                StackPanel contentPanel = new StackPanel();

                TextBlock titleBlock = new TextBlock();
                titleBlock.Text = tipTitle;
                titleBlock.Margin = new Thickness(0, 0, 0, 7);
                titleBlock.FontSize = 13;
                titleBlock.FontWeight = FontWeights.Bold;
                contentPanel.Children.Add(titleBlock);

                TextBlock contentBlock = new TextBlock();
                contentBlock.Text = tipContent;
                contentBlock.FontSize = 12;
                contentBlock.TextWrapping = TextWrapping.Wrap;
                contentPanel.Children.Add(contentBlock);

                toolTip.Content = contentPanel;
            }
            else if (tipType == "1")//多行文字提示信息.
            {
                TextBlock contentBlock = new TextBlock();
                contentBlock.Text = tipContent;
                contentBlock.FontSize = 12;
                contentBlock.TextWrapping = TextWrapping.Wrap;
                toolTip.Content = contentBlock;
            }

            // These attached properties are set on the tooltip itself, so they travel with it to
            // whichever control hosts it.
            ToolTipService.SetPlacement(toolTip, PlacementMode.Bottom);//显示在控件的下方.
            ToolTipService.SetInitialShowDelay(toolTip, 1000);//延迟1秒显示

            return toolTip;
        }
    }

    /// <summary>
    /// 固定设计风格的提示信息.
    /// </summary>
    public class DHToolTip:ToolTip
    {
        private string mHelpUri;
        public string HelpUri
        {
            get { return mHelpUri; }
            set { this.mHelpUri = value; }
        }

        /// <summary>
        /// The handlers are attached once per instance here, so every DHToolTip reports its topic
        /// to the shared help manager as it shows and hides.
        /// </summary>
        public DHToolTip()
        {
            this.Loaded+=OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private   void OnLoaded(object sender, RoutedEventArgs e)
        {
            DHHelp.Instance.UpdateUri(this.HelpUri);
        }

        /// <summary>
        /// Clearing the topic to null makes a later ShowHelp open the index instead of this
        /// tooltip's topic.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DHHelp.Instance.UpdateUri(null);
        }
    }
}
