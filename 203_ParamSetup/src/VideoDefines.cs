using System;

namespace ParamSetup
{
    /// <summary>
    /// 视频定义
    /// </summary>
    public class VideoDefines
    {
        /// <summary>
        /// SerialNumber: E9279C3D-6BA5-4268-ABDD-17B59A15A9A4
        /// </summary>
        public const String SerialNumber = "E9279C3D-6BA5-4268-ABDD-17B59A15A9A4";
        /// <summary>
        /// Channel
        /// </summary>
        public const int Channel = 6101;
        /// <summary>
        /// Switch
        /// </summary>
        public const int Switch = 6102;
        /// <summary>
        /// Save
        /// </summary>
        public const int Save = 6103;
        /// <summary>
        /// Desc
        /// </summary>
        public const int Desc = 6104;
        /// <summary>
        /// Character
        /// </summary>
        public const int Character = 6105;
        /// <summary>
        /// Setup
        /// </summary>
        public const int Setup = 6106;
    }
}
