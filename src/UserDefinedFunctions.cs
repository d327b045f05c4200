namespace ConnectOutlookAddIn
{
    static class UserDefinedFunctions
    {
        /// <summary>
        /// Decodes the HTML entities of a page fragment.
        /// </summary>
        public static string HtmlDecoder(string html)
        {
            return System.Net.WebUtility.HtmlDecode(html);
        }
    }
}
