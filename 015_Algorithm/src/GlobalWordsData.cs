namespace Algorithm
{
    /// <summary>
    /// 全局设置
    /// </summary>
    public class GlobalWordsData
    {
        static readonly GlobalWordsData s_Instance = new GlobalWordsData();

        public static GlobalWordsData GetInstance()
        {
            return s_Instance;
        }

        /// <summary>
        /// 是否使用信号附带的时间文件给出数据时间(默认使用)
        /// </summary>
        public bool IsSupportConfigTime { get; set; } = true;
    }
}
