using System;

/// <summary>
/// One entry of CountryData's table: code, names, map coordinates and language tags.
/// </summary>
[Serializable]
public class CountryInfo
{
	public string countryCode;
	public string countryName;
	public string continentName;
	public float longitude;
	public float latitude;
	public string[] languages;

	public CountryInfo(string countryCode, string countryName, string continentName, float longitude, float latitude, string[] languages)
	{
		this.countryCode = countryCode;
		this.countryName = countryName;
		this.continentName = continentName;
		this.longitude = longitude;
		this.latitude = latitude;
		this.languages = languages;
	}
}
