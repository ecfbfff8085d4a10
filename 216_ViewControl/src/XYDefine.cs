namespace ViewControl
{
    public class XYDefine
    {
        /// <summary>
        /// Name id passed to SetupForWord when the ActiveX control loads.
        /// </summary>
        public const int CHAT_NAMEID = 2701;

        /// <summary>
        /// The chart's key in the plug-in list and in saved layouts (ViewControlID); the part names
        /// none, so it is chosen here.
        /// </summary>
        public const string CHAT_GUID = "AE676F01-C151-4EB3-8A6F-E34F72663008";
    }
}
