/*
 * Rectangular-surface proxy with ID 5 that disables faces 4 and 5 and sets each input's test area
 * from its face number.
 */
using ObdeVio;
using FenbeVel;
using Common;

namespace Algorithm
{
    /// <summary>
    /// 三投影面反射
    /// </summary>
    public class ProjectThreeReflectorsProxy : SurfaceLwhProxy
    {
        // 构造函数
        public ProjectThreeReflectorsProxy()
        {
            //面类型
            ID = 5;

            IsFace5Enabled = false;
            IsFace4Enabled = false;
        }

        // 初始化名称
        protected override void InitializeName()
        {
            name = MultiLanguage.GetText((int)TypeOfText.M_POWER_SURFACE_TYPE5);
        }

        // 更新面积
        protected override void UpdateArea()
        {
            foreach (var item in this.SurfaceInputs)
            {
                string surface = item.Surface;

                // A missing or non-numeric surface string leaves face 0, because TryParse writes 0
                // on failure. That face's rectangle area is then divided by its point count and
                // rounded to three places.
                int actualSurface = 0;
                if (!string.IsNullOrEmpty(surface))
                {
                    int.TryParse(surface, out actualSurface);
                }

                item.TestArea = ExtFun.Round(SPWHelper.GetRectangleArea(Group.Parameters, actualSurface) / this.GetPointCount(actualSurface), 3);
            }
        }
    }
}
