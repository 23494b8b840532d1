// Stand-in for the geolocation service www.geoplugin.net (an outside server, not rebuilt), answered by the start's responder
// on this machine: a device in the country of the option --country, at that country's coordinates in the game's own
// country table (CountryData).
using System.Globalization;

public static class GeoPlugin
{
	public const string Name = "www.geoplugin.net";

	// The service's JSON answer for a device in the country cc, with the fields GeoLocator reads; null for a code the table
	// does not hold.
	public static string Answer(string cc)
	{
		CountryData table = new CountryData();
		int id = table.GetCountryID(cc);
		if (id < 0)
			return null;
		CountryInfo country = table.countryInfo[id];
		return string.Format(CultureInfo.InvariantCulture, "{{\"geoplugin_latitude\":\"{0}\",\"geoplugin_longitude\":\"{1}\",\"geoplugin_countryCode\":\"{2}\"}}",
			country.latitude, country.longitude, country.countryCode);
	}
}
