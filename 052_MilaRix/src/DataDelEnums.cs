namespace MilaRix
{
    public class CommonDefine
    {
        /// <summary>
        /// 数据删除视图提示的文字号(language.xml)
        /// </summary>
        public enum LanguageDefine
        {
            LANGUAGE_MODULE_NO_DELETE_DATA = 62602,     //没有选定要删除的数据
            LANGUAGE_MODULE_DELETE_DATA = 62603,        //确认删除所选数据
        }
    }
}

namespace Display
{
    /// <summary>
    /// 数据删除视图发给图形的命令号中OPERATE_ID没有的一项：选择框多图线删除模式(wParam为bool)。
    /// 取OPERATE_ID未用的204；图形(BaseChat)没有这一模式，不处理此号(ReceiveOperateID返回false)，与关闭时相同
    /// </summary>
    public enum PanelCmd
    {
        PANELCMD_SET_SELECT_RANGE_DEL_LINE = 204,
    }
}
