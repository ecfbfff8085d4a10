/*
 * Collects DXF LINE entities with a flat scan of code/value line pairs and turns them into a
 * Mesh3DDomain made of line segments. Import fills the lines list: a LINE value opens a new
 * DxfLine, which is kept once all six of its coordinates are read. Element and DumpBySharedPoints
 * then read that list. The first gives each segment its own two points, and the second reuses
 * endpoints that BribeDex.Find locates. Import must run first, and the list is never cleared, so
 * repeated calls add to it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Media3D;
namespace JalneTec.Wpf3D.Core
{
    class DxfLineImport
    {
        /// <summary>
        /// Completed segments in file order.
        /// </summary>
        List<DxfLine> lines = new List<DxfLine>();
        /// <summary>
        /// Segment being filled. It is null between a completed segment and the next LINE value,
        /// and coordinate pairs are ignored while it is null.
        /// </summary>
        DxfLine dxfLine;
        string groupCode;
        string groupValue;
        public bool Import(string fileName)
        {
            int lineCount = 0;
            using (StreamReader reader = new StreamReader(fileName))
            {
                string txtLine;
                int readAt = 0;
                while ((txtLine = reader.ReadLine()) != null)
                {
                    // The raw line is compared without trimming, and the test runs on code lines
                    // as well as value lines.
                    if (txtLine.Equals("EOF")) { break; }
                    if (readAt++ % 2 == 0) { groupCode = txtLine.Trim(); }
                    else
                    {
                        groupValue = txtLine.Trim();
                        // A LINE value under any group code starts a new segment and drops any
                        // unfinished one.
                        if (groupValue.Equals("LINE"))
                        {
                            lineCount++;
                            dxfLine = new DxfLine();
                        }
                        else
                        {
                            if (dxfLine != null)
                            {
                                // Codes 10/20/30 are the start X/Y/Z and 11/21/31 the end X/Y/Z.
                                // Text that is not a number makes double.Parse throw out of
                                // Import.
                                if (groupCode.Equals("10")) { dxfLine.start[0] = double.Parse(groupValue, CultureInfo.InvariantCulture); }
                                else if (groupCode.Equals("20")) { dxfLine.start[1] = double.Parse(groupValue, CultureInfo.InvariantCulture); }
                                else if (groupCode.Equals("30")) { dxfLine.start[2] = double.Parse(groupValue, CultureInfo.InvariantCulture); }
                                else if (groupCode.Equals("11")) { dxfLine.end[0] = double.Parse(groupValue, CultureInfo.InvariantCulture); }
                                else if (groupCode.Equals("21")) { dxfLine.end[1] = double.Parse(groupValue, CultureInfo.InvariantCulture); }
                                else if (groupCode.Equals("31")) { dxfLine.end[2] = double.Parse(groupValue, CultureInfo.InvariantCulture); }
                                // The segment is kept as soon as all six coordinates are set, so
                                // later pairs of the same entity are ignored.
                                if (dxfLine.IsValid)
                                {
                                    lines.Add(dxfLine);
                                    dxfLine = null;
                                }
                            }
                        }
                    }
                }
            }
            // True when at least one segment has been collected, counting segments from earlier
            // calls.
            return 0 < lines.Count;
        }
        /// <summary>
        /// Builds a domain where segment i owns points 2i and 2i+1, with no merging. Three segments
        /// give six points and the index list 0,1,2,3,4,5, which LineHelper.Translate receives with
        /// the positions.
        /// </summary>
        internal Domain.Mesh3DDomain Element
        {
            get
            {
                Domain.Mesh3DDomain retDomain = new Domain.Mesh3DDomain();
                List<Point3D> pnts = new List<Point3D>(lines.Count * 2);
                for (int i = 0; i < lines.Count; i++)
                {
                    pnts.Add(new Point3D(lines[i].start[0], lines[i].start[1], lines[i].start[2]));
                    pnts.Add(new Point3D(lines[i].end[0], lines[i].end[1], lines[i].end[2]));
                }
                IList<Domain.Position3D> positions = retDomain.ImportPoint3DCollection(pnts);

                Int32Collection ic = new Int32Collection();
                for (int i = 0; i < lines.Count; i++)
                {
                    ic.Add(i * 2);
                    ic.Add(i * 2 + 1);
                }
                List<Domain.Line3D> l3ds = LineHelper.Translate(positions, ic);
                retDomain.ImportLine3DCollection(l3ds);
                return retDomain;
            }
        }
        /// <summary>
        /// Builds the same segments but reuses a point whenever BribeDex.Find returns an index
        /// other than -1; the index list still holds two entries per segment. If Find matches B for
        /// segments A-B and B-C, the points are A, B, C and the indices 0,1,1,2.
        /// </summary>
        internal Domain.Mesh3DDomain DumpBySharedPoints()
        {
            Domain.Mesh3DDomain retDomain = new Domain.Mesh3DDomain();
            List<Point3D> pnts = new List<Point3D>();
            Int32Collection sharedIndices = new Int32Collection();

            int id;
            Point3D pntTmp, pntTmp2;
            for (int i = 0; i < lines.Count; i++)
            {
                pntTmp = new Point3D(lines[i].start[0], lines[i].start[1], lines[i].start[2]);
                pntTmp2 = new Point3D(lines[i].end[0], lines[i].end[1], lines[i].end[2]);
                id = BribeDex.Find(pntTmp, pnts);
                // -1 means no match, so the point is appended and its new last index is used.
                if (-1 == id)
                {
                    pnts.Add(pntTmp);
                    sharedIndices.Add(pnts.Count - 1);
                }
                else
                {
                    sharedIndices.Add(id);
                }
                id = BribeDex.Find(pntTmp2, pnts);
                if (-1 == id)
                {
                    pnts.Add(pntTmp2);
                    sharedIndices.Add(pnts.Count - 1);
                }
                else
                {
                    sharedIndices.Add(id);
                }
            }
            IList<Domain.Position3D> positions = retDomain.ImportPoint3DCollection(pnts);
            List<Domain.Line3D> l3ds = LineHelper.Translate(positions, sharedIndices);
            retDomain.ImportLine3DCollection(l3ds);
            return retDomain;
        }
        /// <summary>
        /// Formats a count line and then one numbered line per item, numbering from 1. Segment i
        /// has points 2i+1 and 2i+2, so the first segment writes points 1 and 2 and the index line
        /// "1 1 2".
        /// </summary>
        private void Dump()
        {
            StringBuilder strPnt = new StringBuilder();
            strPnt.AppendLine(string.Format("{0}", lines.Count * 2));
            StringBuilder strIndx = new StringBuilder();
            strIndx.AppendLine(string.Format("{0}", lines.Count));
            for (int i = 0; i < lines.Count; i++)
            {
                strPnt.AppendLine(string.Format("{0} {1} {2} {3}", i * 2 + 1, lines[i].start[0], lines[i].start[1], lines[i].start[2]));
                strPnt.AppendLine(string.Format("{0} {1} {2} {3}", i * 2 + 2, lines[i].end[0], lines[i].end[1], lines[i].end[2]));

                strIndx.AppendLine(string.Format("{0} {1} {2}", i + 1, i * 2 + 1, i * 2 + 2));
            }
        }
    }
    /// <summary>
    /// NaN marks a coordinate not yet read; start and end each hold X, Y, Z.
    /// </summary>
    class DxfLine
    {
        public double[] start;
        public double[] end;
        internal DxfLine() { start = new double[] { double.NaN, double.NaN, double.NaN }; end = new double[] { double.NaN, double.NaN, double.NaN }; }
        /// <summary>
        /// True only when all six coordinates have been read.
        /// </summary>
        internal bool IsValid
        {
            get
            {
                return !double.IsNaN(start[0]) && !double.IsNaN(start[1]) && !double.IsNaN(start[2]) &&
                       !double.IsNaN(end[0]) && !double.IsNaN(end[1]) && !double.IsNaN(end[2]);
            }
        }
        /// <summary>
        /// Resets all six values to NaN, the same state as a new instance.
        /// </summary>
        internal void Invalid()
        {
            start[0] = start[1] = start[2] = double.NaN;
            end[0] = end[1] = end[2] = double.NaN;
        }
    }
}
