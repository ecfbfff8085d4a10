/*
 * Proxy that splits a quarter of SPWHelper.GetCycleArea evenly across the measure points of each
 * surface input.
 */
using Common;
using ObdeVio;

namespace Algorithm
{
	public class ProjectQuarterSphereProxy : SurfaceMeasurePointCountProxy
	{
		public ProjectQuarterSphereProxy()
		{
			ID = Results.ProjectQuarterSphere;
		}

		protected override void InitializeName()
		{
			name = MultiLanguage.GetText(8135);
		}

		protected override void UpdateArea()
		{
			// For example, an area of 8 gives 2, and with 4 points each input gets 0.5, rounded to
			// three decimals.
			double area = SPWHelper.GetCycleArea(Group.Parameters) / 4.0;
			foreach (SurfaceInputModel model in SurfaceInputs)
			{
				model.TestArea = ExtFun.Round(area / MeasurePointCount, 3);
			}
		}
	}
}
