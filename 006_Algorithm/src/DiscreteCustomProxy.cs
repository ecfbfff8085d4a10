
/*
 * Fills in the test area of each surface input: for each path from GetAreaAndPointCount, every
 * input whose Surface text parses to that path index gets the path's total area divided by its
 * point count.
 */
namespace Algorithm
{
    public class DiscreteCustomProxy : SurfaceCustomProxy
    {
        public DiscreteCustomProxy()
        {
            ID = 17;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8130);
        }

        protected override void UpdateArea()
        {
            var areaAndPointCounts = GetAreaAndPointCount();
            if (areaAndPointCounts == null || areaAndPointCounts.Count == 0)
            {
                return;
            }

            foreach (var t in areaAndPointCounts)
            {
                int pathIndex = t.Item1;
                double totalArea = t.Item2;
                int pointCount = t.Item3;
                foreach (var item in SurfaceInputs)
                {
                    string pathIndexStr = item.Surface;
                    int num;
                    if (!string.IsNullOrEmpty(pathIndexStr) && int.TryParse(pathIndexStr, out num) && num == pathIndex)
                    {
                        // Rounded to 3 places, for example 12.5 over 3 points gives 4.167. Inputs
                        // with empty or non-numeric Surface text keep their earlier TestArea.
                        item.TestArea = ObdeVio.ExtFun.Round(totalArea / pointCount, 3);
                    }
                }
            }
        }
    }
}
