/*
 * Keeps the preferences and a recent-document list in static state, saved as Settings.xml in the
 * program's base folder. The property setters and AddRecentDocument raise a shared dirty flag.
 * SaveValues writes the whole file only when that flag is set. LoadValues reads the file back,
 * expecting a Main element first and a RecentDocuments element second. LoadValues adds to the list
 * without clearing it, so entries already present stay.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Collections.ObjectModel;
using System.Windows;

namespace Funtastic
{
    static class Settings
    {
        static Layout _windowLayout= Layout.Vertical;
        public static Layout WindowLayout
        {
            get{
                    return _windowLayout;
                }
            set{
                    _windowLayout=value;
                   settingsChanged = true;
                }
        }

        static string _fspath="";
        public static string FsPath
        {
            get { return _fspath; }
            set
            {
                settingsChanged = true;
                _fspath = value;
            }
        }

        public static void SaveValues()
        {
            // An unchanged session leaves any existing file as it is. The flag is never reset, so
            // later calls in the same run write the file again.
            if (settingsChanged == false) return;
            // XmlTextWriter creates or overwrites the file and encodes it as UTF-8.
            var writer = new XmlTextWriter(Settings.apppath + "\\Settings.xml", UTF8Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument(false);
            writer.WriteStartElement("Settings");

            writer.WriteStartElement("Main");
            writer.WriteElementString("FsPath", _fspath);
            writer.WriteElementString("WindowLayout", _windowLayout.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("RecentDocuments");
            foreach (var item in recentDocuments)
            {
                writer.WriteStartElement("Document");
                writer.WriteElementString("FullName", item.FullName.ToString());
                // Date is written with the current culture's format, which LoadValues reads back
                // with DateTime.Parse.
                writer.WriteElementString("Date", item.Date.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }
        public static void LoadValues()
        {
            if (File.Exists(Settings.apppath + "\\Settings.xml") == false)
                return;
            try
            {
                var r = new XmlDocument();
                r.Load(Settings.apppath + "\\Settings.xml");
            
                var root = r.DocumentElement;
                // Element order matters: the first child must hold FsPath and WindowLayout, and
                // the second must hold the documents.
                var node = root.FirstChild;
                _fspath=node["FsPath"].InnerText;
                // If the layout name is not recognised, TryParse fails and writes default(Layout)
                // into the field.
                Enum.TryParse<Layout>(node["WindowLayout"].InnerText, true, out _windowLayout);

                node = root.ChildNodes[1];
                foreach (XmlNode item in node.ChildNodes)
                {
                    recentDocuments.Add(
                        new Document()
                        {
                            FullName=item["FullName"].InnerText,
                            Date = DateTime.Parse(item["Date"].InnerText)
                        });
                }
            }
            catch (Exception)
            {
                // A missing element or a bad date stops loading at that point. Values and
                // documents read before the failure stay applied.
                Debug.WriteLine("error while parsing Settings.xml");
            }
        }

        /// <summary>
        /// The collection is exposed directly so that bound views see additions and removals.
        /// </summary>
        private static ObservableCollection<Document> recentDocuments = new ObservableCollection<Document>();
        public static ObservableCollection<Document> RecentDocuments
        {
            get { return recentDocuments; }
        }

        public static bool AddRecentDocument(Document doc)
        {
            // A document is rejected when the same path is already stored. Nothing is added and
            // false is returned.
            var existingItems = from Document adoc in recentDocuments where adoc.FullName == doc.FullName select adoc;
            // Paths are compared by exact string equality, so paths that differ only in case count
            // as different documents.
            if (existingItems.Count() > 0)
                return false;

            recentDocuments.Add(doc);
            settingsChanged = true;
            // The list is capped at five. Adding a sixth removes the entry with the earliest Date,
            // which may be the one just added.
            if (recentDocuments.Count > 5)
            {
                // OrderBy is stable, so among equal dates the entry earliest in the list is
                // removed.
                var itemToRemove = (from Document item in recentDocuments orderby item.Date select item).First();
                recentDocuments.Remove(itemToRemove);
            }
            return true;
        }

        /// <summary>
        /// BaseDirectory is the folder the executable runs from, so the settings sit beside the
        /// program rather than in a per-user location.
        /// </summary>
        private static string apppath = AppDomain.CurrentDomain.BaseDirectory;
        private static bool settingsChanged = false;
    }
}
