/*
 * Reports true on the call whose sample has risen through zero compared with the sample two calls
 * earlier. It keeps the last two samples and a fill count, so samples must arrive in time order,
 * and each detection clears that history.
 */
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// Summary description for
    /// JudgeZeroPhasePos.
    /// </summary>
    public class JudgeZeroPhasePos
    {
        /// \brief 最初の時間領域のデータ

        private float m_fdata1;

        /// \brief ２回目以降の時間領域のデータ

        private float m_fdata2;

        /// \brief チェックしているカウント数

        private int m_ncount;

        /// \brief コンストラクタ
        ///
        /// \param なし

        /// \return なし
        /// \retval なし
        ///
        ///

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public JudgeZeroPhasePos()
        {
            m_fdata2 = 1;
            Reset();
            m_fdata1 = 1;
        }

        /// \brief 初期化
        ///
        /// \param なし
        ///
        [MethodImplAttribute(MethodImplOptions.NoInlining)]

        public void Reset()
        {
            m_fdata1 = 1;
            m_ncount = 0;
            m_fdata2 = 1;
        }

        /// \brief 引数のであたえられた時間領域でのデータにて
        ///        ３回以上の数値が正しくサンプルできたか判定し
        ///        時間軸をまたがなかったかの判定を行います。
        ///
        /// \param fdata

        [MethodImplAttribute(MethodImplOptions.NoInlining)]

        public bool GetZeroPhasePos(float fdata)
        {
          
            // The first two calls after a reset only store samples and return false. The count
            // then stays at 2, so each later call compares against a sliding window of the two
            // previous samples.
            if (m_ncount < 2)
            {
                if (m_ncount == 0)
                {

                    m_fdata1 = fdata;

                }
                else if (m_ncount == 1)
                {
                    m_fdata2 = fdata;

                }

                m_ncount++;

            }
            else if (m_ncount == 2)
            {
                // 3回以上のサンプルがあるとき

                if (m_fdata1 < fdata && m_fdata1 * fdata <= 0)
                {
                    // This fires when the older stored sample is below the new one and their
                    // product is zero or less, e.g. -1 then 2 gives -2. An exact 0 at either end
                    // also fires. The reset makes the next two calls buffer again.
                    Reset();
                    return true;
                }

                m_fdata1 = m_fdata2;
                m_fdata2 = fdata;
                // ２回目以降は時間的にまたがっていない
                return false;
            }
            return false;

        }
    }
}
