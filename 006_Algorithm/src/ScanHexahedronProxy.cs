
/*
 * Hexahedron scan proxy with ID 16 that hides and disables volume and noise correction. It sets
 * each input's test area to one box face's area over that face's point count.
 */
namespace Algorithm
{
    public class ScanHexahedronProxy : SurfaceLwhProxy
    {
        public ScanHexahedronProxy()
        {
            ID = 16;
            IsCorrectionNoiseDisplayed = false;
            IsCorrectionVolumnDisplayed = false;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8132);
        }

        public override bool IsLdVisible
        {
            get { return true; }
        }

        public override void CheckConditions()
        {
            // The base checks run first, so the two flags set after them stay false.
            base.CheckConditions();
            CanCorrectionVolumn = false;
            CanCorrectionNoise = false;
        }

        protected override void UpdateArea()
        {
            foreach (var item in SurfaceInputs)
            {
                string pathIndexStr = item.Surface;
                int pathIndex = 0;
                if (!string.IsNullOrEmpty(pathIndexStr))
                {
                    // Empty or non-numeric text leaves 0, and GetRectangleArea returns area 0 for
                    // that index.
                    int.TryParse(pathIndexStr, out pathIndex);
                }

                // For example, face 1 with SurfaceW 200 and SurfaceH 100 is 2 m², and over 4
                // points that gives 0.5.
                item.TestArea =
                    ObdeVio.ExtFun.Round(
                        SPWHelper.GetRectangleArea(Group.Parameters, pathIndex) / GetPointCount(pathIndex), 3);
            }
        }
    }
}
