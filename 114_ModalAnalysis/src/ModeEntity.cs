namespace ModalAnalysis
{
    /// <summary>
    /// Mode结构体
    /// </summary>
    public class ModeEntity
    {
        /// <summary>
        /// Mode序号
        /// </summary>
        public int ModeIndex { get; set; }

        /// <summary>
        /// Mode频率
        /// </summary>
        public double ModeFreq { get; set; }

        /// <summary>
        /// Mode阻尼值
        /// </summary>
        public double ModeDump { get; set; }

        /// <summary>
        /// Mode类型
        /// </summary>
        public string ModeType { get; set; }

        /// <summary>
        /// Mode所对应的文件
        /// </summary>
        public int SourceIndex { get; set; }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public virtual ModeEntity Clone()
        {
            // Returns a new instance with every field copied; ModeType is a string, so sharing the
            // reference is safe to mutate independently. Derived types override this to copy their
            // own fields.
            return new ModeEntity()
            {
                ModeIndex = ModeIndex,
                ModeFreq = ModeFreq,
                ModeDump = ModeDump,
                ModeType = ModeType,
                SourceIndex = SourceIndex
            };
        }
    }
}
