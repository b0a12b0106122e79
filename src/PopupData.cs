/// <summary>
/// A message popup: header and body text.
/// </summary>
public class PopupData
{
    public string headerText;
    public string bodyText;
}
