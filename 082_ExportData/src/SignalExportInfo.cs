/*
 * Finds local peaks and valleys in a signal that is read in chunks and adds each one's x position
 * and y value to two lists. CalData must get the chunks in order, because it keeps the previous
 * chunk's last two samples and the last x position. This lets it test the samples at the chunk
 * border once the next chunk arrives. Before the first chunk, lastPatchData is double.MaxValue,
 * which marks that there is nothing to carry over.
 */
using System.Collections.Generic;
using System.Windows;
using Algorithm;

namespace ExportData
{
    class SignalExportInfo
    {
        public Signal Signal;
        private ExportParam ExportParam;
        private double lastPatchData;
        private double lastPatchPrev;
        private double lastPatchPos;

        public List<PVData> m_lstPeakList;

        public List<PVData> m_lstValleyList;

        public SignalExportInfo(Signal _Signal, ExportParam exportParam)
        {
            Signal = _Signal;
            ExportParam = exportParam;
            lastPatchData = double.MaxValue;
            m_lstValleyList = new List<PVData>();
            m_lstPeakList = new List<PVData>();
        }
        public void CalData(double[] xdata, double[] ydata, long readCount)
        {
            // A chunk with fewer than three samples is skipped entirely and leaves the
            // carried-over state unchanged.
            if (readCount < 3)
            {
                return;
            }
            double prevData = 0;
            double nextData = 0;
            double currData = 0;

            // ydata[1] is read below, so at least two samples are needed here.
            if (lastPatchData != double.MaxValue && ydata.Length >= 2)
            {
                // Tests the previous chunk's last sample, whose right neighbour is this chunk's
                // first sample.
                if (ExportParam.IsSavePeakList && lastPatchPrev <= lastPatchData && ydata[0] < lastPatchData)
                {
                    m_lstPeakList.Add(new PVData() { pos = lastPatchPos, data = lastPatchData });
                }
                if (ExportParam.IsSaveValleyList && lastPatchPrev >= lastPatchData && ydata[0] > lastPatchData)
                {
                    m_lstValleyList.Add(new PVData() { pos = lastPatchPos, data = lastPatchData });
                }
                // The first sample has no left neighbour in this chunk, so the previous chunk's
                // last sample serves as its left neighbour. The loop below starts at index 1 and
                // never tests this sample.
                if (lastPatchData <= ydata[0] && ydata[1] < ydata[0])
                {
                    m_lstPeakList.Add(new PVData()
                    {
                        pos = xdata[0],
                        data = ydata[0]
                    });
                }
                if (lastPatchData >= ydata[0] && ydata[1] > ydata[0])
                {
                    m_lstValleyList.Add(new PVData() { pos = xdata[0], data = ydata[0] });
                }
            }

            prevData = ydata[0];
            // Only the inner samples 1 to readCount-2 are tested here, because the last sample has
            // no right neighbour until the next chunk arrives.
            for (int i = 1; i < readCount - 1; i++)
            {
                nextData = ydata[i + 1];//后一个
                currData = ydata[i];//当前

                // On the left the comparison allows equal values, on the right it does not, so the
                // right end of a flat top counts. For example, with 1,3,3,2, index 1 fails because
                // its right neighbour equals it, and index 2 is recorded as the peak.
                if (ExportParam.IsSavePeakList && prevData <= currData && nextData < currData)
                {
                    m_lstPeakList.Add(new PVData()
                    {
                        pos = xdata[i],
                        data = ydata[i]
                    });
                }
                if (ExportParam.IsSaveValleyList && prevData >= currData && nextData > currData)
                {
                    m_lstValleyList.Add(new PVData()
                    {
                        pos = xdata[i],
                        data = ydata[i]
                    });
                }

                prevData = currData;
            }

            // The loop runs at least once, so nextData now holds ydata[readCount-1], the chunk's
            // last sample.
            lastPatchData = nextData;
            lastPatchPrev = ydata[readCount - 2];
            lastPatchPos = xdata[readCount - 1];
        }

        /// <summary>
        /// Empties both result lists.
        /// </summary>
        public void Dispose()
        {
            m_lstPeakList.Clear();
            m_lstValleyList.Clear();
        }
    }

    /// <summary>
    /// Holds one peak or valley: its x position and its y value.
    /// </summary>
    class PVData
    {
        public double pos;
        public double data;
    }
}
