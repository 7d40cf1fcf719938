// Stand-in for the offerwall ad plugin: no offerwall is ever shown.
public class PlacementOfferwall
{
    public static readonly PlacementOfferwall instance = new PlacementOfferwall();

    public void ShowOfferwall()
    {
    }
}
