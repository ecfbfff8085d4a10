/*
 * Holds a token list as two parallel lists: the token strings and their SymbolType values. Reads
 * by position assume both lists stay the same length, so AddData and ClearData change the two
 * lists together.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PhrasesAnalysis
{
    public class ExpressionStore
    {
        public const double PI = 3.14159;
        public const double E = 2.71828;
        public StringCollection m_stringData;
        private List<SymbolType> m_lsCharState;

        /// <summary>
        /// Also gives the number of tags, since every insertion adds one string and one tag.
        /// </summary>
        public int DataCount
        {
            get
            {
                return m_stringData.Count;
            }
        }

        public ExpressionStore()
        {
            m_stringData = new StringCollection();
            m_lsCharState = new List<SymbolType>();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when index is outside 0..DataCount-1.
        /// </summary>
        public SymbolType GetSymbolType(int index)
        {
            return m_lsCharState[index];
        }

        public string GetValue(int index)
        {
            return m_stringData[index];
        }

        public void AddData(string value,SymbolType fsmstate)
        {
            m_lsCharState.Add(fsmstate);
            m_stringData.Add(value);
        }

        public void ClearData()
        {
            m_lsCharState.Clear();
            m_stringData.Clear();
        }
    }
}
