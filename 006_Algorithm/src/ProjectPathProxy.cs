/*
 * A path-method surface proxy that sets its algorithm ID and localized name, and spreads one
 * rectangle area equally over the input paths.
 */
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 路径法，继承于简易法
    /// </summary>
    public class ProjectPathProxy : SurfaceLwhPathCountProxy
    {
        public ProjectPathProxy()
        {
            ID = (int)ALGORITHMTYPES.PROJECT_PATH;
        }

        protected override void InitializeName()
        {
            name = MultiLanguage.GetText(8139);
        }

        protected override void UpdateArea()
        {
            // 由于路径法只需要输入长宽高，直接取长宽高作为路径法中面积计算的依据
            double area = SPWHelper.GetRectangleAllArea(Group.Parameters);

            // 将路径法的面积设为平均
            foreach (var item in SurfaceInputs)
            {
                // For example an area of 10 with PathCount 3 gives each item 3.333.
                item.TestArea = ExtFun.Round((area / PathCount), 3);
            }
        }
    }
}
