/*
 * Records usage events in memory and persists them as XML in stats.dat, stored as hex text of the
 * UTF-8 bytes. UpdateStat buffers an event with its time. GetStats loads the existing file or
 * starts a stats root, appends one element per buffered event and returns the XML without writing
 * it; SaveStats writes that XML back. Only RemoveStats clears the buffer, so events stay in memory
 * after a save and are added again by each later GetStats or SaveStats.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.IO;
using torteNia.Actualisation;

namespace torteNia.Utils
{
    public static class StatsManager
    {
        /// <summary>
        /// One buffered event: its kind, the caller's attribute map as given, and the local time it
        /// was recorded.
        /// </summary>
        private class StatToLog
        {
            private StatKind _kind;

            public StatKind Kind
            {
                get { return _kind; }
                set { _kind = value; }
            }
            private Dictionary<string, string> _attr;

            public Dictionary<string, string> Attr
            {
                get { return _attr; }
                set { _attr = value; }
            }
            private DateTime _date;

            public DateTime Date
            {
                get { return _date; }
                set { _date = value; }
            }
            public StatToLog(StatKind _kind, Dictionary<string, string> _attr, DateTime _date)
            {
                this._attr = _attr;
                this._kind = _kind;
                this._date = _date;
            }
        }

        /// <summary>
        /// Sits beside errors.dat in the same torteNia folder.
        /// </summary>
        private static string _filePath = string.Format("{0}{1}", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torteNia"), @"\stats.dat");
        private static List<StatToLog> _stats = new List<StatToLog>();

        /// <summary>
        /// Stores the attributes dictionary itself, so changes the caller makes to it later show up
        /// when it is written.
        /// </summary>
        public static void UpdateStat(StatKind kind, Dictionary<string, string> attributes)
        {
            try
            {
                _stats.Add(new StatToLog(kind, attributes, DateTime.Now));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in StatsManager.UpdateStat");
            }
        }

        /// <summary>
        /// Passing null means the file never carries the tkn attribute.
        /// </summary>
        public static void SaveStats()
        {
            try
            {
                string stats = GetStats(null);
                if (stats != null)
                {
                    // Writes only when GetStats succeeded; on failure it returns null and the file
                    // keeps its old contents.
                    File.WriteAllText(_filePath, AuthorisationManager.EncodeAsHex(Encoding.UTF8.GetBytes(stats)));
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in StatsManager.SaveStats()");
            }
        }

        /// <summary>
        /// A non-null token is added as a tkn attribute on the root of the returned XML only.
        /// </summary>
        public static string GetStats(string token)
        {
            try
            {
                XmlElement xmlRoot;
                XmlDocument xmlDoc;

                if (!File.Exists(_filePath))
                {
                    //create initial stats file
                    xmlDoc = new XmlDocument();
                    xmlRoot = xmlDoc.CreateElement("stats");

                    XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    xmlDoc.InsertBefore(xmlDeclaration, xmlDoc.DocumentElement);

                    xmlDoc.AppendChild(xmlRoot);
                }
                else
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // A file that is not valid hex or XML throws here, making GetStats return
                    // null, so nothing new is saved until RemoveStats deletes it.
                    string fileContentString = Encoding.UTF8.GetString(AuthorisationManager.HexString2Bytes(File.ReadAllText(_filePath)));
                    xmlDoc.LoadXml(fileContentString);
                    xmlRoot = xmlDoc.DocumentElement;
                }

                if (token != null)
                {
                    XmlAttribute att = xmlDoc.CreateAttribute("tkn");
                    att.Value = token;
                    xmlRoot.Attributes.Append(att);
                }

                // Each event becomes an element named after its kind, with a date attribute and
                // one attribute per map entry.
                foreach (var stat in _stats)
                {
                    XmlElement elForStat;
                    switch (stat.Kind)
                    {
                        case StatKind.DescriptionForMed:
                            elForStat = xmlDoc.CreateElement("descForMed");
                            break;
                        case StatKind.DescriptionForSubst:
                            elForStat = xmlDoc.CreateElement("descForSubst");
                            break;
                        case StatKind.Filters:
                            elForStat = xmlDoc.CreateElement("filters");
                            break;
                        case StatKind.MainGridSelectionChanged:
                            elForStat = xmlDoc.CreateElement("mainGridSelChanged");
                            break;
                        case StatKind.SearchResult:
                            elForStat = xmlDoc.CreateElement("searchRes");
                            break;
                        case StatKind.SeeAlso:
                            elForStat = xmlDoc.CreateElement("seeAlso");
                            break;
                        case StatKind.SettingsChanged:
                            elForStat = xmlDoc.CreateElement("settingChanged");
                            break;
                        case StatKind.StartApp:
                            elForStat = xmlDoc.CreateElement("startApp");
                            break;
                        case StatKind.Banner:
                            elForStat = xmlDoc.CreateElement("banner");
                            break;
                        // A kind not listed above, such as a value cast from an unlisted number,
                        // is written as "unknown".
                        default:
                            elForStat = xmlDoc.CreateElement("unknown");
                            break;
                    }

                    XmlAttribute att = xmlDoc.CreateAttribute("date");
                    att.Value = stat.Date.ToString("yyyy-MM-dd HH:mm:ss");
                    elForStat.Attributes.Append(att);

                    // Keys become attribute names, so each must be a valid XML name. A null map,
                    // an invalid key or a null value throws and is logged by the catch below.
                    foreach (var a in stat.Attr)
                    {
                        att = xmlDoc.CreateAttribute(a.Key);
                        att.Value = a.Value.ToString();
                        elForStat.Attributes.Append(att);
                    }

                    xmlRoot.AppendChild(elForStat);
                }

                return xmlDoc.InnerXml;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in StatsManager.GetStats()");
            }
            return null;
        }


        /// <summary>
        /// Drops both the buffer and the file, so the next GetStats starts from an empty stats
        /// root.
        /// </summary>
        public static void RemoveStats()
        {
            _stats.Clear();
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }
    }

    public enum StatKind { StartApp, SearchResult, SettingsChanged, Filters, DescriptionForSubst, DescriptionForMed, SeeAlso, MainGridSelectionChanged, Banner }
}
