// Stand-in for the IronSource ad SDK's IronSourcePlacement, the payload of a rewarded ad.
public class IronSourcePlacement
{
    private readonly string _placementName;

    public IronSourcePlacement(string placementName)
    {
        _placementName = placementName;
    }

    public string getPlacementName()
    {
        return _placementName;
    }
}
