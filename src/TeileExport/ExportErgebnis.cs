/*
 * Holds the result of one Exporter.Exportieren run for the summary; Exportiert counts files per
 * part and version, and Teile counts parts.
 */
using System.Collections.Generic;

namespace TeileExport
{
    /// <summary>Zahlen und Listen eines Exports für die Zusammenfassung.</summary>
    internal sealed class ExportErgebnis
    {
        public int Teile;
        public int Exportiert;
        public int Uebersprungen;
        public bool Abgebrochen;
        public readonly List<string> Gefiltert = new List<string>();
        public readonly List<string> Fehler = new List<string>();
    }
}
