/*
 * Turns integers into strings of Unicode superscript or subscript digits, and tests whether a
 * string is one superscript character. The static constructor fills two tables once, keyed by
 * digits 0 to 9 plus -1 for the minus sign. GetSuper and GetSub share one loop that takes the
 * lowest decimal digit, prepends its glyph and divides by ten.
 */
using System;
using System.Collections.Generic;

namespace ObdeVio
{
    public class SubSuper
    {
        static Dictionary<int, string> superfab;
        static Dictionary<int, string> subfab;

        static SubSuper()
        {
            superfab = new Dictionary<int, string>();
            superfab.Add(0, "⁰");
            superfab.Add(1, "¹");
            superfab.Add(2, "²");
            superfab.Add(3, "³");
            superfab.Add(4, "⁴");
            superfab.Add(5, "⁵");
            superfab.Add(6, "⁶");
            superfab.Add(7, "⁷");
            superfab.Add(8, "⁸");
            superfab.Add(9, "⁹");
            superfab.Add(-1, "⁻");

            subfab = new Dictionary<int, string>();
            subfab.Add(0, "₀");
            subfab.Add(1, "₁");
            subfab.Add(2, "₂");
            subfab.Add(3, "₃");
            subfab.Add(4, "₄");
            subfab.Add(5, "₅");
            subfab.Add(6, "₆");
            subfab.Add(7, "₇");
            subfab.Add(8, "₈");
            subfab.Add(9, "₉");
            subfab.Add(-1, "₋");
        }

        /// <summary>
        /// 検査対象の文字列が上付き文字か
        /// </summary>
        /// <param name="str">検査対象の文字列</param>
        /// <param name="nIndex">一致した文字に対応する数値 見つからなかったら0</param>
        public static bool IsSubSuper(string str, out int nIndex)
        {
            // Only the superscript table is searched, and the whole string must equal one entry. A
            // failed search also sets nIndex to 0, so callers must rely on the return value rather
            // than nIndex.
            foreach (KeyValuePair<int, string> kvp in superfab)
            {
                nIndex = kvp.Key;
                if (kvp.Value == str)
                {
                    return true;
                }
            }
            nIndex = 0;
            return false;
        }

        /// <summary>
        /// 数字を上付き文字列に変換
        /// </summary>
        public static string GetSuper(int num)
        {
            // The sign is kept before Math.Abs, which throws OverflowException for int.MinValue.
            bool bFlg = num >= 0;
            int nNum = Math.Abs(num);
            int nValue = 0;
            string str = "";
            while (true)
            {
                //全ての位の数を求めたら通常文字への変換終了
                if (nNum == 0)
                {
                    // Input 0 ends the loop at once and gives an empty string.
                    break;
                }
                //一の位一桁ずつ取得し変換
                nValue = nNum % 10;
                nNum /= 10;
                // Prepending keeps the high digits first: -305 yields digits 5, 0, 3, building
                // ³⁰⁵, and the sign step then gives ⁻³⁰⁵.
                str = superfab[nValue] + str;
            }
            //マイナスの場合マイナス印を先頭に挿入
            if (!bFlg)
            {
                str = superfab[-1] + str;
            }
            return str;
        }

        /// <summary>
        /// 数字を下付き文字列に変換
        /// </summary>
        public static string GetSub(int num)
        {
            // Same steps as GetSuper, but num itself is reduced to zero; the same int.MinValue and
            // zero cases apply.
            bool bFlg = true;
            int nValue = 0;
            string str = "";

            //負の数の場合は絶対値に変換して処理
            if (num < 0)
            {
                num = Math.Abs(num);
                bFlg = false;
            }

            while (true)
            {
                //全ての位の数を求めたら通常文字への変換終了
                if (num == 0)
                {
                    break;
                }
                //一の位一桁ずつ取得し変換
                nValue = num % 10;
                num /= 10;
                str = subfab[nValue] + str;
            }

            //マイナスの場合マイナス印を先頭に挿入
            if (!bFlg)
            {
                str = subfab[-1] + str;
            }
            return str;
        }
    }
}
