/*
 * Process-wide statics shared by all hydrovalve charts; GetBaseControl and SetStyleParam overwrite
 * them, so the latest values win.
 */
using Algorithm;
using Display;

namespace ViewControl
{
    public class HydrovalveDefine
    {
        public static double DBAutoScaleCoief;
        public static IFindSignal FindSignal;
        public static IDataPreview DataPreView;
        public static StyleParamter StyleParam;//风格
        public static IProject Project = null;//工程
    }
}
