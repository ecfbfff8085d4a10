/*
 * Builds a new filter for a smoothing code: SmoothDefine.AveSmooth gives the sliding filter, and
 * any other value, unknown codes included, gives the S-G filter.
 */
namespace Algorithm
{
    public class VAFilterFactroy
    {
        /// <summary>
        /// 根据平滑方式得到平滑算法滤波器
        /// </summary>
        public static VABaseFilter CreateFilter(int filterType)
        {
            VABaseFilter filter = null;
            switch (filterType)
            {
                case SmoothDefine.AveSmooth:
                	filter = new VASlidingFilter();
                	break;
                default:
                	filter = new VASGFilter();
                	break;
            }
            return filter;
        }
    }
}
