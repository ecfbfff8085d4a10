/*
 * Configures the two-reflector surface proxy: it sets the method ID and face 5 flag, picks a
 * localized name, and computes each surface input's test area.
 */
using ObdeVio;

namespace Algorithm
{
    public class ProjectTwoReflectorsProxy : SurfaceLwhProxy
    {
        public ProjectTwoReflectorsProxy()
        {
            ID = (int)ANSIMethods.Object_Method;
            IsFace5Enabled = false;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8136);
        }

        protected override void UpdateArea()
        {
            foreach (SurfaceInputModel si in SurfaceInputs)
            {
                string surface = si.Surface;
                int surfaceValue = 0;
                if (!string.IsNullOrEmpty(surface))
                {
                    int.TryParse(surface, out surfaceValue);
                }

                // A surface text that is empty or does not parse counts as surface 0. The
                // rectangle area is split evenly over the surface's points and rounded to 3
                // decimals, e.g. area 2.0 over 3 points gives 0.667.
                si.TestArea = ExtFun.Round(SPWHelper.GetRectangleArea(Group.Parameters, surfaceValue)/ GetPointCount(surfaceValue), 3);
            }
        }
    }
}
