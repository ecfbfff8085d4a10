/*
 * Tracks one touch point by id with its down, previous and current positions; the two direction
 * properties compare the current point against the down point.
 */
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// 手指动作
    /// </summary>
    enum FingerAction
    {
        /// <summary>
        /// Non is -1, so Zoom is 0 and Pan is 1.
        /// </summary>
        Non = -1,
        /// <summary>
        /// 放大
        /// </summary>
        Zoom,
        /// <summary>
        /// 漫游
        /// </summary>
        Pan
    }

    class Finger
    {
        private const int SmallestPiex = 3;
        /// <summary>
        /// 手指ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 现在的坐标
        /// </summary>
        public Point NowLocation { get; set; }
        /// <summary>
        /// 上一次的移动的坐标（用来计算手指是否移动了）
        /// </summary>
        public Point LastLocation { get; set; }
        /// <summary>
        /// 落下的手指的坐标
        /// </summary>
        public Point DownLocation { get; set; }

        /// <summary>
        /// Strictly greater: with down at (10, 5) and now at (12, 5), X is increasing and Y is not,
        /// and a point back at the down position gives false for both.
        /// </summary>
        public bool IsXIncrease
        {
            get
            {
                var pt = this.NowLocation;
                return pt.X - DownLocation.X > 0;
            }
        }
        public bool IsYIncrease
        {
            get
            {
                var pt = this.NowLocation;
                return pt.Y - DownLocation.Y > 0;
            }
        }
    }
}
