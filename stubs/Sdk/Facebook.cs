// Stand-in for the Facebook SDK: the namespace's callback delegate and request method.
namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
