/*
 * Static entry points for loading and unloading the add-on. AddOnLoad keeps the automation root
 * and window handle, sets the interface language, then builds the TeileExportAddOn instance that
 * GetAddOnInterface returns.
 */
using System;
using AlibreX;

namespace AlibreAddOnAssembly
{
    /// <summary>Einstiegspunkt, über den Alibre das Add-on lädt.</summary>
    public static class AlibreAddOn
    {
        private static IADRoot _root;
        private static IntPtr _fenster;
        private static TeileExport.TeileExportAddOn _addOn;

        public static void AddOnLoad(IntPtr hwnd, IAutomationHook pAutomationHook, IntPtr unused)
        {
            _root = (IADRoot)pAutomationHook.Root;
            _fenster = hwnd;

            string sprache = null;
            // If reading the language throws, sprache stays null and SpracheFestlegen falls back
            // to the current UI culture.
            try { sprache = _root.LanguageForResources; } catch { }
            TeileExport.Texte.SpracheFestlegen(sprache);

            _addOn = new TeileExport.TeileExportAddOn(_root, _fenster);
        }

        public static void AddOnUnload(IntPtr hwnd, bool forceUnload, ref bool cancel, int reserved1, int reserved2)
        {
            // After unloading, GetRoot and GetAddOnInterface return null.
            _addOn = null;
            _root = null;
        }

        public static IADRoot GetRoot() { return _root; }

        public static void AddOnInvoke(IntPtr hwnd, IntPtr pAutomationHook, string sessionName, bool isLicensed, int reserved1, int reserved2)
        {
        }

        public static global::AlibreAddOn.IAlibreAddOn GetAddOnInterface() { return _addOn; }
    }
}
