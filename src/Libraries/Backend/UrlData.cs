/*
 * One named URL entry, which UrlsData holds in a list.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class UrlData
    {
        public string Name;
        public string Url;
    }
}
