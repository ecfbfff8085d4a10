/*
 * Holds the settings for one plotted line: the X and Y signals with their run serial numbers and
 * names, cursor and selection positions, scale types, digit counts and a time window made of
 * start, end, instant index and yellow line. Each Set… method stores its value and also raises the
 * matching flag in m_UseLineCustom, so a chosen setting is recorded as a customized one.
 * InitTimeSerialInfo derives the window from a preview or from a signal and stores it through
 * setPositionInfo. GetLineCondition is the virtual hook that subclasses override to turn these
 * fields into an AddLineInfo.
 */
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    public class BaseAgent
    {
        public Signal m_XSignal;
        public string m_strXRunSerialNumber;
        public string m_strXRunName;
        public Signal m_YSignal;
        public string m_strYRunSerialNumber;
        public string m_strYRunName;
        public Signal m_YAssicateSignal;
        public ISignalInfoQuery m_iSignalInfoQuery;
        public double m_ScreenTime;
        public bool m_bBufferRead;
        protected bool m_isAnalysisPanel;
        protected double m_StartTime;
        protected double m_EndTime;
        protected int m_nIntantIndex;
        protected double m_YellowLine;
        public int m_nGetSerialDataFromFileCount;
        public int m_nGetStatDataFromFileCount;
        public bool m_bFreeze;
        public bool m_bUserSelectRect;
        public int m_nCursorLeft1;
        public int m_nCursorRight1;
        public int m_nCursorLeft2;
        public int m_nCursorRight2;
        public int m_nSelectLeft1;
        public int m_nSelectLeft2;
        public int m_nSelectRight1;
        public int m_nSelectRight2;
        protected CURSOR_TYPE m_CursorType;
        protected SCALE_TYPE m_nScaleType;
        protected SCALE_TYPE m_nXScaleType;
        protected int m_nXDigits;
        protected int m_nYDigits;
        protected UseLineCustom m_UseLineCustom;

        public BaseAgent()
        {
            m_strXRunSerialNumber = "";
            m_strXRunName = "";

            m_strYRunSerialNumber = "";
            m_strYRunName = "";

            m_bBufferRead = false;

            // With m_StartTime left at its default 0, the window spans 0 to 10 until a position is
            // set.
            m_EndTime = 10;
            m_nXDigits = m_nYDigits = 3;

            // Default read limits: 4000 for statistic data and 262144 (1024 * 256) for serial
            // data.
            m_nGetStatDataFromFileCount = 4000;
            m_nGetSerialDataFromFileCount = 1024 * 256;

            m_nXScaleType = SCALE_TYPE.SCALE_TYPE_AUTO;

            // Created here because the Set… methods write flags into it.
            m_UseLineCustom = new UseLineCustom();
            m_CursorType = CURSOR_TYPE.CURSOR_TYPE_SINGLE;
        }
        public void SetCursorType(CURSOR_TYPE type)
        {
            m_CursorType = type;
            m_UseLineCustom.m_bCustomCursor = true;
        }
        public void SetXScaleType(SCALE_TYPE nXScaleType)
        {
            m_nXScaleType = nXScaleType;
            m_UseLineCustom.m_bCustomXScale = true;
        }
        public void SetYScaleType(SCALE_TYPE type)
        {
            m_nScaleType = type;
            m_UseLineCustom.m_bCustomYScale = true;
        }
        public void SetXYDigit(int nX, int nY)
        {
            m_nXDigits = nX; m_nYDigits = nY;
            m_UseLineCustom.m_bCustomDigits = true;
        }
        /// <summary>
        /// The base version builds an empty AddLineInfo and reports false, meaning no line can be
        /// added.
        /// </summary>
        public virtual bool GetLineCondition(out AddLineInfo addline)
        {
            addline = new AddLineInfo();
            return false;
        }

        public void setPositionInfo(bool isanalysis, int nIntantIndex, double start, double end, double yellowline)
        {
            m_isAnalysisPanel = isanalysis;
            m_nIntantIndex = nIntantIndex;
            m_StartTime = start;
            m_EndTime = end;
            m_YellowLine = yellowline;
        }

        /// <summary>
        /// Has two modes: the analysis panel copies the preview's current area, and any other panel
        /// derives a 10-unit window from the signal's own buffer.
        /// </summary>
        public void InitTimeSerialInfo(IDataPreview preview, Signal signal = null, bool bAnalysisPanel = true)
        {
            int u1 = 0; double t1, t2, t3;
            if (bAnalysisPanel)
            {
                // Without a preview, the window falls back to index 0, 0 to 10, with the yellow
                // line at 0.
                if (null == preview)
                {
                    setPositionInfo(bAnalysisPanel, 0, 0, 10, 0);
                    return;
                }

                PreviewInfo pi = preview.GetTimeArea();

                u1 = pi.InstantIndex;
                t1 = pi.StartTime;
                t2 = pi.EndTime;
                t3 = preview.GetYellowLinePos();

                // For block serials, the instant index is mapped to a block data index at the
                // yellow line position.
                if (null != signal && signal.IsBlcokSerial())
                    u1 = signal.GetBlockDataIndex(u1, t3);

                setPositionInfo(bAnalysisPanel, u1, t1, t2, t3);
                return;
            }

            if (null == signal)
            {
                setPositionInfo(bAnalysisPanel, 0, 0, 10, 0);
                return;
            }

            // The last instant is count - 1, and a count of 0 stays at index 0.
            u1 = signal.GetInstantCount();
            if (u1 > 0)
                --u1;

            // The end time is truncated to an int and then rounded down to a multiple of 10. For
            // example, end pos 25600 at freq 1000 gives 25.6, then 25, then 20, so the window is
            // 20 to 30.
            if ((0 == signal.GetDataType()))
            {
                t1 = (int)(signal.GetSerialBufferEndPos() / signal.GetSampleFreq()) / 10 * 10;
            }
            else
            {
                t1 = (int)signal.GetStatBufferMaxTime() / 10 * 10;
            }
            t2 = t1 + 10;

            // A real-time continuous signal still receiving data shows one full screen from 0,
            // sized as max screen size / freq / rate.
            if (signal.IsRealTime() && !signal.IsAllDataReceive() && signal.IsContinueSampleMode())
            {
                t1 = 0;
                t2 = signal.GetMaxScreenSize() / signal.GetSampleFreq() / signal.GetSampleRate();
            }

            // Block serials point at the last block, clamped to 0 when there are no blocks.
            if (signal.IsBlcokSerial())
            {
                u1 = (int)(signal.GetBlockCount() - 1);
                if (u1 < 0)
                    u1 = 0;
            }

            // The yellow line is placed at the window start.
            setPositionInfo(bAnalysisPanel, u1, t1, t2, t1);

        }
    }
}
