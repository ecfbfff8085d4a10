/*
 * Turns a list of 3D control points into a triangle mesh of prism-shaped tubes, appending to the
 * four collections passed in. Triangulate picks one of two builders by IsSequence. Sequence makes
 * one tube per consecutive pair of points, and UnSequence makes one per disjoint pair. Each tube
 * is a ring of Slices vertices around the start point plus the same ring moved to the end point,
 * stored interleaved, so a segment takes Slices*2 vertices and all index arithmetic relies on that
 * layout. IsSolid adds end-cap fans, and in Sequence also triangles joining neighbouring tubes.
 */
namespace Graph3D
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    public class Wire : ModelBase
    {
        // Using a DependencyProperty as the backing store for IsSequence.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSequenceProperty =
            DependencyProperty.Register("IsSequence", typeof(bool), typeof(Wire),
                new PropertyMetadata(false, PropertyChanged));

        // Using a DependencyProperty as the backing store for IsSolid.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSolidProperty =
            DependencyProperty.Register("IsSolid", typeof(bool), typeof(Wire),
                new PropertyMetadata(false, PropertyChanged));

        // Using a DependencyProperty as the backing store for Thickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(Wire),
                new PropertyMetadata(1.0, PropertyChanged), value => (double)value >= 0);

        // Using a DependencyProperty as the backing store for Slices.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SlicesProperty =
            DependencyProperty.Register("Slices", typeof(int), typeof(Wire),
                new PropertyMetadata(3, PropertyChanged), value => (int)value > 2);

        /// <summary>
        /// 是否为序列线条<br/>
        /// 序列线条依次连接所有控制点<br/>
        /// 非序列线条仅连接控制点的奇偶项
        /// </summary>
        public bool IsSequence
        {
            get { return (bool)GetValue(IsSequenceProperty); }
            set { SetValue(IsSequenceProperty, value); }
        }

        /// <summary>
        /// 是否为实体<br/>
        /// 实体指线条两端由面板封闭
        /// </summary>
        public bool IsSolid
        {
            get { return (bool)GetValue(IsSolidProperty); }
            set { SetValue(IsSolidProperty, value); }
        }

        /// <summary>
        /// 粗细
        /// </summary>
        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// 边切分数<br/>
        /// 与视点矢量垂直的每个切口顶点数也是切分数
        /// </summary>
        public int Slices
        {
            // The registered validator only accepts values above 2, so every ring has at least
            // three vertices and the cap loops run at least once.
            get { return (int)GetValue(SlicesProperty); }
            set { SetValue(SlicesProperty, value); }
        }

        /// <summary>
        /// Adds nothing when Points is null or holds fewer than two points, since no segment can be
        /// formed.
        /// </summary>
        protected override void Triangulate(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures)
        {
            if (Points == null)
                return;
            if (Points.Count < 2)
                return;
            if (!IsSequence)
                UnSequence(vertices, normals, indices, textures);
            else
                Sequence(vertices, normals, indices, textures);
        }

        /// <summary>
        /// 序列线条三维转化
        /// </summary>
        private void Sequence(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures)
        {
            int en, eo;

            // Segment eo joins Points[eo-1] to Points[eo], and en is the index of its first
            // vertex. en advances by Slices*2 because each slice adds one start and one end
            // vertex; with Slices 4, segments start at 0, 8, 16.
            for (eo = 1, en = 0; eo < Points.Count; eo++, en += Slices * 2)
            {
                var s = new AxisAngleRotation3D();
                var x = new RotateTransform3D(s);
                var y = Points[eo] - Points[eo - 1];
                Vector3D z;
                // When the direction has no X or Y part (along the Z axis, or zero length), its
                // cross product with Z would be zero, so a fixed offset along -Y is used instead.
                if (y.X == 0 && y.Y == 0)
                {
                    z = new Vector3D(0, -1, 0);
                }
                else
                {
                    // Rotating y by 90 degrees about the normal of the plane holding y and the Z
                    // axis gives a vector perpendicular to y within that plane, used as the
                    // starting radius direction.
                    s.Axis = Vector3D.CrossProduct(y, new Vector3D(0, 0, 1));
                    s.Angle = -90;
                    z = y * x.Value;
                    z.Normalize();
                }
                // The same rotation object is reused: with the segment direction as its axis, x
                // now spins the radius around the wire.
                s.Axis = -y;
                // Radius vector of length Thickness/2; Thickness 1 gives a ring of radius 0.5.
                var a = Thickness / 2 * z;
                var b = Points[eo - 1];
                var c = Points[eo - 1] + y;
                for (int cw = 0; cw < Slices; cw++)
                {
                    // Slice cw sits at cw*360/Slices degrees; with Slices 3 that is 0, 120 and
                    // 240.
                    s.Angle = cw * 360.0 / Slices;
                    var cx = a * x.Value;
                    // The radial offset also serves as the outward normal for both the start and
                    // end vertex of the slice.
                    normals.Add(cx);
                    normals.Add(cx);
                    // Even indices hold start-ring vertices and odd ones end-ring vertices, so
                    // slice cw lives at en+cw*2 and en+cw*2+1.
                    vertices.Add(b + cx);
                    vertices.Add(c + cx);
                    var cy = en + cw * 2;
                    // The last slice wraps its side quad back to slice 0 at en and en+1 instead of
                    // cy+2 and cy+3.
                    if (cw >= Slices - 1)
                    {
                        indices.Add(cy);
                        indices.Add(en);
                        indices.Add(en + 1);
                        indices.Add(cy);
                        indices.Add(en + 1);
                        indices.Add(cy + 1);
                        if (!IsSolid)
                            continue;
                        // Joint triangles are only built when a next segment exists. Its start
                        // ring begins at en+Slices*2, which for the last slice equals cy+2.
                        if (eo >= Points.Count - 1)
                            continue;
                        indices.Add(cy + 1);
                        indices.Add(en + 1);
                        indices.Add(cy + 2);
                        indices.Add(cy + 1);
                        indices.Add(cy + 2);
                        indices.Add(cy + Slices * 2);
                    }
                    else
                    {
                        indices.Add(cy);
                        indices.Add(cy + 2);
                        indices.Add(cy + 3);
                        indices.Add(cy);
                        indices.Add(cy + 3);
                        indices.Add(cy + 1);
                        if (!IsSolid)
                            continue;
                        if (eo >= Points.Count - 1)
                            continue;
                        // Fills the gap between this end ring at cy+1, cy+3 and the next start
                        // ring at cy+Slices*2, cy+Slices*2+2.
                        indices.Add(cy + 1);
                        indices.Add(cy + 3);
                        indices.Add(cy + Slices * 2 + 2);
                        indices.Add(cy + 1);
                        indices.Add(cy + Slices * 2 + 2);
                        indices.Add(cy + Slices * 2);
                    }
                }
            }
            if (!IsSolid)
                return;
            // Steps back to the first vertex of the last segment, whose end ring gets the closing
            // cap. At least one segment always exists here, so the index is not negative.
            en -= Slices * 2;
            // Each cap is a fan of Slices-2 triangles. The start cap fans from vertex 0 over the
            // first start ring, and the end cap fans from en+1 over the last end ring, with
            // opposite winding. With Slices 3 this adds (0,4,2) and (en+1,en+3,en+5).
            for (int da = 3, cz = 0; da <= Slices; da++)
            {
                cz++;
                indices.Add(0);
                indices.Add(cz * 2 + 2);
                indices.Add(cz * 2);
                indices.Add(en + 1);
                indices.Add(en + 1 + cz * 2);
                indices.Add(en + 1 + cz * 2 + 2);
            }
        }

        /// <summary>
        /// 非序列线条三维转化
        /// </summary>
        private void UnSequence(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures)
        {
            int en, eo;

            // Points are taken in disjoint pairs (0,1), (2,3) and so on, so with an odd count the
            // last point gets no segment. Each pair still uses Slices*2 vertices.
            for (eo = 1, en = 0; eo < Points.Count; eo += 2, en += Slices * 2)
            {
                var s = new AxisAngleRotation3D();
                var x = new RotateTransform3D(s);
                var y = Points[eo] - Points[eo - 1];
                Vector3D z;
                if (y.X == 0 && y.Y == 0)
                {
                    z = new Vector3D(0, -1, 0);
                }
                else
                {
                    s.Axis = Vector3D.CrossProduct(y, new Vector3D(0, 0, 1));
                    s.Angle = -90;
                    z = y * x.Value;
                    z.Normalize();
                }
                s.Axis = -y;
                var a = Thickness / 2 * z;
                var b = Points[eo - 1];
                var c = Points[eo - 1] + y;
                for (int cw = 0; cw < Slices; cw++)
                {
                    s.Angle = cw * 360.0 / Slices;
                    var cx = a * x.Value;
                    vertices.Add(b + cx);
                    vertices.Add(c + cx);
                    // Start vertices get texture coordinate (0,0) and end vertices (1,1), matching
                    // the interleaved order.
                    textures.Add(new Point(0, 0));
                    textures.Add(new Point(1, 1));
                    normals.Add(cx);
                    normals.Add(cx);
                    var cy = en + cw * 2;
                    if (cw >= Slices - 1)
                    {
                        indices.Add(cy);
                        indices.Add(en);
                        indices.Add(en + 1);
                        indices.Add(cy);
                        indices.Add(en + 1);
                        indices.Add(cy + 1);
                    }
                    else
                    {
                        indices.Add(cy);
                        indices.Add(cy + 2);
                        indices.Add(cy + 3);
                        indices.Add(cy);
                        indices.Add(cy + 3);
                        indices.Add(cy + 1);
                    }
                }
                // Segments here are separate, so there are no joints, and each solid segment is
                // capped on its own.
                if (!IsSolid)
                    continue;
                // cz walks the ring in steps of 2 from en, fanning the start cap from en over even
                // indices and the end cap from en+1 over odd ones. With Slices 4 the start cap
                // gets (en,en+2,en+4) and (en,en+4,en+6).
                for (int da = 3, cz = en; da <= Slices; da++, cz += 2)
                {
                    indices.Add(en);
                    indices.Add(cz + 2);
                    indices.Add(cz + 4);
                    indices.Add(en + 1);
                    indices.Add(cz + 3);
                    indices.Add(cz + 5);
                }
            }
        }
    }
}
