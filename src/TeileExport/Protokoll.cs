using System;
using System.IO;

namespace TeileExport
{
    /// <summary>Protokoll eines Exports: eine Textdatei im Zielordner, je Export neu begonnen.</summary>
    internal static class Protokoll
    {
        public static string Pfad { get; private set; }

        public static void Beginnen(string zielordner)
        {
            Pfad = Path.Combine(zielordner, "TeileExport-Protokoll.txt");
            File.WriteAllText(Pfad, "");
        }

        public static void Schreiben(string zeile)
        {
            File.AppendAllText(Pfad, zeile + Environment.NewLine);
        }
    }
}
