// Stand-in for the Facebook SDK: the answer a callback gets (body text, and an error or null).
public class FBResult
{
    internal FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }
}
