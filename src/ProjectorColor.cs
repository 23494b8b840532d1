/*
 * OnDestroyMy fades the Projector's material color from its current value to dest_color over
 * lerp_time seconds, optionally deactivating the object afterwards.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ProjectorColor : MonoBehaviour
{
	public Color	dest_color = Color.black;
	public float	lerp_time = 1.0f;

	public bool		auto_deactivate = false;

	public virtual void OnDestroyMy()
	{
		StartCoroutine( ProjectorLerpColor() );
	}

	public virtual IEnumerator  ProjectorLerpColor()
	{
		Projector projector = (Projector)GetComponent(typeof(Projector));

		if( !projector )
		yield break;

		float w_lerp_timer = lerp_time;
		Color start_color = projector.material.color;

		// Works on a copy so other users of the shared material keep their color.
		projector.material = new Material(projector.material);

		while( w_lerp_timer > 0 )
		{
			// The ratio falls from 1 to 0: with lerp_time 1 and 0.25 left, the color is three
			// quarters of the way to dest_color.
			projector.material.color = Color.Lerp( dest_color, start_color, w_lerp_timer / lerp_time );
			w_lerp_timer -= Time.deltaTime;

			yield return null;
		}

		if(auto_deactivate)
		gameObject.active = false;
	}
}
