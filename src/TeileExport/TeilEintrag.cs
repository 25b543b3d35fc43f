using AlibreX;

namespace TeileExport
{
    /// <summary>Ein Teil je Datei: die erste Sitzung, ihr Name und wie oft es vorkommt.</summary>
    internal sealed class TeilEintrag
    {
        public IADDesignSession Sitzung;
        public string Name;
        public string Dateipfad;
        public int Anzahl;
    }
}
