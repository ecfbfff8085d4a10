/*
 * Wraps one SoundPressAlgorithm for display, exposing its single source signal and that signal's
 * name; SPGroupEdit creates one wrapper per algorithm and releases it when the algorithm is
 * removed.
 */
using System;
using System.Linq;
using System.Windows;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 声压级，由于明确了通道的先后顺序，直接绑定视图
    /// </summary>
    public class SPAlgorithmEdit : NotifyPropertyChanged
    {
        private SoundPressAlgorithm algo;

        public SPAlgorithmEdit(SoundPressAlgorithm algorithm)
        {
            algo = algorithm;
        }

        public SoundPressAlgorithm Algo
        {
            get
            {
                return algo;
            }
        }

        public Signal SourceSignal
        {
            get
            {
                // Yields a signal only when the algorithm has exactly one source signal; none,
                // several or a released wrapper give null.
                if ((null != algo) && (null != algo.SourceSignals) && 1 == algo.SourceSignals.Count)
                {
                    return algo.SourceSignals[0];
                }

                return null;
            }
        }

        public string SourceSignalDisplayName
        {
            get
            {
                if (null != SourceSignal)
                {
                    return SourceSignal.GetName();
                }

                // Without a source signal, a localized placeholder text is shown instead of a
                // name.
                return ObdeVio.MultiLanguage.GetText(5757);
            }
        }


        #region 释放管理

        public void Release()
        {
            algo = null;
        }

        #endregion

    }
}
