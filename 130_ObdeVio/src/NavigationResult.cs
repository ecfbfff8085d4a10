/*
 * Carries a navigation outcome: a failure flag that starts false and a message that starts empty.
 * Any caller can freely read and overwrite both.
 */
namespace ObdeVio
{
    /// <summary>
    /// ナビゲーションの結果を格納するクラス
    /// </summary>
    public class NavigationResult
    {
        /// <summary>
        /// ナビゲーションの失敗フラグ
        /// </summary>
        private bool isFail = false;

        /// <summary>
        /// ナビゲーションが失敗した場合のメッセージ
        /// </summary>
        private string message = "";

        public bool IsFail
        {
            get { return isFail; }
            set { isFail = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
