// Stand-in for the CAD program's documents: plain classes behind the interop types, read from an
// assembly description (one occurrence a line, "Name | file | flags", two spaces of indent a level).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AlibreX;

namespace AlibreHost
{
    /// <summary>The automation hook, its root and the root's session list in one.</summary>
    public sealed class Wurzel : IAutomationHook, IADRoot, IADSessions
    {
        private readonly Dictionary<string, IADSession> _sitzungen = new Dictionary<string, IADSession>();

        public object Root { get { return this; } }
        public string LanguageForResources { get; set; }
        public IADSessions Sessions { get { return this; } }
        public IADSession Item(object identifier) { return _sitzungen[(string)identifier]; }

        /// <summary>Opens a description as a session and returns the session's identifier.</summary>
        public string Oeffnen(string beschreibung)
        {
            string ordner = Path.GetDirectoryName(Path.GetFullPath(beschreibung));
            var stapel = new List<Vorkommen>();
            foreach (string zeile in File.ReadAllLines(beschreibung, Encoding.UTF8))
            {
                if (zeile.Trim().Length == 0) continue;
                int ebene = (zeile.Length - zeile.TrimStart(' ').Length) / 2;
                string[] teil = (zeile + "||").Split('|');
                string datei = teil[1].Trim();
                var v = new Vorkommen
                {
                    Name = teil[0].Trim(),
                    IsSuppressed = teil[2].Contains("unterdrueckt"),
                    IsHidden = teil[2].Contains("ausgeblendet"),
                };
                string pfad = datei.Length > 0 ? Path.Combine(ordner, datei) : "";
                v.DesignSession = pfad.EndsWith(".AD_ASM", StringComparison.OrdinalIgnoreCase)
                    ? new Baugruppensitzung(v, pfad)
                    : new Teilsitzung(v.Name, pfad);

                // The stack holds the last occurrence of each level above this line.
                while (stapel.Count > ebene) stapel.RemoveAt(stapel.Count - 1);
                if (stapel.Count > 0) stapel[stapel.Count - 1].Kinder.Liste.Add(v);
                stapel.Add(v);
            }
            string kennung = "Sitzung" + (_sitzungen.Count + 1);
            // The first line is the opened document itself.
            _sitzungen[kennung] = (IADSession)stapel[0].DesignSession;
            return kennung;
        }
    }

    /// <summary>A part; its exports write a small STEP text file holding the part file's contents.</summary>
    public class Teilsitzung : IADSession, IADDesignSession
    {
        private readonly string _name;

        public Teilsitzung(string name, string pfad) { _name = name; FilePath = pfad; }

        public string FilePath { get; private set; }
        public void ExportAP203(string path) { Schreiben(path, "AP203"); }
        public void ExportAP214(string path) { Schreiben(path, "AP214"); }
        public void ExportAP242(string path) { Schreiben(path, "AP242"); }

        private void Schreiben(string ziel, string version)
        {
            // A missing part file throws, as a failed export does in the CAD program.
            string inhalt = File.ReadAllText(FilePath);
            File.WriteAllText(ziel, "ISO-10303-21;\nHEADER;\nFILE_NAME('" + _name + "');\nFILE_SCHEMA(('"
                + version + "'));\nENDSEC;\nDATA;\n" + inhalt + "\nENDSEC;\nEND-ISO-10303-21;\n");
        }
    }

    public sealed class Baugruppensitzung : Teilsitzung, IADAssemblySession
    {
        public Baugruppensitzung(Vorkommen wurzel, string pfad) : base(wurzel.Name, pfad) { RootOccurrence = wurzel; }

        public IADOccurrence RootOccurrence { get; private set; }
    }

    public sealed class Vorkommen : IADOccurrence
    {
        public readonly Vorkommensliste Kinder = new Vorkommensliste();

        public string Name { get; set; }
        public bool IsSuppressed { get; set; }
        public bool IsHidden { get; set; }
        public IADDesignSession DesignSession { get; set; }
        public IADOccurrences Occurrences { get { return Kinder; } }
    }

    /// <summary>Counted and indexed from 0, not enumerable.</summary>
    public sealed class Vorkommensliste : IADOccurrences
    {
        public readonly List<IADOccurrence> Liste = new List<IADOccurrence>();

        public int Count { get { return Liste.Count; } }
        public IADOccurrence Item(int index) { return Liste[index]; }
    }
}
