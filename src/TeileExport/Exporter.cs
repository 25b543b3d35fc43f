using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using AlibreX;

namespace TeileExport
{
    /// <summary>
    /// Sammelt alle Teile einer Baugruppe (mit Inhalten der Unterbaugruppen, OHNE Unterdrückte/Ausgeblendete),
    /// dedupliziert gleiche Datei, exportiert je Datei + STEP-Version.
    /// Genutzt werden: IADOccurrences: Count, Item(i);
    /// IADDesignSession.ExportAP203/214/242(Pfad); FilePath liefert den Dateipfad.
    /// </summary>
    internal sealed class Exporter
    {
        private readonly Einstellungen _e;

        // Teile nach Dateipfad (OrdinalIgnoreCase) -> eine Sitzung + Schoen-Name
        private readonly Dictionary<string, TeilEintrag> _teile =
            new Dictionary<string, TeilEintrag>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds each key once, in the order first seen. Exportieren sorts a copy, so this order
        /// does not reach the output.
        /// </summary>
        private readonly List<string> _schluessel = new List<string>(); // Reihenfolge

        // Unterdrückte/ausgeblendete Teile (nur Namen, für das Protokoll)
        private readonly List<string> _gefiltert = new List<string>();

        public Exporter(Einstellungen e) { _e = e; }

        public int AnzahlTeile { get { return _teile.Count; } }
        public int AnzahlGefiltert { get { return _gefiltert.Count; } }

        /// <summary>Baugruppe einlesen (ohne Exportieren).</summary>
        public void Sammeln(IADAssemblySession baugruppe)
        {
            IADOccurrence wurzel = baugruppe.RootOccurrence;
            Durchlaufen(wurzel); // Wurzel selbst wird nicht exportiert
        }

        private void Durchlaufen(IADOccurrence knoten)
        {
            // Elemente never returns null. A list it cannot read yields no children, so the node
            // is treated as a leaf.
            foreach (IADOccurrence kind in Elemente(knoten.Occurrences))
            {
                if (kind == null) continue;

                // A property that throws counts as false, so that occurrence is not filtered.
                bool unterdrueckt = Sicher(() => kind.IsSuppressed);
                bool ausgeblendet = Sicher(() => kind.IsHidden);

                // wird auch in unterdrückten/ausgeblendeten Unterbaugruppen gefiltert
                bool gefiltert = (_e.UnterdrueckteUeberspringen && unterdrueckt)
                              || (_e.AusgeblendeteUeberspringen && ausgeblendet);

                // Baugruppe/Teil? Design-Sitzung ODER hat Kinder
                IADDesignSession sitzung = null;
                // If the session cannot be read, it stays null. A child with no session and no
                // children is then neither exported nor listed as filtered.
                try { sitzung = kind.DesignSession; } catch { }
                bool istBaugruppe = sitzung is IADAssemblySession;
                if (!istBaugruppe)
                {
                    // Children without an assembly session still mark a sub-assembly. Its node is
                    // never exported itself.
                    try { istBaugruppe = kind.Occurrences != null && kind.Occurrences.Count > 0; }
                    catch { }
                }

                // The filter is checked before the assembly test, so a filtered sub-assembly is
                // logged once by name and its contents are not walked or counted.
                if (gefiltert)
                {
                    _gefiltert.Add(SicherText(() => kind.Name)); // auch Inhalt wird weggelassen
                }
                else if (istBaugruppe)
                {
                    // With sub-assemblies switched off, their parts are dropped without appearing
                    // in _gefiltert.
                    if (_e.Unterbaugruppen) Durchlaufen(kind);
                }
                else if (sitzung != null) // Teil
                {
                    string pfad = "";
                    // A FilePath that is null or throws gives "", which switches to a name-based
                    // key.
                    try { pfad = ((IADSession)sitzung).FilePath ?? ""; } catch { }
                    string raw = SicherText(() => kind.Name);

                    // gleiche Datei (egal ob mehrfach) = ein STEP
                    string schluessel = pfad.Length > 0
                        ? Path.GetFullPath(pfad)
                        : "ohne-datei:" + OhneInstanz(raw); // ohne Datei: nach Name dedupliziert

                    TeilEintrag vorhanden;
                    // Later occurrences only raise Anzahl. The first one's session and name are
                    // kept.
                    if (_teile.TryGetValue(schluessel, out vorhanden)) { vorhanden.Anzahl++; }
                    else
                    {
                        _teile[schluessel] = new TeilEintrag
                        {
                            Sitzung = sitzung,
                            Name = raw,
                            Dateipfad = pfad,
                            Anzahl = 1,
                        };
                        _schluessel.Add(schluessel);
                    }
                }
            }
        }

        public ExportErgebnis Exportieren(string zielordner,
            Func<int, int, string, bool> fortschritt)
        {
            // Teile counts distinct files, not occurrences.
            var ergebnis = new ExportErgebnis { Teile = _teile.Count };
            ergebnis.Gefiltert.AddRange(_gefiltert);

            var format = new List<string>();
            if (_e.AP203) format.Add("AP203");
            if (_e.AP214) format.Add("AP214");
            if (_e.AP242) format.Add("AP242");

            // Folder creation errors are not caught here and reach the caller.
            foreach (string f in format)
                Directory.CreateDirectory(Path.Combine(zielordner, f));

            // Basisnamen vergeben (gleiche Namen werden durchnummeriert)
            var zaehler = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var dateiname = new Dictionary<string, string>(); // Schlüssel -> Basisname
            var sortiert = new List<string>(_schluessel);
            // Sorting by key makes the numbering independent of tree order, so the same assembly
            // gets the same names every run.
            sortiert.Sort(StringComparer.OrdinalIgnoreCase);   // Dateipfad ohne Dubletten

            foreach (string k in sortiert)
            {
                string basis = Basisname(_teile[k]);
                int n;
                zaehler.TryGetValue(basis, out n);
                // erstes mit seinem Namen, weitere mit _2, _3 …
                string name = n == 0 ? basis : basis + "_" + (n + 1);
                // Every name given is kept in zaehler, so a number that another part already has
                // as its own name (a file "X_2") is skipped and no two parts share a file.
                while (zaehler.ContainsKey(name)) name = basis + "_" + (++n + 1);
                zaehler[basis] = n + 1;
                if (name != basis) zaehler[name] = 1;
                dateiname[k] = name;
            }

            // Je Teil (einmal, egal ob mehrfach im Baum) und je STEP-Version ein Export
            int schritt = 0;
            // Example: 5 parts and 2 versions give 10 steps. Skipped files count as steps too.
            int gesamt = sortiert.Count * format.Count;

            foreach (string k in sortiert)
            {
                TeilEintrag t = _teile[k];
                foreach (string f in format)
                {
                    schritt++;
                    string ziel = Path.Combine(zielordner, f, dateiname[k] + ".stp");

                    // Progress is reported before the write. Returning false stops at once, and
                    // files written so far stay.
                    if (fortschritt != null && !fortschritt(schritt, gesamt, f + "\\" + dateiname[k] + ".stp"))
                    { ergebnis.Abgebrochen = true; return ergebnis; }

                    // An existing file counts as skipped, not exported.
                    if (File.Exists(ziel) && !_e.Ueberschreiben)
                    {
                        ergebnis.Uebersprungen++;
                        continue;
                    }

                    // A failed export is recorded and the loop goes on with the next file and
                    // version.
                    try
                    {
                        switch (f)
                        {
                            case "AP203": t.Sitzung.ExportAP203(ziel); break;
                            case "AP214": t.Sitzung.ExportAP214(ziel); break;
                            // Only "AP242" reaches default, since format holds nothing else.
                            default: t.Sitzung.ExportAP242(ziel); break;
                        }
                        ergebnis.Exportiert++;
                        Protokoll.Schreiben("OK     " + ziel);
                    }
                    catch (Exception ex)
                    {
                        string meldung = dateiname[k] + " (" + f + "): " + ex.Message;
                        ergebnis.Fehler.Add(meldung);
                        Protokoll.Schreiben("FEHLER " + meldung);
                    }
                }
            }
            return ergebnis;
        }

        // ---------- Namen ----------

        // Instanznummern wie "<1>" am Ende des Namens
        private static readonly Regex Instanz = new Regex(@"<\d+>$");
        /// <summary>
        /// Characters not allowed in Windows file names.
        /// </summary>
        private static readonly Regex Verboten = new Regex(@"[\\/:*?""<>|]");

        private static string OhneInstanz(string name)
        {
            // Only a suffix at the very end is removed. Null becomes "".
            return Instanz.Replace(name ?? "", "").Trim();
        }

        private static string Basisname(TeilEintrag t)
        {
            string basis = !string.IsNullOrEmpty(t.Dateipfad)
                ? Path.GetFileNameWithoutExtension(t.Dateipfad)
                : OhneInstanz(t.Name);
            basis = Verboten.Replace(basis, "_").Trim();
            // A name that is empty after cleaning becomes "Teil".
            return basis.Length > 0 ? basis : "Teil";
        }

        // IADOccurrences: erst als IEnumerable versuchen, dann per Count und Item(i)
        // mit Basis 0, dann Basis 1 (falls er einbasiert ist).
        private static IEnumerable<IADOccurrence> Elemente(IADOccurrences liste)
        {
            var erg = new List<IADOccurrence>();
            if (liste == null) return erg;

            // 1) IEnumerable (falls er es doch implementiert)
            try
            {
                // If the list is not IEnumerable, the cast throws and the code moves on to Count
                // and Item.
                foreach (object obj in (IEnumerable)liste)
                {
                    var occ = obj as IADOccurrence;
                    if (occ != null) erg.Add(occ);
                }
                return erg;
            }
            catch { erg.Clear(); }

            int anzahl = 0;
            // If Count cannot be read, the node is treated as having no children.
            try { anzahl = liste.Count; } catch { return erg; }

            // 2) Item(i) mit Basis 0, ggf. Basis 1
            foreach (int basis in new int[] { 0, 1 })
            {
                try
                {
                    erg.Clear();
                    // Example with Count 3: base 0 reads 0..2. If that throws, base 1 reads 1..3.
                    for (int i = basis; i < basis + anzahl; i++)
                        erg.Add(liste.Item(i));
                    return erg;
                }
                catch { }
            }

            erg.Clear();
            return erg;
        }

        // ---------- sichere Zugriffe ----------

        private static bool Sicher(Func<bool> f) { try { return f(); } catch { return false; } }
        /// <summary>
        /// Turns any exception into "", so one unreadable occurrence does not abort the whole walk.
        /// </summary>
        private static string SicherText(Func<string> f) { try { return f() ?? ""; } catch { return ""; } }
    }
}
