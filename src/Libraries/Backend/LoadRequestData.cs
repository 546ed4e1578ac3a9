/*
 * A RequestData whose method defaults to GET, used for loading data such as initial-data URLs.
 */
namespace DalleMex.Libraries.Backend
{
    public class LoadRequestData : RequestData
    {
        public LoadRequestData(string url, RequestType requestType = RequestType.GET) : base(url)
        {
            RequestType = requestType;
        }
    }
}
