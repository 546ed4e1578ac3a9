/*
 * Data shapes for the URL list response and for the client extras sent with login requests and in
 * UrlsLoader's client-information header.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class UrlsResponseData : ResponseData
    {
        public UrlsData Data;
    }

    [Serializable]
    public class ExtrasData
    {
        public string Store;
        public string ClientVersion;
        public string ClientIdentifier;
    }
}
