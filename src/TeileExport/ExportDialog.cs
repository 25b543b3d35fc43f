/*
 * Shows a fixed-layout dialog that writes the user's choices into the shared Einstellungen, checks
 * them, and runs an Exporter over the assembly session on the UI thread. A click on Exportieren
 * copies the checkboxes into the settings first, so the choices persist even when a check stops
 * the run. It then checks folder, versions and parts, starts the log in the target folder and
 * exports. Closing and cancelling share one path: FormClosing refuses to close while _laeuft is
 * set and raises _abbrechen instead, which the progress callback turns into a stop. After the
 * export a summary is shown and the dialog closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlibreX;

namespace TeileExport
{
    /// <summary>Dialog des Befehls: Zielordner, Versionen und Optionen wählen, dann exportieren.</summary>
    internal sealed class ExportDialog : Form
    {
        // More errors than this are left to the log.
        private const int MaxFehler = 5;

        private readonly IADAssemblySession _baugruppe;
        private readonly Einstellungen _e;
        private readonly TextBox _ordner = new TextBox { Bounds = new Rectangle(12, 32, 330, 23) };
        private readonly GroupBox _versionen = new GroupBox { Text = Texte.Versionen, Bounds = new Rectangle(12, 66, 436, 98) };
        private readonly GroupBox _optionen = new GroupBox { Text = Texte.Optionen, Bounds = new Rectangle(12, 172, 436, 122) };
        private readonly CheckBox _ap203, _ap214, _ap242, _unterbaugruppen, _unterdrueckte, _ausgeblendete, _ueberschreiben;
        private readonly Label _status = new Label { Bounds = new Rectangle(12, 388, 436, 18) };
        private readonly Button _exportieren = new Button { Text = Texte.Exportieren, Bounds = new Rectangle(252, 412, 96, 26) };
        /// <summary>
        /// Reset in a finally block, so the Close after the summary is not refused, and neither is
        /// a later click on Abbrechen after a failed run.
        /// </summary>
        private bool _laeuft;
        private bool _abbrechen;

        public ExportDialog(IADAssemblySession baugruppe, Einstellungen e)
        {
            _baugruppe = baugruppe;
            _e = e;
            Text = Texte.Titel;
            ClientSize = new Size(460, 450);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            _ap203 = Kasten(_versionen, "AP203", e.AP203);
            _ap214 = Kasten(_versionen, "AP214", e.AP214);
            _ap242 = Kasten(_versionen, "AP242", e.AP242);
            _unterbaugruppen = Kasten(_optionen, Texte.Unterbaugruppen, e.Unterbaugruppen);
            _unterdrueckte = Kasten(_optionen, Texte.Unterdrueckte, e.UnterdrueckteUeberspringen);
            _ausgeblendete = Kasten(_optionen, Texte.Ausgeblendete, e.AusgeblendeteUeberspringen);
            _ueberschreiben = Kasten(_optionen, Texte.Ueberschreiben, e.Ueberschreiben);

            var durchsuchen = new Button { Text = Texte.Durchsuchen, Bounds = new Rectangle(350, 31, 98, 25) };
            durchsuchen.Click += (s, a) => Durchsuchen();
            var abbrechen = new Button { Text = Texte.Abbrechen, Bounds = new Rectangle(352, 412, 96, 26) };
            // During an export, closing only asks the progress callback to stop.
            abbrechen.Click += (s, a) => Close();
            FormClosing += (s, a) => { a.Cancel = _laeuft; _abbrechen = _laeuft; };
            _exportieren.Click += (s, a) => Exportieren();

            Controls.AddRange(new Control[]
            {
                new Label { Text = Texte.Zielordner, Bounds = new Rectangle(12, 12, 330, 18) },
                _ordner, durchsuchen, _versionen, _optionen,
                new Label { Text = Texte.Hinweis, Bounds = new Rectangle(12, 302, 436, 82) },
                _status, _exportieren, abbrechen,
            });
        }

        private static CheckBox Kasten(GroupBox gruppe, string text, bool wert)
        {
            // Each box goes below those already in its group: the first at y 20, the next at 44
            // and 68, so call order in the constructor sets the order on screen; the fourth option
            // box, at 92, ends at 114, inside the group's height of 122.
            var kasten = new CheckBox { Text = text, Checked = wert, Bounds = new Rectangle(12, 20 + 24 * gruppe.Controls.Count, 410, 22) };
            gruppe.Controls.Add(kasten);
            return kasten;
        }

        private void Durchsuchen()
        {
            // The browser starts at whatever is typed, and the text changes only when the user
            // confirms with OK.
            using (var wahl = new FolderBrowserDialog { Description = Texte.OrdnerWaehlen, SelectedPath = _ordner.Text })
                if (wahl.ShowDialog(this) == DialogResult.OK) _ordner.Text = wahl.SelectedPath;
        }

        private void Exportieren()
        {
            string ordner = _ordner.Text.Trim();
            _e.AP203 = _ap203.Checked;
            _e.AP214 = _ap214.Checked;
            _e.AP242 = _ap242.Checked;
            _e.Unterbaugruppen = _unterbaugruppen.Checked;
            _e.UnterdrueckteUeberspringen = _unterdrueckte.Checked;
            _e.AusgeblendeteUeberspringen = _ausgeblendete.Checked;
            _e.Ueberschreiben = _ueberschreiben.Checked;

            // The folder was trimmed above, so one of only spaces counts as missing; each check
            // shows one message and leaves the dialog open for another try.
            if (ordner.Length == 0) { Meldung(Texte.KeinOrdner); return; }
            if (!_e.AP203 && !_e.AP214 && !_e.AP242) { Meldung(Texte.KeineVersion); return; }
            // Creates missing parent folders too; it fails, for example, where part of the path is
            // an existing file, and the message then carries the system's reason.
            try { Directory.CreateDirectory(ordner); }
            catch (Exception ex) { Meldung(string.Format(Texte.OrdnerFehler, ordner, ex.Message)); return; }

            var exporter = new Exporter(_e);
            exporter.Sammeln(_baugruppe);
            if (exporter.AnzahlTeile == 0)
            {
                // No parts but some filtered means the options removed everything, which gets its
                // own message.
                Meldung(exporter.AnzahlGefiltert > 0 ? Texte.AlleGefiltert : Texte.KeineTeile);
                return;
            }

            Protokoll.Beginnen(ordner);
            _laeuft = true;
            // Disabled because DoEvents below handles clicks during the export, and a second click
            // would start a nested run; it is not re-enabled, since the dialog closes afterwards.
            _exportieren.Enabled = false;
            ExportErgebnis ergebnis;
            try
            {
                // The callback runs before each file with its step, the total and the file's
                // relative path; returning false stops the run before that file is written.
                ergebnis = exporter.Exportieren(ordner, (schritt, gesamt, datei) =>
                {
                    _status.Text = string.Format(Texte.Fortschritt, schritt, gesamt, datei);
                    // The CAD program's objects are used on this thread, so the dialog is kept
                    // responsive, and Abbrechen clickable, between the files.
                    Application.DoEvents();
                    return !_abbrechen;
                });
            }
            finally { _laeuft = false; }

            Meldung(Zusammenfassung(ergebnis, ordner));
            Close();
        }

        private static string Zusammenfassung(ExportErgebnis ergebnis, string ordner)
        {
            // Lines come in fixed order: the abort note, exported files against parts, then
            // skipped files, filtered names and errors, each only when present.
            var text = new StringBuilder();
            if (ergebnis.Abgebrochen) text.AppendLine(Texte.Abgebrochen);
            text.AppendLine(string.Format(Texte.Zusammenfassung, ergebnis.Exportiert, ergebnis.Teile, ordner));
            if (ergebnis.Uebersprungen > 0)
                text.AppendLine(string.Format(Texte.Uebersprungen, ergebnis.Uebersprungen));
            if (ergebnis.Gefiltert.Count > 0)
                text.AppendLine(string.Format(Texte.Gefiltert, ergebnis.Gefiltert.Count, string.Join(", ", ergebnis.Gefiltert)));
            if (ergebnis.Fehler.Count > 0)
            {
                text.AppendLine(string.Format(Texte.Fehler, ergebnis.Fehler.Count));
                // Only the first MaxFehler errors are listed: with six, the sixth is left out, and
                // the log note and Protokoll.Pfad follow, each on its own line because AppendLine
                // returns the builder.
                foreach (string fehler in ergebnis.Fehler.Take(MaxFehler)) text.AppendLine(fehler);
                if (ergebnis.Fehler.Count > MaxFehler) text.AppendLine(Texte.MehrImProtokoll).AppendLine(Protokoll.Pfad);
            }
            return text.ToString();
        }

        private void Meldung(string text) { MessageBox.Show(this, text, Texte.Titel); }
    }
}
