namespace FenbeVel
{
    /// <summary>
    /// DHMsgBox 的图标类型
    /// </summary>
    public enum DHMsgBoxIcon
    {
        None,
        Information,
        Warning,
        Error,
        Question,
        Success = Information,
        Achieve = Information,
        Info = Information,
        Warn = Warning,
        Alarm = Warning,
        Confirm = Question,
        MSGDIALOG_ICON_WARNING = Warning,
        MSGDIALOG_ICON_ERROR = Error,
        MSGDIALOG_ICON_QUESTION = Question,
        Exclamation = Warning,
        YesNo = Question,
    }
}
