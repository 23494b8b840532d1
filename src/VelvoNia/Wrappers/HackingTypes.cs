namespace VelvoNia.Wrappers
{
	/// <summary>
	/// The cheat kinds CryptoSettings reports.
	/// </summary>
	public enum HackingTypes
	{
		SpeedHack,
		Injection,
		ObscuredTypeCheater
	}
}
