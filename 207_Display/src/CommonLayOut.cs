/*
 * Provides the ordinary chart layout, which differs from the base layout only by using a
 * SerialSingleLineController for its lines.
 */
using System.Windows.Forms;
using Algorithm;


namespace Display
{
    /// <summary>
    /// 表示一般曲线图的布局
    /// </summary>
    class CommonLayOut : LayOut
    {
        /// <summary>
        /// 创建直线控制器
        /// </summary>
        protected override BaseLineController CreateLineController()
        {
            return new SerialSingleLineController();
        }
    }
}
