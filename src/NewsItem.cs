/// <summary>
/// One news entry: a header and its text.
/// </summary>
public class NewsItem
{
    public string header;
    public string body;
}
