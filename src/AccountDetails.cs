/// <summary>
/// Where the player's account is, as the server reports it.
/// </summary>
public class AccountDetails
{
    public float latitude;
    public float longitude;
    public string city;
    public string country;

    /// <summary>
    /// A fixed location for storage that has no server to ask.
    /// </summary>
    public static AccountDetails FakeCharlottetown
    {
        get { return new AccountDetails(46.2382f, -63.1311f, "Charlottetown", "CA"); }
    }

    public AccountDetails(float lat, float lon, string city, string country)
    {
        latitude = lat;
        longitude = lon;
        this.city = city;
        this.country = country;
    }
}
