/*
 * A box-shaped surface with measuring points on each face. Each point's area is its own face's
 * rectangle area divided by that face's point count. Noise and volume corrections are hidden, and
 * CheckConditions switches both off again after the base checks run.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 离散点六面体（一个长方体的每一面布置若干测点）
    /// </summary>
    public class DiscreteHexahedronProxy : SurfaceLwhProxy
    {
        public DiscreteHexahedronProxy()
            : base()
        {
            IsCorrectionNoiseDisplayed = false;
            IsCorrectionVolumnDisplayed = false;
            ID = 16;
        }
        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8132);//离散点六面体
        }

        public override bool IsLdVisible
        {
            get
            {
                return true;
            }
        }

        public override void CheckConditions()
        {
            base.CheckConditions();
            this.CanCorrectionVolumn = false;
            this.CanCorrectionNoise = false;
        }

        protected override void UpdateArea()
        {
            foreach (var f in this.SurfaceInputs)
            {
                var faceStr = f.Surface;
                int faceIndex = 0;
                if (!string.IsNullOrEmpty(faceStr))
                {
                    Int32.TryParse(faceStr, out faceIndex);
                }
                // Surface holds the face number as text, and empty or non-numeric text leaves the
                // face index at 0. Example: a face area of 6.0 with 4 points on that face gives
                // 1.5 per point, rounded to three decimals.
                f.TestArea = ObdeVio.ExtFun.Round(SPWHelper.GetRectangleArea(Group.Parameters, faceIndex) / GetPointCount(faceIndex), 3);
            }
        }
    }
}
