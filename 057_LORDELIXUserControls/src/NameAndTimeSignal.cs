/*
 * Holds a file name together with its time signals.
 */
using Algorithm;
using System.Collections.Generic;
namespace LORDELIX.UserControls
{
    public class NameAndTimeSignal
    {
        public string FileName;
        public List<TimeSignal> lstTimeSignal;
        public NameAndTimeSignal(string m_Name, List<TimeSignal> m_TimeSignal)
        {
            FileName = m_Name;
            lstTimeSignal = new List<TimeSignal>();
            // Keeps the caller's list reference, so later changes to it show here.
            lstTimeSignal = m_TimeSignal;
        }
    }
}
