/*
 * Holds one identified mode: its index, frequency, damping ratio and type label, plus SourceIndex,
 * which StaticMethod.FillArray uses to pick this mode's frequency and pole out of the full arrays.
 * Clone copies all five stored properties into a new instance.
 */
namespace MilaRix
{
    public class ModeEntity
    {
        public int ModeIndex { get; set; }

        public double ModeFreq { get; set;}

        /// <summary>
        /// 比率范围为(0,1),可以乘以100 成为百分比, 与阻尼比(dimensionless)的单位相同。
        /// </summary>
        public double ModeDump { get; set; }

        /// <summary>
        /// 比率范围为(0,1),可乘以100 成为百分比, 以与阻尼比(dimensionless)单位相同
        /// </summary>
        public double ModeDumpPercent
        {
            // For example, a ModeDump of 0.025 gives 2.5.
            get { return ModeDump * 100; }
        }

        /// <summary>
        /// 物理,虚拟,噪声,错误
        /// </summary>
        public string ModeType { get; set; }

        public int SourceIndex { get; set; }

        public virtual ModeEntity Clone()
        {
            return new ModeEntity()
            {
                ModeIndex = this.ModeIndex,
                ModeFreq = this.ModeFreq,
                ModeDump = this.ModeDump,
                ModeType = this.ModeType,
                SourceIndex=this.SourceIndex
            };
        }
    }

}
