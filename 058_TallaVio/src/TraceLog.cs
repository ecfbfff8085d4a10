/*
 * Trace accepts a message and discards it.
 */
namespace TallaVio
{
    /// <summary>
    /// 日志类（由于此处Trace存在BUG，因此定义设一个类）
    /// </summary>
    static class TraceLog
    {
        public static void Trace(string message)
        {
        }
    }
}
