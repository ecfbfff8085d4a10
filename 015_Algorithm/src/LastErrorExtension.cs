namespace Algorithm
{
    /// <summary>
    /// 系统错误码的文字说明
    /// </summary>
    public static class LastErrorExtension
    {
        public static string GetLastErrorDescription(int lastError)
        {
            return new System.ComponentModel.Win32Exception(lastError).Message;
        }
    }
}
