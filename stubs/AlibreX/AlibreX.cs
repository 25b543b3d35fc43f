// Stand-in for the CAD program's interop types: only the members the add-on calls.
using System;

namespace AlibreX
{
    public interface IAutomationHook
    {
        object Root { get; }
    }

    public interface IADRoot
    {
        string LanguageForResources { get; }
        IADSessions Sessions { get; }
    }

    public interface IADSessions
    {
        IADSession Item(object identifier);
    }

    public interface IADSession
    {
        string FilePath { get; }
    }

    public interface IADDesignSession
    {
        void ExportAP203(string path);
        void ExportAP214(string path);
        void ExportAP242(string path);
    }

    public interface IADAssemblySession
    {
        IADOccurrence RootOccurrence { get; }
    }

    public interface IADOccurrence
    {
        string Name { get; }
        bool IsSuppressed { get; }
        bool IsHidden { get; }
        IADDesignSession DesignSession { get; }
        IADOccurrences Occurrences { get; }
    }

    public interface IADOccurrences
    {
        int Count { get; }
        IADOccurrence Item(int index);
    }
}

namespace AlibreAddOn
{
    public interface IAlibreAddOn
    {
        int RootMenuItem { get; }
        bool HasSubMenus(int menuID);
        Array SubMenuItems(int menuID);
        string MenuItemText(int menuID);
        string MenuItemToolTip(int menuID);
        object InvokeCommand(int menuID, string sessionIdentifier);
    }
}
