
/*
 * Custom scan surface proxy with ID 18: for each path from GetAreaAndPointCount, it sets TestArea
 * on every surface input whose Surface text is that path's number.
 */
namespace Algorithm
{
    public class ScanCustomProxy : SurfaceCustomProxy
    {
        public ScanCustomProxy()
        {
            ID = 18;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8133);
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
                        // This is the area per measurement point to 3 places, for example 8 m²
                        // over 5 points gives 1.6. Several inputs naming the same path all get
                        // this same value.
                        item.TestArea = ObdeVio.ExtFun.Round(totalArea / pointCount, 3);
                    }
                }
            }
        }
    }
}
