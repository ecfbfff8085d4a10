/*
 * Turns one measured shape at a given frame into a NodeData with a single non-zero component. The
 * value is ScfcMag times a cosine that completes one period every 25 frames.
 */
using ObdeVio;
using PelviFen;
using JalneTec.Wpf3D.Presentation;
using System;

namespace MilaRix
{
    public static class ShapeHelper
    {
        public static NodeData CreateNodeData(ModalMeaShape shape, float time)
        {
            NodeData nd = new NodeData();

            nd.Coord = (CoordSystem)shape.Coordinate;
            nd.TestNo = shape.MeaNodeID;

            double length = CalData(shape, time);

            // A Dir ending in "-" flips the sign. For example, "Y-" puts -length into Y.
            if (shape.Dir.EndsWith("-"))
            {
                length *= -1;
            }

            // Dir must be non-empty, because only its first letter, in upper case, picks the
            // component. R shares the X slot and Θ shares the Y slot. An unrecognised letter
            // leaves every component at 0.
            string temp = shape.Dir.Substring(0, 1).ToUpper();

            if (temp == "X")
            {
                nd.X = length;
            }
            else if (temp == "Y")
            {
                nd.Y = length;
            }
            else if (temp == "Z")
            {
                nd.Z = length;
            }
            else if (temp == "R")
            {
                nd.X = length;
            }
            else if (temp == "Θ")
            {
                nd.Y = length;
            }
            else if (temp == "φ".ToUpper())
            {
                nd.Z = length;
            }

            return nd;
        }

        private static double CalData(ModalMeaShape shape, float ft)
        {
            // When the IsCalPhase setting is 0, the phase is snapped to +90 or -90; any other
            // value uses the measured phase as it is.
            int isCalPhase = ExtFun.ToInt(AppCfg.Setting["IsCalPhase"]);

            double tempPhase = shape.ScfcPhase;

            if (isCalPhase == 0)
            {
                ForceType FORCE_TYPE;
                // A ForceType on the shape takes priority over the model-wide MeasureForceType.
                if (!string.IsNullOrEmpty(shape.ForceType))
                {
                    FORCE_TYPE = shape.ForceType == "NOMEASURE_FORCE" ? ForceType.NOMEASURE_FORCE : ForceType.MEASUER_FORCE;
                }
                else
                {
                    FORCE_TYPE = ModelService.ST.ModelParam.MeasureForceType;
                }

                if (FORCE_TYPE == ForceType.NOMEASURE_FORCE)
                {
                    // Negative phases are moved into 0–360 first. For example, -30 becomes 330,
                    // which lies in [270, 360) and so snaps to 90; a phase of 180 snaps to -90.
                    tempPhase = (tempPhase < 0 ? (360 + tempPhase) : tempPhase);
                    if ((tempPhase >= 0 && tempPhase < 90) || (tempPhase >= 270 && tempPhase < 360))
                    {
                        tempPhase = 90;
                    }
                    else
                    {
                        tempPhase = -90;

                    }
                }
                else
                {
                    // Here only the sign counts: a phase of 0 or below gives -90.
                    if (tempPhase > 0)
                    {
                        tempPhase = 90;
                    }
                    else
                    {
                        tempPhase = -90;
                    }
                }
            }

            // At ft=0 with a phase of 90, the cosine is cos(π/2)=0, so the frame starts from zero
            // displacement.
            return shape.ScfcMag * Math.Cos(2.0 * Math.PI * ft / 25.0 + tempPhase * Math.PI / 180);
        }
    }
}
