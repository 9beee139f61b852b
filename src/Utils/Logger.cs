/*
 * Appends error records to an XML file, errors.dat, in a torteNia folder under the common
 * application data directory, and offers reading, counting and deleting that file. Each
 * SaveException call loads the whole file, or builds a new document with an errors root. It then
 * adds one ex element with version, login and timestamp attributes plus the message, stack trace
 * and info text, and rewrites the file. Failures while saving or counting are swallowed, so
 * logging never throws to its callers.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using torteNia;
using torteNia.Properties;
using System.Reflection;

namespace torteNia.Utils
{
    public static class Logger
    {
        /// <summary>
        /// The folder is not created here; if it is missing, the write in SaveException throws and
        /// is swallowed.
        /// </summary>
        private static string _filePath = string.Format("{0}{1}", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torteNia"), @"\errors.dat");   

        /// <summary>
        /// Same as SaveException.
        /// </summary>
        public static void LogError(Exception ex, string info)
        {
            SaveException(ex, info);
        }

        public static void SaveException(Exception ex, string info)
        {
            try
            {
                XmlElement xmlRoot;
                XmlDocument xmlDoc;

                if (!File.Exists(_filePath))
                {
                    //create initial errors file
                    xmlDoc = new XmlDocument();
                    xmlRoot = xmlDoc.CreateElement("errors");

                    XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    // The document has no root yet, so InsertBefore with a null reference node
                    // appends the declaration, and the root added next follows it.
                    xmlDoc.InsertBefore(xmlDeclaration, xmlDoc.DocumentElement);

                    xmlDoc.AppendChild(xmlRoot);
                }
                else
                {
                    xmlDoc = new XmlDocument();
                    // A null resolver keeps LoadXml from fetching any external DTD or entity the
                    // file refers to.
                    xmlDoc.XmlResolver = null;
                    // A malformed file throws here and the whole call is dropped, so no further
                    // errors are recorded until the file is removed.
                    xmlDoc.LoadXml(File.ReadAllText(_filePath));
                    xmlRoot = xmlDoc.DocumentElement;
                }

                XmlElement el = xmlDoc.CreateElement("ex");
                XmlAttribute attr = xmlDoc.CreateAttribute("version");
                attr.Value = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                el.Attributes.Append(attr);
                attr = xmlDoc.CreateAttribute("login");
                attr.Value = AppContext.Login;
                el.Attributes.Append(attr);
                attr = xmlDoc.CreateAttribute("date");
                attr.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                el.Attributes.Append(attr);

                // ex may be null; then only the info text is kept.
                if (ex != null)
                {
                    XmlElement elMessage = xmlDoc.CreateElement("exMessage");
                    elMessage.InnerText = ex.Message;
                    el.AppendChild(elMessage);

                    XmlElement elStack = xmlDoc.CreateElement("exStack");
                    elStack.InnerText = ex.StackTrace;
                    el.AppendChild(elStack);
                }
                XmlElement elInfo = xmlDoc.CreateElement("exInfo");
                elInfo.InnerText = info;
                el.AppendChild(elInfo);


                xmlRoot.AppendChild(el);

                // InnerXml includes the declaration, so the file reads back through LoadXml.
                File.WriteAllText(_filePath, xmlDoc.InnerXml);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts the root's child nodes, which are the ex elements SaveException adds; a missing
        /// or unreadable file counts as 0.
        /// </summary>
        public static int GetErrorsNumber()
        {
            try
            {
                if (!File.Exists(_filePath))
                {
                    return 0;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(File.ReadAllText(_filePath));

                return xmlDoc.DocumentElement.ChildNodes.Count;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when nothing has been logged. Unlike the methods
        /// above, read failures here reach the caller.
        /// </summary>
        public static string GetErrorsContent()
        {
            if (!File.Exists(_filePath))
            {
                return null; 
            }

            return File.ReadAllText(_filePath);
        }

        public static byte[] GetErrorsContentBytes()
        {
            if (!File.Exists(_filePath))
            {
                return null;
            }
            return File.ReadAllBytes(_filePath);
        }

        /// <summary>
        /// After deletion, the next SaveException starts a fresh file.
        /// </summary>
        public static void RemoveErrors()
        {
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }
    }
}
