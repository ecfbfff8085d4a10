/*
 * Maps each single-character operator, bracket and the '#' marker to its SymbolType, a position
 * number and an operand count. The three getters index the dictionary directly, so an unknown
 * symbol throws KeyNotFoundException; check ContainsKey first, as ExpressionAnslysis.Run does.
 */
using System.Collections.Generic;

namespace PhrasesAnalysis
{
    public class SymbolTable
    {
        Dictionary<string, Symbol_tag> m_dictSymbol;
        public SymbolTable()
        {
            m_dictSymbol = new Dictionary<string, Symbol_tag>() ;
            // Positions follow the insertion order: '+' is 0, '-' is 1, and so on up to '#' at 7.
            int index = 0;
            // The binary operators +, -, *, / and ^ take 2 operands. Brackets and '#' take 0.
            m_dictSymbol.Add("+", new Symbol_tag() { m_index = index++, m_Param = 2, m_symboltype =  SymbolType.Addition});
            m_dictSymbol.Add("-", new Symbol_tag() { m_index = index++, m_Param = 2, m_symboltype =  SymbolType.Subtration});
            m_dictSymbol.Add("*", new Symbol_tag() { m_index = index++, m_Param = 2, m_symboltype =  SymbolType.Multiplication});
            m_dictSymbol.Add("/", new Symbol_tag() { m_index = index++, m_Param = 2, m_symboltype =  SymbolType.Division});
            m_dictSymbol.Add("(", new Symbol_tag() { m_index = index++, m_Param = 0, m_symboltype =  SymbolType.LeftBracket});
            m_dictSymbol.Add(")", new Symbol_tag() { m_index = index++, m_Param = 0, m_symboltype =  SymbolType.RightBrachket});
            m_dictSymbol.Add("^", new Symbol_tag() { m_index = index++, m_Param = 2, m_symboltype =  SymbolType.Exp});
            m_dictSymbol.Add("#", new Symbol_tag() { m_index = index++, m_Param = 0, m_symboltype = SymbolType.Sharp});
        }

        public int GetSymbolIndex(string symbol)
        {
            return m_dictSymbol[symbol].m_index;
        }

        public int GetSymbolParam(string symbol)
        {
            return m_dictSymbol[symbol].m_Param;
        }

        public SymbolType GetSymbolType(string symbol)
        {
           return m_dictSymbol[symbol].m_symboltype;
        }


        public bool ContainsKey(string symbol)
        {
            return  m_dictSymbol.ContainsKey(symbol);
        }

        /// <summary>
        /// Entry for one symbol: its position in the table, its operand count and its SymbolType.
        /// </summary>
        private class Symbol_tag
        {
            public int m_index;
            public int m_Param;
            public SymbolType m_symboltype;
        }
    }
}
