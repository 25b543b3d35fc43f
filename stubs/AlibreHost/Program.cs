// Stand-in for the CAD program: opens an assembly description, loads the add-on, prints its menu
// and runs its command on the open session.
using System;
using AlibreAddOn;

namespace AlibreHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("AlibreHost <Beschreibung> [Sprache]");
                return 1;
            }
            var wurzel = new Wurzel { LanguageForResources = args.Length > 1 ? args[1] : null };
            string kennung = wurzel.Oeffnen(args[0]);

            AlibreAddOnAssembly.AlibreAddOn.AddOnLoad(IntPtr.Zero, wurzel, IntPtr.Zero);
            IAlibreAddOn addOn = AlibreAddOnAssembly.AlibreAddOn.GetAddOnInterface();
            int befehl = Menue(addOn, addOn.RootMenuItem, "");
            addOn.InvokeCommand(befehl, kennung);

            bool abbrechen = false;
            AlibreAddOnAssembly.AlibreAddOn.AddOnUnload(IntPtr.Zero, true, ref abbrechen, 0, 0);
            return 0;
        }

        /// <summary>Prints an item and those below it; returns the last item that has no sub-menu.</summary>
        private static int Menue(IAlibreAddOn addOn, int id, string einzug)
        {
            Console.WriteLine(einzug + addOn.MenuItemText(id) + " | " + addOn.MenuItemToolTip(id));
            if (!addOn.HasSubMenus(id)) return id;
            int befehl = 0;
            foreach (int kind in addOn.SubMenuItems(id)) befehl = Menue(addOn, kind, einzug + "  ");
            return befehl;
        }
    }
}
