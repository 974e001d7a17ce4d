/// <summary>
/// Holds string constants for store product ids (three ruby packs and ad removal), and Purchase, a
/// record of one product's title, description, store id, price and currency.
/// </summary>
public class InAppPurchasesIds
{
	//Rubies
	public const string RubiesPack2000 = "com.velnobex.canyon.hunter.rubiesn";
	public const string RubiesPack10000 = "com.velnobex.canyon.hunter.rubies5n";
	public const string RubiesPack50000 = "com.velnobex.canyon.hunter.rubies25n";

	//RemoveAds
	public const string RemoveAds = "com.velnobex.canyon.hunter.removeads";
}

public class Purchase
{
	/// <summary>
	/// currencyCode is "USD" unless given, and the private setters mean these values can only be
	/// set here.
	/// </summary>
	public Purchase(string title, string description, string inAppId, float price, string currencyCode="USD")
	{
		Title = title;
		Description = description;
		InAppId = inAppId;
		Price = price;
		CurrencyCode = currencyCode;
	}

	public string Title { get; private set; }
	public string CurrencyCode { get; private set; }
	public string Description { get; private set; }
	public string InAppId { get; private set; }
	public float Price { get; private set; }
}
