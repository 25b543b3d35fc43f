/*
 * Drives the real ExportDialog through Hilfe.Befehl, whose callbacks act on the open dialog in
 * turn and whose result is the list of messages shown. The tests cover the checks that keep the
 * dialog open, a full export with its summary, and cancelling through the progress line.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TeileExport.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// The dialog's only TextBox is the target folder.
        /// </summary>
        private static void Ordner(Form dialog, string ordner) { Hilfe.Element<TextBox>(dialog).Text = ordner; }
        private static void Kasten(Form dialog, string text, bool wert) { Hilfe.Element<CheckBox>(dialog, text).Checked = wert; }

        [Fact]
        public void Exportieren_prueft_Ordner_Versionen_und_ob_es_Teile_gibt_und_bleibt_offen()
        {
            // The only part, C, is suppressed inside sub-assembly U, so with default options
            // everything is filtered.
            string ziel = Hilfe.Ordner("B | B.AD_ASM |\n  U<1> | U.AD_ASM |\n    C<1> | C.AD_PRT | unterdrueckt\n");
            // This folder path runs through Baugruppe.txt, and the test expects creating it to
            // fail.
            string unmoeglich = Path.Combine(ziel, "Baugruppe.txt", "x");
            // Settings persist between clicks. An empty folder gives the first message. AP214 off
            // then leaves no version. AP242 on with the bad path gives the folder error. The real
            // folder gives all filtered. Sub-assemblies off then leaves no parts at all.
            var meldungen = Hilfe.Befehl(ziel,
                dialog => Hilfe.Klick(dialog, Texte.Exportieren),
                dialog => { Ordner(dialog, ziel); Kasten(dialog, "AP214", false); Hilfe.Klick(dialog, Texte.Exportieren); },
                dialog => { Ordner(dialog, unmoeglich); Kasten(dialog, "AP242", true); Hilfe.Klick(dialog, Texte.Exportieren); },
                dialog => { Ordner(dialog, ziel); Hilfe.Klick(dialog, Texte.Exportieren); },
                dialog => { Kasten(dialog, Texte.Unterbaugruppen, false); Hilfe.Klick(dialog, Texte.Exportieren); },
                dialog => Hilfe.Klick(dialog, Texte.Abbrechen));

            Assert.Equal(5, meldungen.Count);
            Assert.Equal(new[] { Texte.KeinOrdner, Texte.KeineVersion }, meldungen.GetRange(0, 2));
            Assert.StartsWith(string.Format(Texte.OrdnerFehler, unmoeglich, ""), meldungen[2]);
            Assert.Equal(new[] { Texte.AlleGefiltert, Texte.KeineTeile }, meldungen.GetRange(3, 2));
        }

        [Fact]
        public void Exportieren_schreibt_die_Dateien_und_fasst_zusammen()
        {
            // W has a source file, Weg is suppressed and filtered, and F1 to F3 have no file, so
            // they fail.
            string quelle = Hilfe.Ordner(
                "B | B.AD_ASM |\n  W<1> | Welle.AD_PRT |\n  Weg<1> | Weg.AD_PRT | unterdrueckt\n"
                    + "  F1<1> | F1.AD_PRT |\n  F2<1> | F2.AD_PRT |\n  F3<1> | F3.AD_PRT |\n",
                "Welle.AD_PRT");
            // AP203/Welle.stp already exists and is skipped, so only the AP214 copy is written: 1
            // file for 4 parts.
            string ziel = Hilfe.Ordner("", "AP203/Welle.stp");
            string meldung = Assert.Single(Hilfe.Befehl(quelle, dialog =>
            {
                Ordner(dialog, ziel);
                Kasten(dialog, "AP203", true);
                Hilfe.Klick(dialog, Texte.Exportieren);
            }));

            Assert.True(File.Exists(Path.Combine(ziel, "AP214", "Welle.stp")));
            Assert.StartsWith(string.Format(Texte.Zusammenfassung, 1, 4, ziel), meldung);
            Assert.Contains(string.Format(Texte.Uebersprungen, 1), meldung);
            Assert.Contains(string.Format(Texte.Gefiltert, 1, "Weg<1>"), meldung);
            // Three missing parts in two versions give 6 errors, one more than MaxFehler, so F3
            // (AP214) is cut, and the log note and path close the summary.
            Assert.Contains(string.Format(Texte.Fehler, 6), meldung);
            Assert.Contains("F3 (AP203)", meldung);
            Assert.DoesNotContain("F3 (AP214)", meldung);
            // AppendLine writes Environment.NewLine, so carriage returns are dropped before
            // comparing.
            Assert.EndsWith(Texte.MehrImProtokoll + "\n" + Protokoll.Pfad + "\n", meldung.Replace("\r", ""));
            Assert.Equal(ziel, Path.GetDirectoryName(Protokoll.Pfad));
        }

        [Fact]
        public void Abbrechen_waehrend_des_Exports_haelt_ihn_an()
        {
            string quelle = Hilfe.Ordner("B | B.AD_ASM |\n  W<1> | Welle.AD_PRT |\n", "Welle.AD_PRT");
            string ziel = Hilfe.Ordner("");
            string meldung = Assert.Single(Hilfe.Befehl(quelle, dialog =>
            {
                Ordner(dialog, ziel);
                // The progress line changes first, before any file is written.
                Hilfe.Element<Label>(dialog, "").TextChanged += (s, a) => Hilfe.Klick(dialog, Texte.Abbrechen);
                Hilfe.Klick(dialog, Texte.Exportieren);
            }));

            Assert.StartsWith(Texte.Abgebrochen, meldung);
            Assert.False(File.Exists(Path.Combine(ziel, "AP214", "Welle.stp")));
        }
    }
}
