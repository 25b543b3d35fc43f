/*
 * Gives the host a two-level menu, a root item with the single command under it, and opens the
 * export dialog for the session that invoked the command. Failed lookups and other exceptions are
 * caught and shown as a start error. The add-on is its own IWin32Window, so the host window owns
 * the dialog.
 */
using System;
using System.Windows.Forms;
using AlibreAddOn;
using AlibreX;

namespace TeileExport
{
    /// <summary>Menü des Add-ons und sein Befehl, der den Export-Dialog öffnet.</summary>
    internal sealed class TeileExportAddOn : IAlibreAddOn, IWin32Window
    {
        /// <summary>
        /// Any ID other than Wurzel is treated as the command: it has no submenu, gets the command
        /// text and tooltip, and InvokeCommand ignores the ID.
        /// </summary>
        private const int Wurzel = 1;
        private const int Befehl = 2;

        private readonly IADRoot _root;
        private readonly IntPtr _fenster;
        // Kept for the whole session, so the dialog opens with the last choices.
        private readonly Einstellungen _einstellungen = new Einstellungen();

        public TeileExportAddOn(IADRoot root, IntPtr fenster)
        {
            _root = root;
            _fenster = fenster;
        }

        /// <summary>The host's main window, the owner of the dialog.</summary>
        public IntPtr Handle { get { return _fenster; } }

        public int RootMenuItem { get { return Wurzel; } }
        public bool HasSubMenus(int menuID) { return menuID == Wurzel; }
        public Array SubMenuItems(int menuID) { return menuID == Wurzel ? new[] { Befehl } : new int[0]; }
        public string MenuItemText(int menuID) { return menuID == Wurzel ? Texte.Titel : Texte.Menue; }
        public string MenuItemToolTip(int menuID) { return menuID == Wurzel ? "" : Texte.MenueTipp; }

        public object InvokeCommand(int menuID, string sessionIdentifier)
        {
            try
            {
                // A part session gives null through as and is refused with a message; a failing
                // lookup lands in the catch.
                var baugruppe = _root.Sessions.Item(sessionIdentifier) as IADAssemblySession;
                if (baugruppe == null)
                    MessageBox.Show(Texte.KeineBaugruppe, Texte.Titel);
                else
                    using (var dialog = new ExportDialog(baugruppe, _einstellungen))
                        dialog.ShowDialog(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Texte.StartFehler + "\n\n" + ex.Message, Texte.Titel);
            }
            return null;
        }
    }
}
