/*
 * POST request data whose JSON body is the serialized command collection; each Populate call
 * replaces the body.
 */
namespace DalleMex.Libraries.Backend
{
    public class CommandRequestData : RequestData
    {
        private readonly IJsonParser _jsonParser;

        public CommandRequestData(string url, IJsonParser jsonParser)
            : base(url)
        {
            _jsonParser = jsonParser;
            RequestType = RequestType.POST;
        }

        public void Populate(CommandCollection commandCollection)
        {
            DataJson = _jsonParser.SerializeObject(commandCollection);
        }
    }
}
