using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlibreHost;
using AlibreX;
using Xunit;

// The add-on keeps its language, root and log in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeileExport.Tests
{
    internal static class Hilfe
    {
        /// <summary>A new folder holding the description Baugruppe.txt and the files named, each holding its own name.</summary>
        public static string Ordner(string beschreibung, params string[] dateien)
        {
            string ordner = Path.Combine(Path.GetTempPath(), "TeileExportTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            File.WriteAllText(Path.Combine(ordner, "Baugruppe.txt"), beschreibung);
            foreach (string datei in dateien)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(ordner, datei)));
                File.WriteAllText(Path.Combine(ordner, datei), datei);
            }
            return ordner;
        }

        public static IADAssemblySession Baugruppe(string ordner)
        {
            var wurzel = new Wurzel();
            return (IADAssemblySession)wurzel.Item(wurzel.Oeffnen(Path.Combine(ordner, "Baugruppe.txt")));
        }

        /// <summary>Loads the add-on as the host does and runs its command on the folder's description.</summary>
        public static List<string> Befehl(string ordner, params Action<Form>[] schritte)
        {
            var wurzel = new Wurzel { LanguageForResources = "German" };
            string kennung = wurzel.Oeffnen(Path.Combine(ordner, "Baugruppe.txt"));
            AlibreAddOnAssembly.AlibreAddOn.AddOnLoad(IntPtr.Zero, wurzel, IntPtr.Zero);
            AlibreAddOn.IAlibreAddOn addOn = AlibreAddOnAssembly.AlibreAddOn.GetAddOnInterface();
            int befehl = (int)addOn.SubMenuItems(addOn.RootMenuItem).GetValue(0);
            return Bedienen(() => addOn.InvokeCommand(befehl, kennung), schritte);
        }

        /// <summary>
        /// Runs aktion as a user at the screen: each message box is read and confirmed, each other
        /// window gets the next step, and one left over when the steps are used up is noted and closed.
        /// </summary>
        public static List<string> Bedienen(Action aktion, params Action<Form>[] schritte)
        {
            var meldungen = new List<string>();
            Exception fehler = null;
            int naechster = 0;
            bool beschaeftigt = false;
            using (var uhr = new Timer { Interval = 20 })
            {
                uhr.Tick += (s, a) =>
                {
                    Form oben = Application.OpenForms.Cast<Form>().LastOrDefault();
                    // Mono's message box keeps its text in this field.
                    FieldInfo text = oben?.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        meldungen.Add((string)text.GetValue(oben));
                        if (oben.Text != Texte.Titel) meldungen.Add("Titel: " + oben.Text);
                        Element<Button>(oben).PerformClick();
                    }
                    else if (oben != null && !beschaeftigt)
                    {
                        // The step runs outside the tick, so the timer ticks again in the windows it opens.
                        beschaeftigt = true;
                        Action<Form> schritt = naechster < schritte.Length
                            ? schritte[naechster++]
                            : fenster => { meldungen.Add("offen: " + fenster.Text); fenster.Close(); };
                        oben.BeginInvoke((Action)(() =>
                        {
                            try { schritt(oben); }
                            catch (Exception ex) { fehler = fehler ?? ex; oben.Close(); }
                            beschaeftigt = false;
                        }));
                    }
                };
                uhr.Start();
                aktion();
            }
            if (fehler != null) throw fehler;
            return meldungen;
        }

        public static T Element<T>(Control eltern, string text = null) where T : Control
        {
            foreach (Control kind in eltern.Controls)
            {
                if (kind is T && (text == null || kind.Text == text)) return (T)kind;
                T tiefer = Element<T>(kind, text);
                if (tiefer != null) return tiefer;
            }
            return null;
        }

        public static void Klick(Form fenster, string knopf) { Element<Button>(fenster, knopf).PerformClick(); }
    }
}
