/*
 * Maps a FeachType to a new thinning object whose settings are not yet loaded; any type other than
 * I, E or Q yields null.
 */
namespace DrateZa
{
    public class FeachFactory
    {
        /// <summary>
        /// 创建抽稀方式
        /// </summary>
        /// <param name="feachType">抽稀方式类型</param>
        public static BaseFeach CreateFeach(FeachType feachType)
        {
            BaseFeach res = null;
            switch (feachType)
            {
                case FeachType.I:
                    res = new IFeach();
                    break;
                case FeachType.E:
                    res = new EFeach();
                    break;
                case FeachType.Q:
                    res = new QFeach();
                    break;
                // Callers such as FeachInfo.LoadLayOut check for null before loading settings into
                // the new object.
                default:
                    break;
            }
            return res;
        }
    }
}
