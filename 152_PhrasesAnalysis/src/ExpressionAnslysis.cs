/*
 * Splits an arithmetic expression string into a list of tokens. SetExpression checks the raw text,
 * rewrites it with a '#' end marker and clears the shared ExpressionStore. Run then scans that
 * text from left to right. It sorts each piece into a quoted signal, a comma, a number, an
 * operator from the SymbolTable or a function name, and appends it with its SymbolType to
 * m_expressstore. Both methods report failure through m_isSuccee, m_EroorIndex and m_ErrorType.
 * Run does nothing until SetExpression has stored an expression, and nothing after a rejected one.
 */
using System;
using FuntionLib;

namespace PhrasesAnalysis
{
    public class ExpressionAnslysis
    {
        /// <summary>
        /// Token output read by callers: SetExpression empties it and Run fills it.
        /// </summary>
        public ExpressionStore m_expressstore;
        private string m_strExpression;
        public bool m_isSuccee;
        /// <summary>
        /// Character position of the failure. The '--' rewrite keeps the string length, so this
        /// position also holds in the caller's text.
        /// </summary>
        public int m_EroorIndex;
        public ErrorType m_ErrorType;
        public SymbolTable m_Symboltable;

        public ExpressionAnslysis()
        {
            m_isSuccee = true;
            m_Symboltable = new SymbolTable();
            m_expressstore = new ExpressionStore();
        }

        /// <summary>
        /// A null value returns at once and leaves the earlier expression, store and status as they
        /// were.
        /// </summary>
        public void SetExpression(String Value)
        {
            if (Value == null)
            {
                return;
            }

            m_expressstore.ClearData();

            int index_of_point;
            int index_of_at;
            int index_of_division;
            // '@' and '#' are rejected because Run gives them special meaning: '@' marks a minus
            // sign and '#' ends the text.
            index_of_at = Value.IndexOfAny(new char[] { '@', '#' });
            index_of_division = Value.IndexOf("/0");
            // Position just past "/0". Only the first "/0" in the text is checked.
            index_of_point = index_of_division + 2;

            if (index_of_at == -1)
            {
                // "1/0.5" passes because a '.' and a digit follow "/0". "1/0" and "1/05" fail and
                // fall through to the error below.
                if (index_of_division == -1
                 || (index_of_point + 1 < Value.Length
                     && Value[index_of_point] == '.'
                     && Char.IsNumber(Value[index_of_point + 1])))
                {
                    m_isSuccee = true;
                    // "3--2" becomes "3-@2#". Run reads '@2' as the number -2, so the tokens are
                    // 3, - and -2.
                    m_strExpression = (Value.Replace("--", "-@") + "#");
                    return;
                }
            }

            m_isSuccee = false;
            // When the text is rejected only for "/0", with no '@' or '#', this index is -1.
            m_EroorIndex = index_of_at;
            m_ErrorType = ErrorType.O7;
        }
             
        /// <summary>
        /// Tokenizes m_strExpression into m_expressstore and stops at the '#' marker. On a missing
        /// closing quote or an unrecognized name it sets the error fields and stops.
        /// </summary>
        public void Run()
        {
            if (!m_isSuccee)
            {
                return;
            }

            if (m_strExpression == null)
            {
                return;
            }

            Funtion funtionlib = Funtion.GetFuntion();
            const char separatechar = '\'';

            SymbolType symbol_type;

            int start_position = 0;
            int index = 0;
            int end_index = 0;

            int start_index=0;

            int end_position;
            string stringWord;
            end_position = m_strExpression.Length;

            stringWord = "";
            symbol_type = SymbolType.Signal;
       
            while (start_position < end_position && symbol_type != SymbolType.Unknown)
            {        
                if (m_strExpression[start_position] == '#')
                {
                    return;
                }

                ///Text between two separators is stored as one signal
                if (m_strExpression[start_position] == separatechar)
                {
                    // Quoted text runs to the next quote. If no closing quote exists, error O1 is
                    // reported at the opening quote.
                    end_index = m_strExpression.IndexOf(separatechar, start_position + 1);

                    if (end_index == -1)
                    {
                        m_isSuccee = false;
                        m_EroorIndex = start_position;
                        m_ErrorType = ErrorType.O1;
                        return;
                    }

                    // Restores the '--' that SetExpression rewrote, so the quoted text 'a--b' is
                    // stored as a--b.
                    stringWord = m_strExpression.Substring(start_position + 1, end_index - 1 - start_position);
                    start_position = end_index + 1;
                    symbol_type = SymbolType.Signal;
                    m_expressstore.AddData(stringWord.Replace("-@", "--"), symbol_type);
                }
                else if (Char.IsWhiteSpace(m_strExpression[start_position]) ||
                    m_strExpression[start_position] == ',')
                {
                    // Skips a run of whitespace and commas. Each comma still becomes its own Comma
                    // token, so ", ," gives two tokens.
                    while (start_position < end_position &&
                        (Char.IsWhiteSpace(m_strExpression[start_position]) || m_strExpression[start_position] == ','))
                    {
                        if (m_strExpression[start_position] == ',')
                        {
                            m_expressstore.AddData(",", SymbolType.Comma);
                        }
                        start_position++;
                    }
                }

                ///If first is number
                else if (Char.IsNumber(m_strExpression[start_position]) ||
                    m_strExpression[start_position] == '.' ||
                    m_strExpression[start_position] == '@')
                {
                    start_index = start_position;
                    // Takes the longest run of digits, '.' and '@'. Its format is not checked, so
                    // "1.2.3" is one token.
                    while (++start_position < end_position && 
                        ((Char.IsNumber(m_strExpression[start_position])) || 
                        m_strExpression[start_position] == '.' ||
                        m_strExpression[start_position] == '@'))
                    {
                        ;
                    }
                    
                    symbol_type = SymbolType.Number;
                    stringWord = m_strExpression.Substring(start_index, start_position - start_index);
                    // Turns each '@' back into a minus sign, so "@2" is stored as "-2".
                    m_expressstore.AddData(stringWord.Replace("@", "-"), symbol_type);
                }
                    
                ///Symbol,such as +, -, *, /, (,)
                ///if this is key then get the tag
                else if (m_Symboltable.ContainsKey(m_strExpression[start_position].ToString()))
                {
                    stringWord = m_strExpression[start_position].ToString();
                    symbol_type = m_Symboltable.GetSymbolType(stringWord);
                    m_expressstore.AddData(stringWord, symbol_type);
                    ++start_position;
                }

                ///Funname
                else
                {
                    // Grows the candidate one character at a time, so the shortest prefix that
                    // ContainsFun accepts becomes the function token.
                    index = start_position;
                    while (start_position < end_position)
                    {
                        stringWord = m_strExpression.Substring(index, (start_position = start_position + 1) - index);

                        if (funtionlib.ContainsFun(stringWord))
                        {
                            m_expressstore.AddData(stringWord, SymbolType.FunString);
                            break;
                        }

                        // end_position - 1 is the '#' position, so no prefix before the marker
                        // matched. The text from index onward is stored as Unknown with error O2,
                        // and the scan then runs to the end.
                        if (start_position == end_position - 1)
                        {
                            m_isSuccee = false;
                            m_expressstore.AddData(stringWord, SymbolType.Unknown);
                            m_EroorIndex = index;
                            m_ErrorType = ErrorType.O2;
                        }
                    }
                }
            }
            return;
        }
    }
}
