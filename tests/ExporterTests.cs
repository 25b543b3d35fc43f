/*
 * Runs Exporter directly on fake assemblies that Hilfe builds from tree text. The tests check what
 * Sammeln collects and filters, and how Exportieren names and places files per version. They also
 * check that it skips existing files, records errors and stops when the progress callback answers
 * false.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace TeileExport.Tests
{
    public class ExporterTests
    {
        /// <summary>
        /// Indentation gives nesting: A appears twice with one file, Aus is a hidden sub-assembly
        /// holding D, and Weg is suppressed.
        /// </summary>
        private const string Baum =
            "B | B.AD_ASM |\n"
            + "  A<1> | A.AD_PRT |\n"
            + "  Unter<1> | U.AD_ASM |\n"
            + "    A<2> | A.AD_PRT |\n"
            + "    C<1> | C.AD_PRT |\n"
            + "  Aus<1> | X.AD_ASM | ausgeblendet\n"
            + "    D<1> | D.AD_PRT |\n"
            + "  Weg<1> | W.AD_PRT | unterdrueckt\n";

        private static Exporter Gesammelt(Einstellungen einstellungen, string ordner)
        {
            var exporter = new Exporter(einstellungen);
            exporter.Sammeln(Hilfe.Baugruppe(ordner));
            return exporter;
        }

        [Fact]
        public void Sammeln_filtert_nach_Namen_ohne_Inhalt_und_nimmt_jede_Datei_einmal()
        {
            Exporter exporter = Gesammelt(new Einstellungen(), Hilfe.Ordner(Baum));
            // With defaults only A and C remain: A's second occurrence shares its file and counts
            // once, and D is never reached because its hidden parent is filtered as a whole.
            Assert.Equal(2, exporter.AnzahlTeile);
            // A progress answer of false at once ends the run, leaving only the filtered names to
            // check.
            ExportErgebnis ergebnis = exporter.Exportieren(Hilfe.Ordner(""), (schritt, gesamt, datei) => false);
            // Filtered occurrences are listed by occurrence name, not by file, in tree order.
            Assert.Equal(new[] { "Aus<1>", "Weg<1>" }, ergebnis.Gefiltert);
        }

        [Fact]
        public void Sammeln_ohne_Unterbaugruppen_und_ohne_Filter_fuer_Unterdrueckte()
        {
            // Without sub-assemblies, A and the now-allowed Weg make two parts; the hidden Aus is
            // still filtered and is the one counted.
            var einstellungen = new Einstellungen { Unterbaugruppen = false, UnterdrueckteUeberspringen = false };
            Exporter exporter = Gesammelt(einstellungen, Hilfe.Ordner(Baum));
            Assert.Equal(2, exporter.AnzahlTeile);
            Assert.Equal(1, exporter.AnzahlGefiltert);
        }

        [Fact]
        public void Exportieren_je_Version_ein_Ordner_gleiche_Namen_nummeriert_Fehler_protokolliert()
        {
            // Three parts share the name Welle in different folders, V's file is already named
            // Welle_2, and Fehlt has no file.
            string quelle = Hilfe.Ordner(
                "B | B.AD_ASM |\n  W<1> | c/Welle.AD_PRT |\n  Fehlt<1> | Fehlt.AD_PRT |\n"
                    + "  W<2> | a/Welle.AD_PRT |\n  W<3> | b/Welle.AD_PRT |\n  V<1> | d/Welle_2.AD_PRT |\n",
                "a/Welle.AD_PRT", "b/Welle.AD_PRT", "c/Welle.AD_PRT", "d/Welle_2.AD_PRT");
            string ziel = Hilfe.Ordner("");
            Protokoll.Beginnen(ziel);
            var einstellungen = new Einstellungen { AP203 = true, AP214 = false, AP242 = true };
            // A null progress callback is accepted, and the run goes to the end.
            ExportErgebnis ergebnis = Gesammelt(einstellungen, quelle).Exportieren(ziel, null);

            Assert.Equal(new[] { "AP203", "AP242" }, Directory.GetDirectories(ziel).Select(Path.GetFileName).OrderBy(n => n));
            string ap242 = Path.Combine(ziel, "AP242");
            // Welle_2 holds b's file although b is third in the tree, which fits numbering in path
            // order: a keeps Welle, b gets Welle_2, c gets Welle_3, and d's own Welle_2 is taken,
            // so it becomes Welle_2_2.
            Assert.Equal(new[] { "Welle.stp", "Welle_2.stp", "Welle_2_2.stp", "Welle_3.stp" }, Directory.GetFiles(ap242).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("b/Welle.AD_PRT", File.ReadAllText(Path.Combine(ap242, "Welle_2.stp")));
            // Four existing files in two versions give 8.
            Assert.Equal(8, ergebnis.Exportiert);
            Assert.Equal(new[] { "Fehlt (AP203)", "Fehlt (AP242)" }, ergebnis.Fehler.Select(f => f.Split(':')[0]));
            // Each error reads part and version in brackets, then a colon and the reason; it goes
            // to the log with the prefix FEHLER, in the log that Beginnen above opened in the
            // target folder.
            Assert.Contains("FEHLER " + ergebnis.Fehler[1], File.ReadAllText(Protokoll.Pfad));
        }

        [Fact]
        public void Exportieren_ueberspringt_vorhandene_Dateien_ausser_beim_Ueberschreiben()
        {
            var einstellungen = new Einstellungen();
            Exporter exporter = Gesammelt(einstellungen, Hilfe.Ordner("B | B.AD_ASM |\n  W<1> | Welle.AD_PRT |\n", "Welle.AD_PRT"));
            // The target already holds an AP214 Welle.stp whose content is its relative path, so
            // unchanged text proves it was skipped.
            string ziel = Hilfe.Ordner("", "AP214/Welle.stp");
            Protokoll.Beginnen(ziel);
            Assert.Equal(1, exporter.Exportieren(ziel, null).Uebersprungen);
            Assert.Equal("AP214/Welle.stp", File.ReadAllText(Path.Combine(ziel, "AP214", "Welle.stp")));

            // Changed after Sammeln on the same object; the overwrite in the second run shows that
            // the exporter reads the setting when exporting.
            einstellungen.Ueberschreiben = true;
            Assert.Equal(1, exporter.Exportieren(ziel, null).Exportiert);
            Assert.Contains("Welle.AD_PRT", File.ReadAllText(Path.Combine(ziel, "AP214", "Welle.stp")));
        }

        [Fact]
        public void Exportieren_haelt_sofort_an_wenn_der_Fortschritt_false_liefert()
        {
            Exporter exporter = Gesammelt(new Einstellungen(),
                Hilfe.Ordner("B | B.AD_ASM |\n  A<1> | A.AD_PRT |\n  B<1> | B.AD_PRT |\n", "A.AD_PRT", "B.AD_PRT"));
            string ziel = Hilfe.Ordner("");
            Protokoll.Beginnen(ziel);
            var schritte = new List<string>();
            ExportErgebnis ergebnis = exporter.Exportieren(ziel, (schritt, gesamt, datei) =>
            {
                schritte.Add(schritt + "/" + gesamt + " " + datei);
                // Step 1 answers true and A is written; step 2 answers false, so B is reported but
                // never written, and the result is marked as aborted.
                return schritt < 2;
            });

            Assert.True(ergebnis.Abgebrochen);
            // Paths are relative to the target, version folder first, with the Windows separator;
            // the total is parts times versions, here 2 by 1.
            Assert.Equal(new[] { "1/2 AP214\\A.stp", "2/2 AP214\\B.stp" }, schritte);
            Assert.Equal(new[] { "A.stp" }, Directory.GetFiles(Path.Combine(ziel, "AP214")).Select(Path.GetFileName));
        }
    }
}
