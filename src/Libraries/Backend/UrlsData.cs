/*
 * A serializable list of UrlData entries, each a name with a URL.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class UrlsData
    {
        public List<UrlData> Urls;
    }
}
