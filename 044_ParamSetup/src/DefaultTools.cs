using System.Windows;

namespace Tools
{
    /// <summary>
    /// 常用界面工具
    /// </summary>
    public static class DefaultTools
    {
        //以消息框显示一段文字
        public static void FromStrToMsgbox(string str)
        {
            MessageBox.Show(str);
        }
    }
}
