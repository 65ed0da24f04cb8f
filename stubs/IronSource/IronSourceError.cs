// Stand-in for the IronSource ad SDK's IronSourceError, the payload of a failed ad.
public class IronSourceError
{
    private readonly string _description;

    public IronSourceError(int code, string description)
    {
        _description = description;
    }

    public string getDescription()
    {
        return _description;
    }
}
