namespace ViewControl
{
    public class XYDefine
    {
        /// <summary>
        /// Name id passed to SetupForWord when the ActiveX control loads.
        /// </summary>
        public const int CHAT_NAMEID = 2701;
    }
}
