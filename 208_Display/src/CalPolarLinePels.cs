/*
 * Builds a line's pixel points as the base class does and then keeps a list of note marks beside
 * them. Each mark holds a sample's x, y, its z value as text, its pixel point and a key made from
 * time divided by the coordinate data's delta. A full recompute clears the list and rebuilds it
 * from all stored coordinates. An incremental sample pass first drops marks whose key lies outside
 * the range from time 0 to the last sample time, then updates or adds marks. Marks are matched
 * only by key, so samples whose times truncate to the same key share one mark, and the last of
 * them wins.
 */
using System.Drawing;
using Algorithm;

namespace Display
{
    public class CalPolarLinePels : CalCommonLinePels
    {
        public override void CalLinePelsData()
        {
            // If any calculator or the data is missing, nothing is recomputed and the previous
            // pixel data and marks stay as they were.
            if (m_CalYPels == null || m_PelsPosition == null || m_LineCoordData == null || m_CalXPels == null) return;

            base.CalLinePelsData();

            CalCanSpeedAll(m_LineCoordData.m_aXLineCoordData, m_LineCoordData.m_aYLineCoordData,
                m_LineCoordData.m_aZLineCoordData, m_PelsPosition.m_aLinePelsData);
        }

        public override void CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, float[] aZData, float[] aTimeData, out Point[] aSamplePelsData)
        {

            // Callers get null rather than an empty array when a calculator is missing or there is
            // no Y data.
            if (m_CalXPels == null || m_CalYPels == null || aYData == null || aYData.Length == 0)
            {
                aSamplePelsData = null;
                return;
            }
            base.CalSamplePelsData(nStartPos, aXData, aYData, out aSamplePelsData);
            CalCanSpeed(aXData, aYData, aZData, aTimeData, aSamplePelsData);
        }

        private void CalCanSpeed(float[] aXData, float[] aYData, float[] zData, float[] aTimeData, Point[] aSamplePelsData)
        {
            if (zData == null) return;

            if (zData.Length == 0) return;

            // This reads the last time element, so aTimeData must be non-empty. The loop below
            // also indexes the Y, Z, time and pixel arrays at each X index, so each of them must
            // be at least as long as aXData.
            RemoveMark(0, aTimeData[aTimeData.Length - 1]);

            for (int i = 0; i < aXData.Length; i++)
            {
                if (ModifyMark(aXData[i], aYData[i], zData[i], aTimeData[i], aSamplePelsData[i])) continue;

                AddMark(aXData[i], aYData[i], zData[i], aTimeData[i], aSamplePelsData[i]);
            }
        }

        private void CalCanSpeedAll(float[] aXData, float[] aYData, float[] zData, Point[] aSamplePelsData)
        {
            if (zData == null) return;

            if (zData.Length == 0) return;

            if (m_PelsPosition.m_lstNoteMark.Count > 0)
                m_PelsPosition.m_lstNoteMark.Clear();

            // The bound is the pixel array's length, so the coordinate, Z and time arrays must be
            // at least that long.
            for (int i = 0; i < aSamplePelsData.Length; i++)
            {
                if (ModifyMark(aXData[i], aYData[i], zData[i], m_LineCoordData.m_aTimeData[i], aSamplePelsData[i])) continue;

                AddMark(aXData[i], aYData[i], zData[i], m_LineCoordData.m_aTimeData[i], aSamplePelsData[i]);
            }
        }

        private void CalXYValue(float[] aXData, float aYData)
        {
        }

        private void RemoveMark(float startTime, float entTime)
        {
            // The casts truncate toward zero. With a delta of 0.5 and an end time of 10, a mark is
            // removed if its key is above 20 or below 0.
            m_PelsPosition.m_lstNoteMark.RemoveAll(item => item.m_NotePos > (long)(entTime / m_LineCoordData.m_dbDelta) || item.m_NotePos < (long)(startTime / m_LineCoordData.m_dbDelta));
        }


        private void AddMark(float x, float y, float z, float time, Point pos)
        {
            NoteMark noteMark = new NoteMark();
            noteMark.m_dpCoordValue.x = x;
            noteMark.m_dpCoordValue.y = y;
            noteMark.m_NoteText = z.ToString();
            noteMark.m_ipPelsValue.X = pos.X;
            noteMark.m_ipPelsValue.Y = pos.Y;
            noteMark.m_NotePos = (long)(time / m_LineCoordData.m_dbDelta);

            m_PelsPosition.m_lstNoteMark.Add(noteMark);
        }

        private bool ModifyMark(float x, float y, float z, float time, Point pos)
        {
            // This is exact key equality. For example, times 2.7 and 2.9 with a delta of 0.5 both
            // give key 5 and so hit the same mark.
            int index = m_PelsPosition.m_lstNoteMark.FindIndex(item => item.m_NotePos == (long)(time / m_LineCoordData.m_dbDelta));
            if (index < 0 || index >= m_PelsPosition.m_lstNoteMark.Count) return false;
            m_PelsPosition.m_lstNoteMark[index].m_dpCoordValue.x = x;
            m_PelsPosition.m_lstNoteMark[index].m_dpCoordValue.y = y;
            m_PelsPosition.m_lstNoteMark[index].m_NoteText = z.ToString();
            m_PelsPosition.m_lstNoteMark[index].m_ipPelsValue.X = pos.X;
            m_PelsPosition.m_lstNoteMark[index].m_ipPelsValue.Y = pos.Y;
            return true;
        }


    }

}
