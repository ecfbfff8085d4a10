/*
 * Groups tool-button control descriptions by menu ID and, within each menu, by the module type the
 * base window reports for each command ID, so one module instance can serve several buttons.
 * AddToolButton builds this menu-to-groups map. ShowMenuLoadOtherButton creates and initializes
 * one module per group in button-only mode. GetDealModule then picks the first live module that
 * accepts a control, and CloseMenu or DisposeOtherButton disposes the modules again. Showing a
 * menu first disposes the modules of the previously shown menu, which is tracked by m_MenuID, and
 * m_Basewindow must be set before buttons are added or shown.
 */
using System.Collections.Generic; 
using System.Windows; 
using System.Windows.Documents; 
 
 
using System.Windows.Controls; 
using DH.CustomControls; 
using System.Windows.Ink; 
using System.Xml; 
using System.Reflection; 
using Algorithm; 
using Common; 
 
namespace MilaRix 
{
    /// <summary>
    /// Pairs one module type with the controls routed to it and the module instance created for
    /// them; Module stays null until the owning menu is shown.
    /// </summary>
    public class ModuleButton
    {
        public string ModuleType
        {
            get;
            set;
        }
        public DHBaseModule Module
        {
            set;
            get;
        }
        public List<DHControlInfo> Controls
        {
            get;
            set;
        }

        public ModuleButton()
        {
            Controls = new List<DHControlInfo>();
        }
        /// <summary>
        /// Linear search that returns the first control with a matching command ID, or null if none
        /// matches.
        /// </summary>
        public DHControlInfo GetChildControlInfo(string cmdID)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                DHControlInfo info = Controls[i];
                if (info.CmdID == cmdID)
                    return info;
            }
            return null;
        }
    }

    public class OtherModuleButton
    {
        /// <summary>
        /// Maps a menu ID to its module groups; each module type appears at most once per list
        /// because AddToolButton appends to an existing group before creating a new one.
        /// </summary>
        Dictionary<string, List<ModuleButton>> m_OtherModuleToolButton = new Dictionary<string, List<ModuleButton>>();

        public IBaseWindow m_Basewindow;
        public DHBaseModule m_ParentModule;
        /// <summary>
        /// The menu whose modules are currently created; DisposeOtherButton looks modules up
        /// through it, and it stays null until a menu with buttons has been shown.
        /// </summary>
        string m_MenuID = null;

        /// <summary>
        /// Drops all groups without disposing any created modules, and afterwards
        /// DisposeOtherButton can no longer reach them because it looks them up by menu ID.
        /// </summary>
        public void Reset()
        {
            m_OtherModuleToolButton.Clear();
        }

        /// <summary>
        /// A null info, an empty menu ID or a command with no module type is ignored silently, and
        /// the same control added twice is stored twice.
        /// </summary>
        public void AddToolButton(string menuID, DHControlInfo info)
        {
            if (info == null)
                return;
            // Creates the menu's list on demand, so null comes back only for an empty menu ID.
            List<ModuleButton> buttonList = GetMenuToolButton(menuID, true);
            if (buttonList == null)
                return;
            string moduleType = m_Basewindow.GetModuleType(info.CmdID);
            if (string.IsNullOrEmpty(moduleType))
                return;
            ModuleButton moduleButton = null;
            bool isFind = false;
            // For example, commands A and B that both map to type "X" share one ModuleButton
            // holding two controls, while command C with type "Y" gets a second entry.
            for (int i = 0; i < buttonList.Count; i++)
            {
                if (buttonList[i].ModuleType == moduleType)
                {
                    moduleButton = buttonList[i];
                    isFind = true;
                    break;
                }
            }
            if (isFind)
            {
                moduleButton.Controls.Add(info); 
                return;
            }
            moduleButton = new ModuleButton();
            moduleButton.ModuleType = moduleType;
            buttonList.Add(moduleButton);
            moduleButton.Controls.Add(info);

        }

        /// <summary>
        /// With isCreate false, an unknown menu yields null rather than an empty list, and callers
        /// treat null as nothing to do.
        /// </summary>
        List<ModuleButton> GetMenuToolButton(string menuID, bool isCreate)
        {
            if (string.IsNullOrEmpty(menuID))
                return null;
            List<ModuleButton> buttonList = null;
            if (m_OtherModuleToolButton.ContainsKey(menuID))
            {
                buttonList = m_OtherModuleToolButton[menuID];
            }
            else
            {
                if (isCreate)
                {
                    buttonList = new List<ModuleButton>();
                    m_OtherModuleToolButton[menuID] = buttonList;
                }
            }
            return buttonList;
        }

        public void ShowMenuLoadOtherButton(string menuID)
        {
            // Disposes the previous menu's modules before m_MenuID is overwritten; doing this
            // later would lose the only reference to them.
            DisposeOtherButton();
            List<ModuleButton> buttonList = GetMenuToolButton(menuID, false);
            if (buttonList == null)
                return;
            m_MenuID = menuID;
            for (int i = 0; i < buttonList.Count; i++)
            {
                // If creation fails or yields no DHBaseModule, that group keeps a null Module and
                // GetDealModule skips it.
                DHBaseModule module = m_Basewindow.CreateModule(buttonList[i].ModuleType) as DHBaseModule;
                if (module != null)
                {
                    buttonList[i].Module = module;
                    module.ParentModule = m_ParentModule;
                    // The module receives the same list object, so controls added later through
                    // AddToolButton are visible to it.
                    module.ToolButtons = buttonList[i].Controls;
                    module.InitModule(null, new List<XmlNode>(), ModuleMode.OnlyButton);
                }
            }
        }

        /// <summary>
        /// The first module in insertion order whose IsCanDeal accepts the control wins.
        /// </summary>
        public IModule GetDealModule(string menuID, DHControlInfo info)
        {
            List<ModuleButton> buttonList = GetMenuToolButton(menuID, false);
            if (buttonList == null)
                return null;
            for (int i = 0; i < buttonList.Count; i++)
            {
                if (buttonList[i].Module != null && buttonList[i].Module.IsCanDeal(info))
                    return buttonList[i].Module;
            }
            return null;
        }

        public void CloseMenu(string menuID)
        {
            // Closing any menu other than the one currently shown leaves the current modules
            // alive.
            if (m_MenuID != menuID)
                return;

            DisposeOtherButton();
        }

        public void DisposeOtherButton()
        {
            List<ModuleButton> buttonList = GetMenuToolButton(m_MenuID, false);
            if (buttonList == null)
                return;
            for (int i = 0; i < buttonList.Count; i++)
            {
                if (buttonList[i].Module != null)
                    buttonList[i].Module.DisposeModule();
                // Module is cleared after disposal, so a repeated call never disposes the same
                // module twice.
                buttonList[i].Module = null;
            }
        }

        public DHControlInfo FindChildControlInfo(string menuID, string cmdID)
        {
            List<ModuleButton> buttonList = GetMenuToolButton(menuID, false);
            if (buttonList == null)
                return null;
            for (int i = 0; i < buttonList.Count; i++)
            {
                DHControlInfo info = buttonList[i].GetChildControlInfo(cmdID);
                if (info != null)
                    return info;
            }
            return null;
        }
        /// <summary>
        /// Searches every menu in dictionary enumeration order, whereas FindChildControlInfo is
        /// limited to one menu.
        /// </summary>
        public DHControlInfo FindChildControl(string cmdID)
        {
            foreach (List<ModuleButton> buttonList in m_OtherModuleToolButton.Values)
            {
                foreach (ModuleButton moduleButton in buttonList)
                {
                    DHControlInfo info = moduleButton.GetChildControlInfo(cmdID);
                    if (info != null)
                        return info;
                }
            }
            return null;
        }
        
    } 
} 
