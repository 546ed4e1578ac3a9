/*
 * Names one GET and two POST request kinds, plain and form.
 */
namespace DalleMex.Libraries.Backend
{
    public enum RequestType
    {
        GET,
        POST,
        POST_FORM
    }
}
