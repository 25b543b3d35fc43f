namespace TeileExport
{
    /// <summary>Schalter für Sammeln und Exportieren; die Vorgaben folgen der Beschreibung des Exporters.</summary>
    internal sealed class Einstellungen
    {
        public bool AP203;
        public bool AP214 = true;
        public bool AP242;
        public bool Unterbaugruppen = true;
        public bool UnterdrueckteUeberspringen = true;
        public bool AusgeblendeteUeberspringen = true;
        public bool Ueberschreiben;
    }
}
