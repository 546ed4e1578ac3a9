/*
 * Creates the three request kinds (GET, JSON POST and form POST) for a URL. Each new request gets
 * the coroutine starter given at construction, and every call returns a new request object.
 */
namespace DalleMex.Libraries.Backend
{
    public class RequestFactory : IRequestFactory
    {
        private readonly ICoroutineStarter _coroutineStarter;

        public RequestFactory(ICoroutineStarter coroutineStarter)
        {
            _coroutineStarter = coroutineStarter;
        }

        public IRequest CreateGetRequest(string url)
        {
            return new GetRequest(_coroutineStarter, url);
        }

        public IRequest CreatePostJsonRequest(string url)
        {
            return new PostJsonRequest(_coroutineStarter, url);
        }
        
        public IRequest CreatePostFormRequest(string url)
        {
            return new PostFormRequest(_coroutineStarter, url);
        }
    }
}
