/*
 * Checks the add-on's static entry point, Einstieg, with host fakes from AlibreHost. Loading picks
 * the text language and exposes root and add-on until unload. The menu has one command under the
 * title. The command reports a part session or a failing lookup, and opens the dialog for an
 * assembly.
 */
using System;
using System.Globalization;
using AlibreHost;
using Xunit;
using Einstieg = AlibreAddOnAssembly.AlibreAddOn;

namespace TeileExport.Tests
{
    public class AddOnTests
    {
        [Fact]
        public void AddOnLoad_setzt_die_Sprache_und_gibt_Wurzel_und_AddOn_heraus_bis_AddOnUnload()
        {
            // An English host language must switch the texts away from German.
            var wurzel = new Wurzel { LanguageForResources = "English" };
            Einstieg.AddOnLoad(IntPtr.Zero, wurzel, IntPtr.Zero);
            Assert.False(Texte.Deutsch);
            Assert.Same(wurzel, Einstieg.GetRoot());
            Assert.IsType<TeileExportAddOn>(Einstieg.GetAddOnInterface());

            bool abbrechen = false;
            Einstieg.AddOnUnload(IntPtr.Zero, false, ref abbrechen, 0, 0);
            Assert.Null(Einstieg.GetRoot());
            Assert.Null(Einstieg.GetAddOnInterface());
        }

        [Fact]
        public void Menue_hat_einen_Befehl_unter_dem_Titel()
        {
            // A German host language makes the literal German menu texts below match.
            Einstieg.AddOnLoad(IntPtr.Zero, new Wurzel { LanguageForResources = "GERMAN-GLOBAL" }, IntPtr.Zero);
            AlibreAddOn.IAlibreAddOn addOn = Einstieg.GetAddOnInterface();
            Assert.True(addOn.HasSubMenus(addOn.RootMenuItem));
            Assert.Equal("Teile-Export", addOn.MenuItemText(addOn.RootMenuItem));

            int befehl = (int)Assert.Single(addOn.SubMenuItems(addOn.RootMenuItem));
            Assert.False(addOn.HasSubMenus(befehl));
            Assert.Equal("Teile als STEP exportieren", addOn.MenuItemText(befehl));
            Assert.Equal(Texte.MenueTipp, addOn.MenuItemToolTip(befehl));
        }

        /// <summary>
        /// A host language decides when it names German, in either language or as a culture code,
        /// or English; only null falls back to the UI culture, which is set first so that
        /// SpracheFestlegen sees it.
        /// </summary>
        [Theory]
        [InlineData("German", "en-US", true)]
        [InlineData("Deutsch", "en-US", true)]
        [InlineData("de-AT", "en-US", true)]
        [InlineData("English", "de-DE", false)]
        [InlineData(null, "de-DE", true)]
        public void SpracheFestlegen_nimmt_Deutsch_nur_fuer_deutsche_Namen_sonst_die_Oberflaeche(string sprache, string kultur, bool deutsch)
        {
            CultureInfo.CurrentUICulture = new CultureInfo(kultur);
            Texte.SpracheFestlegen(sprache);
            Assert.Equal(deutsch, Texte.Deutsch);
        }

        [Fact]
        public void Befehl_meldet_ein_Teil_als_KeineBaugruppe_und_Fehler_als_StartFehler()
        {
            // A tree whose root is a part file gives a session that is no assembly, so the only
            // message is KeineBaugruppe.
            Assert.Equal(new[] { Texte.KeineBaugruppe }, Hilfe.Befehl(Hilfe.Ordner("W | Welle.AD_PRT |\n")));

            var addOn = new TeileExportAddOn(new Wurzel(), IntPtr.Zero);
            // A bare Wurzel knows no session called unbekannt; whatever fails there is caught and
            // shown with the StartFehler prefix.
            string meldung = Assert.Single(Hilfe.Bedienen(() => addOn.InvokeCommand(0, "unbekannt")));
            Assert.StartsWith(Texte.StartFehler, meldung);
        }

        [Fact]
        public void Befehl_oeffnet_bei_einer_Baugruppe_den_Dialog()
        {
            string titel = null;
            // The callback gets the open dialog; cancelling before any export shows no message, so
            // the list stays empty.
            Assert.Empty(Hilfe.Befehl(Hilfe.Ordner("B | B.AD_ASM |\n"), dialog =>
            {
                titel = dialog.Text;
                Hilfe.Klick(dialog, Texte.Abbrechen);
            }));
            Assert.Equal(Texte.Titel, titel);
        }
    }
}
