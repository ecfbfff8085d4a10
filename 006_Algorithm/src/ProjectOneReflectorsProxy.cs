/*
 * Surface proxy with ID 3 that sets each surface input's test area to its rectangle area divided
 * by its point count, rounded to three decimals.
 */
using System.Windows;
using FenbeVel;
using ObdeVio;

namespace Algorithm
{
	public class ProjectOneReflectorsProxy : SurfaceLwhProxy
	{
		public ProjectOneReflectorsProxy()
		{
			ID = 3;
		}
		protected override void InitializeName()
		{
			name = ObdeVio.MultiLanguage.GetText(8137);
		}
		protected override void UpdateArea()
		{
            foreach (var item in SurfaceInputs)
            {
                string strSurface = item.Surface;
                int nSurlace = 0;
                if (!string.IsNullOrEmpty(strSurface))
                {
                    // An empty or unparsable Surface leaves the index at 0.
                    int.TryParse(strSurface, out nSurlace);
                }
                // For example, an area of 12 over 4 points gives 3.000.
                item.TestArea = ExtFun.Round(SPWHelper.GetRectangleArea(this.Group.Parameters, nSurlace) / GetPointCount(nSurlace), 3);
            }
		}
	}
}
