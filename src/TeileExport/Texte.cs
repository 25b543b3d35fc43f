/*
 * Supplies the add-on's interface strings in German or English, chosen by the shared static flag
 * Deutsch. SpracheFestlegen sets that flag from a language name. Each property reads the flag
 * through T on every access, so a text fetched after the flag changes comes out in the new
 * language. Several strings are composite-format patterns with numbered placeholders that the
 * caller fills with String.Format.
 */
using System;
using System.Globalization;

namespace TeileExport
{
    /// <summary>
    /// Texte der Oberfläche: Deutsch zuerst, sonst Englisch.
    /// Die Sprache wird aus LanguageForResources erkannt.
    /// </summary>
    internal static class Texte
    {
        /// <summary>
        /// German is used until SpracheFestlegen runs. Because this is a public mutable field, any
        /// code can switch the language later.
        /// </summary>
        public static bool Deutsch = true;

        public static void SpracheFestlegen(string alibreSprache)
        {
            // Alibre nennt die Sprache z. B. "German" oder im globalen Modus "GERMAN-GLOBAL".
            string s = alibreSprache;
            // For a null or empty language name, the current UI culture name (such as "de-DE" or
            // "en-US") is tested instead. The invariant culture's empty name matches nothing and
            // gives English.
            if (string.IsNullOrEmpty(s))
                s = CultureInfo.CurrentUICulture.Name;

            // The checks ignore case. "German" and "GERMAN-GLOBAL" match the second check, and
            // "de-AT" matches the first. "English" or "en-US" match none, so Deutsch becomes
            // false.
            Deutsch = s.StartsWith("de", StringComparison.OrdinalIgnoreCase)
                   || s.IndexOf("german", StringComparison.OrdinalIgnoreCase) >= 0
                   || s.IndexOf("deutsch", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Returns the German or English argument depending on Deutsch at the moment of the call,
        /// not when the property was first read.
        /// </summary>
        private static string T(string de, string en) { return Deutsch ? de : en; }

        /// <summary>
        /// Notice on use at one's own risk, statutory liability, permission needed for
        /// redistribution or changes, and where to find bug fixes and updates.
        /// </summary>
        public static string Hinweis
        {
            get
            {
                return T(
                    "Nutzung auf eigene Verantwortung. Gesetzliche Ansprüche, insbesondere nach dem "
                        + "Produkthaftungsgesetz, bleiben unberührt. Kostenlos für private und kommerzielle "
                        + "Nutzung, Weiterverbreitung, Änderung oder Umbenennung nur mit vorheriger "
                        + "schriftlicher Genehmigung des Rechteinhabers. Fehler und Updates: "
                        + "blog.example/tools/updates/",
                    "Use at your own risk. Statutory claims, in particular under product liability law, "
                        + "remain unaffected. Free for private and commercial use, redistribution, "
                        + "modification or renaming only with the prior written permission of the rights "
                        + "holder. Bugs and updates: blog.example/en/tools/updates/");
            }
        }

        public static string Titel { get { return T("Teile-Export", "Parts Export"); } }
        public static string Menue { get { return T("Teile als STEP exportieren", "Export parts as STEP"); } }

        public static string MenueTipp
        {
            get
            {
                return T(
                    "Exportiert alle Teile der offenen Baugruppe als STEP-Dateien",
                    "Exports every part of the open assembly as STEP files");
            }
        }

        public static string Zielordner { get { return T("Zielordner:", "Output folder:"); } }
        public static string Durchsuchen { get { return T("Durchsuchen …", "Browse …"); } }
        public static string OrdnerWaehlen { get { return T("Zielordner für den Export wählen", "Choose the output folder"); } }
        public static string Versionen { get { return T("STEP-Versionen (je Version ein Unterordner)", "STEP versions (one subfolder per version)"); } }
        public static string Optionen { get { return T("Optionen", "Options"); } }
        public static string Unterbaugruppen { get { return T("Unterbaugruppen einbeziehen", "Include sub-assemblies"); } }
        public static string Unterdrueckte { get { return T("Unterdrückte Teile überspringen", "Skip suppressed parts"); } }
        public static string Ausgeblendete { get { return T("Ausgeblendete Teile überspringen", "Skip hidden parts"); } }
        public static string Ueberschreiben { get { return T("Vorhandene Dateien überschreiben", "Overwrite existing files"); } }
        public static string Exportieren { get { return T("Exportieren", "Export"); } }
        public static string Abbrechen { get { return T("Abbrechen", "Cancel"); } }
        /// <summary>
        /// Pattern with placeholders {0}, {1} and {2}. String.Format throws FormatException if
        /// fewer than three arguments are given.
        /// </summary>
        public static string Fortschritt { get { return T("Exportiere {0} von {1}: {2}", "Exporting {0} of {1}: {2}"); } }

        public static string KeineBaugruppe
        {
            get
            {
                return T(
                    "Es ist keine Baugruppe aktiv. Bitte eine Baugruppe öffnen und den Befehl dort aufrufen.",
                    "No assembly is active. Open an assembly and run the command there.");
            }
        }

        public static string KeinOrdner { get { return T("Bitte einen Zielordner angeben.", "Please choose an output folder."); } }

        public static string KeineVersion
        {
            get
            {
                return T(
                    "Bitte mindestens eine STEP-Version wählen.",
                    "Please select at least one STEP version.");
            }
        }

        public static string OrdnerFehler
        {
            // {0} sits alone on the second line and {1} follows after a blank line. Both arguments
            // are needed.
            get { return T("Der Ordner konnte nicht angelegt werden:\n{0}\n\n{1}", "The folder could not be created:\n{0}\n\n{1}"); }
        }

        public static string KeineTeile { get { return T("In der Baugruppe wurden keine Teile gefunden.", "No parts were found in the assembly."); } }

        public static string AlleGefiltert
        {
            get
            {
                return T(
                    "Alle Teile sind unterdrückt oder ausgeblendet. Es gibt nichts zu exportieren.",
                    "All parts are suppressed or hidden. There is nothing to export.");
            }
        }

        /// <summary>
        /// The wording puts the file count in {0}, the part count in {1} and the folder in {2}. It
        /// can differ from the part count when several STEP versions are exported.
        /// </summary>
        public static string Zusammenfassung { get { return T("{0} Dateien aus {1} Teilen exportiert.\nOrdner: {2}", "{0} files exported from {1} parts.\nFolder: {2}"); } }
        public static string Uebersprungen { get { return T("{0} übersprungen (Datei vorhanden).", "{0} skipped (file exists)."); } }
        /// <summary>
        /// Two placeholders: the count in {0} and the list of names in {1}.
        /// </summary>
        public static string Gefiltert { get { return T("{0} unterdrückt/ausgeblendet übersprungen: {1}", "{0} suppressed/hidden skipped: {1}"); } }
        public static string Fehler { get { return T("{0} Fehler:", "{0} errors:"); } }
        /// <summary>
        /// Unlike the summary patterns around it, this one has no placeholder and is meant to be
        /// followed by further lines.
        /// </summary>
        public static string MehrImProtokoll { get { return T("… weitere im Protokoll:", "… more in the log:"); } }
        public static string StartFehler { get { return T("Der Befehl konnte nicht ausgeführt werden.", "The command could not be run."); } }
        public static string Abgebrochen { get { return T("Export abgebrochen.", "Export cancelled."); } }

    }
}
