/*
 * Steps the engine frame by frame and checks that an object given a 0.5 AutoDestroy time survives
 * ten frames but not twenty.
 */
using UnityEngine;
using Xunit;

public class AutoDestroyTests
{
	[Fact]
	public void ObjectIsGoneOnceItsTimeRunsOut()
	{
		Fresh.World();
		GameObject go = new GameObject("smoke");
		go.AddComponent<AutoDestroy>().time = 0.5f;
		for (int i = 0; i < 10; i++)
			Engine.Frame();
		Assert.True(go);
		for (int i = 0; i < 10; i++)
			Engine.Frame();
		Assert.False(go);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(go == null);
		Assert.Null(GameObject.Find("smoke"));
	}
}
