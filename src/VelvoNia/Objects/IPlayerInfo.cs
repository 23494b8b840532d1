using UnityEngine;

namespace VelvoNia.Objects
{
	/// <summary>
	/// A player whose photo PhotoLoader loads and caches.
	/// </summary>
	public interface IPlayerInfo
	{
		string ID { get; }
		string PhotoID { get; }
		int PhotoVersion { get; }
		Texture2D Photo { get; set; }
	}
}
