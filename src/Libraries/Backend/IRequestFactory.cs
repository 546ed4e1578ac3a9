/*
 * Creates one request for a URL, as GET or as one of two POST kinds.
 */
namespace DalleMex.Libraries.Backend
{
    public interface IRequestFactory
    {
        IRequest CreateGetRequest(string url);

        IRequest CreatePostJsonRequest(string url);

        IRequest CreatePostFormRequest(string url);
    }
}
