/*
 * Holds information, a single line area and a coordinate manager; GetRatioX is a virtual hook
 * whose base version does nothing.
 */
namespace Display
{
    public class CalRatioX
    {
        public Information m_Information = null;

        public SingleLineArea m_LineArea = null;

        /// <summary>
        /// 座標管理クラス
        /// </summary>
        public PelsPosition m_PelsPosition = null;
        /// <summary>
        /// 論理物理座標の設定(ここを変えると、振り分け変わる）
        /// </summary>
        public virtual void GetRatioX()
        {

        }
    }
}
