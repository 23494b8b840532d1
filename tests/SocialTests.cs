using System.Collections.Generic;
using Parse;
using UnityEngine;
using VelvoNia;
using Xunit;

public class SocialTests
{
	[Fact]
	public void SocialExStartsInTheMainMenuAndSavesTheNewPlayer()
	{
		Fresh.World();
		GlobalEx.player = null;
		Host.GoOnline();
		Levels.Register();
		Engine.LoadLevelNow(1);
		IList<ParseObject> rows = new List<ParseObject>();
		for (int i = 0; i < 600 && rows.Count == 0; i++)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(i % 30 == 0 ? 20 : 0);
			rows = new List<ParseObject>(ParseObject.GetQuery("PlayerInfo_Android").WhereEqualTo("player_id", GlobalEx.player.ID).FindAsync().Result);
		}
		Assert.Single(rows);
	}
}
