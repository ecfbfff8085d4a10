using System;

namespace ThreeDGraph
{
    /// <summary>
    /// Class to hold the x/y/z/w of a vertex.
    /// </summary>
    public struct Point3
    {
        /// <summary>
        /// x-axis value
        /// </summary>
        public float X;

        /// <summary>
        /// y-axis value
        /// </summary>
        public float Y;

        /// <summary>
        /// z-axis value
        /// </summary>
        public float Z;

        /// <summary>
        /// w-axis value
        /// </summary>
        public float W;

        /// <summary>
        /// Caller-assigned position of the vertex; none of the transforms read or change it.
        /// </summary>
        public int Index;

        /// <summary>
        /// Obvious constructor
        /// </summary>
        /// <param name="x">x value of vertex</param>
        /// <param name="y">y value of vertex</param>
        /// <param name="z">z value of vertex</param>
        /// <param name="w">w value of vertex</param>
        /// <param name="index">index of vertex</param>
        public Point3(float x, float y, float z, float w, int index)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
            Index = index;
        }

        /// <summary>
        /// Transforms this point by the given matrix
        /// </summary>
        /// <param name="m"></param>
        public void Transform(Matrix3 m)
        {
            // Matrix3 may be a value type, so a local copy keeps the call off the caller's
            // instance.
            Matrix3 m2 = m;
            float[] vectorMultiply = m2.VectorMultiply(new float[] { this.X, this.Y, this.Z, this.W });
            // assign transform to this object
            this.X = vectorMultiply[0];
            this.Y = vectorMultiply[1];
            this.Z = vectorMultiply[2];
            this.W = vectorMultiply[3];
        }    

        /// <summary>
        /// Normalises each axis to [-0.5, 0.5] inside the chart's bounding cube, rotates, then maps
        /// to pixels. Z is not written back, so only X and Y are usable after this call. An axis
        /// whose min equals its max divides by zero.
        /// </summary>
        public void Transform(Matrix3 m, WaterFallControl form, ChartStyle cs)
        {
            //Translate coordinate system so that the origin is in the center of the bounding cube
            float xt = (X - cs.XMin) / (cs.XMax - cs.XMin) - .5f;
            float yt = (Y - cs.YMin) / (cs.YMax - cs.YMin) - .5f;
            float zt = (Z - cs.ZMin) / (cs.ZMax - cs.ZMin) - .5f;
    
            Matrix3 m2 = m;
            // Apply rotation
            float[] vectorMultiply = m2.VectorMultiply(new float[] { xt, yt, zt, this.W });

            // assign transform to this object
            this.X = vectorMultiply[0];
            this.Y = vectorMultiply[1];
            
            float xfactor = 1;
            float xtrans = 1;
            float yfactor = 1;
            float ytrans = 1;

            //Adjust to display coordinates
            X = (xtrans + xfactor * X) * form.Width / 2;
            // Screen Y grows downward, so the rotated Y is subtracted to put larger values higher
            // up.
            Y = (ytrans - yfactor * Y) * form.Height / 2;
        }

        /// <summary>
        /// Log-height variant of Transform: Z is rescaled on a log axis before rotation and
        /// overwritten by the clamp when not positive.
        /// </summary>
        public void LogTransform(Matrix3 m, WaterFallControl form, ChartStyle cs)
        {
            float zt = 0;
            //Translate coordinate system so that the origin is in the center of the bounding cube
            float xt = (X - cs.XMin) / (cs.XMax - cs.XMin) - .5f;
            float yt = (Y - cs.YMin) / (cs.YMax - cs.YMin) - .5f;
            

            if (Z <=0 )
            {
                // Clamp to a tiny positive value so the logarithm is defined
                Z = 1e-40f;
            }

            // Log10(1) is zero, so a ZMax of 1 needs its own branch to avoid dividing by it.
            if (Math.Abs(cs.ZMax - 1) < 1e-6)
            {
                zt = (float)(10 * Math.Pow(10, Math.Log10(Z)) - .5);
            }
            else
            {
                // Example: ZMax = 100 and Z = 10 gives 10^(1/2) - 0.5, about 2.66.
                zt = (float)Math.Pow(10, Math.Log10(Z) / Math.Log10(cs.ZMax)) - .5f;
            }

            Matrix3 m2 = m;
            // Apply rotation
            float[] vectorMultiply = m2.VectorMultiply(new float[] { xt, yt, zt, this.W });

            // assign transform to this object
            this.X = vectorMultiply[0];
            this.Y = vectorMultiply[1];

            float xfactor = 1;
            float xtrans = 1;
            float yfactor = 1.1f;
            float ytrans = .13f;

            //Adjust to display coordinates
            X = (xtrans + xfactor * X) * form.Width / 2;
            // Unlike Transform, this applies 1.1 as the offset and 0.13 as the scale on Y.
            Y = (yfactor - ytrans*Y) * form.Height / 2;
        }

        public Point3 Clone()
        {
            // Point3 is a struct, so a memberwise copy duplicates every field.
            Point3 p = (Point3)this.MemberwiseClone();
            return p;
        }
    }
}
