namespace torteNia.Properties
{
    internal static class Resources
    {
        /// <summary>
        /// The page that the HTML list of preparations starts with.
        /// </summary>
        internal const string body =
            "<html><head><style type=\"text/css\">" +
            "body { font-family: Arial, Helvetica, sans-serif; font-size: 10pt; margin: 0px; }" +
            "table { border-collapse: collapse; width: 100%; }" +
            "th { background: #e8e8e8; border-bottom: 2px solid #ccc; padding: 4px; text-align: left; }" +
            "td { border-bottom: 1px solid #ccc; padding: 4px; vertical-align: top; }" +
            "a { color: #000; text-decoration: none; }" +
            ".name_class { font-weight: bold; margin: 0px; }" +
            ".subst_class { color: #4c4c4c; font-size: 9pt; margin: 0px; }" +
            ".rp_class { margin: 0px; }" +
            ".underline-tooltip { border-bottom: 1px dotted #000; cursor: help; }" +
            "</style></head><body></body></html>";

        /// <summary>
        /// The table of the HTML list: its header, and $rows where the rows go.
        /// </summary>
        internal const string table =
            "<table><tr><th>Nazwa</th><th>Postać</th><th>Dawka</th><th>Opakowanie</th><th>Cena</th>" +
            "<th>50%</th><th>30%</th><th>R</th><th>B</th><th>S</th><th>Rp</th></tr>$rows</table>";
    }
}
