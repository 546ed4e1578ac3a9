/*
 * Response whose Data array is deserialized into envelope subclasses chosen by the Type
 * discriminator.
 */
namespace DalleMex.Libraries.Backend
{
    public class LoadResponseData : ResponseData
    {
        public InitialDataEnvelope[] Data { get; set; }
    }
}
