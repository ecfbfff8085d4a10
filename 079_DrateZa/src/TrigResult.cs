/*
 * Holds the index, voltage and current of a trigger point; the trigger checks fill TrigVol or
 * TrigCurrent through their ref parameter. Reset zeroes all three, and the constructor calls it.
 * Clone is a MemberwiseClone, which yields a fully independent copy because every field is an int
 * or a float.
 */
namespace DrateZa
{
    public class TrigResult
    {
        #region 属性

        /// <summary>
        /// 触发点序号(从0开始)
        /// </summary>
        public int TrigIndex 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 触发点电压
        /// </summary>
        public float TrigVol 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 触发点电流
        /// </summary>
        public float TrigCurrent 
        { 
            get; 
            set; 
        }

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public TrigResult()
        {
            Reset();
        }

        /// <summary>
        /// 复位
        /// </summary>
        public void Reset()
        {
            TrigIndex = 0;
            TrigVol = 0;
            TrigCurrent = 0;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>TrigResult</returns>
        public TrigResult Clone()
        {
            return this.MemberwiseClone() as TrigResult;
        }

        #endregion
    }
}
