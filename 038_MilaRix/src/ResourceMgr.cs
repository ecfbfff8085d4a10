/*
 * Caches styles, a brush and a storyboard from a resource dictionary in static fields, so other
 * code can use them without looking them up by key. InitResource must run before any field is
 * read; until then every field is null.
 */
using System.Windows; 
using System.Windows.Media; 
using System.Windows.Media.Animation;

namespace MilaRix
{
    public class ResourceMgr
    {
        public static Style m_OnlyOneRadioButtonStyle;

        public static Style m_LeftRadioButtonStyle;

        public static Style m_MiddleRadioButtonStyle;

        public static Style m_RightRadioButtonStyle;

        public static Brush m_MenuSolidColorBrush;

        public static Style m_DHToolBarTrayStyle;

        public static Style m_DHToolBarStyle;

        public static Style m_DHMenuButtonStyle;
        //警告
        public static Storyboard m_WarningStoryboard;

        public static Style m_MenuItemStyle;

        public static Style m_ArrowHeadedStyle;

        /// <summary>
        /// Each entry is cast with as, so a key that is missing or holds a resource of another type
        /// leaves that field null instead of throwing, and the failure only appears where the field
        /// is used.
        /// </summary>
        public static void InitResource(ResourceDictionary res)
        { 
            m_OnlyOneRadioButtonStyle = res["OnlyOneRadioButtonStyle"] as Style;

            m_LeftRadioButtonStyle = res["LeftRadioButtonStyle"] as Style;

            m_MiddleRadioButtonStyle = res["MidRadioButtonStyle"] as Style;

            m_RightRadioButtonStyle = res["RightRadioButtonStyle"] as Style;

            m_MenuSolidColorBrush = res["MenuSolidColorBrush"] as Brush;

            m_DHToolBarTrayStyle = res["DHToolBarTrayStyle"] as Style;

            m_DHToolBarStyle = res["DHToolBarStyle"] as Style;

            m_DHMenuButtonStyle = res["DHMenuButtonStyle1"] as Style;

            m_WarningStoryboard = res["warning"] as Storyboard;

            m_MenuItemStyle = res["DHMenuItemStyle"] as Style;

            m_ArrowHeadedStyle = res["ArrowHeadedStyle"] as Style;

        }
    }
}
