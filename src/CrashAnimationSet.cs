/*
 * Holds three crash animation settings and returns one of them, chosen either by requested
 * direction or by a coin toss. An entry counts only if its clip is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class CrashAnimationInfo {
	public AnimationClip crash_animation;
	public float speed_ratio = 0.1f; // 10 seconds till the animation is finished
}
[Serializable]
public class CrashAnimationSet : MonoBehaviour {
	public CrashAnimationInfo		crash_left_anim;
	public CrashAnimationInfo		crash_right_anim;
	public CrashAnimationInfo		crash_u_turn_anim;

	
	#region STATIC
	[NonSerialized]
	public static CrashAnimationInfo s_last_used_anim;
	#endregion


	/// <summary>
	/// A left or right request falls back to the u-turn entry when its own entry has no clip. Any
	/// other type goes straight to u-turn. The result is null only when u-turn has no clip as well.
	/// </summary>
	public virtual CrashAnimationInfo GetCrashAnimationInfo(eCrashAnimType _crash_anim_type) {
		// specified type to play
		if (_crash_anim_type == eCrashAnimType.CAT_LEFT) if (crash_left_anim != null && crash_left_anim.crash_animation) return crash_left_anim;
		if (_crash_anim_type == eCrashAnimType.CAT_RIGHT) if (crash_right_anim != null && crash_right_anim.crash_animation) return crash_right_anim;
		if (crash_u_turn_anim != null && crash_u_turn_anim.crash_animation) return crash_u_turn_anim;
		
		// something went completely wrong
		return null;
	}
	/// <summary>
	/// Random.Range(0, 2) on ints gives 0 or 1, so left is picked half the time when it has a clip.
	/// Otherwise right is returned, or null when right has no clip.
	/// </summary>
	public virtual CrashAnimationInfo GetCrashAnimationInfoRandom() {		
		if (crash_left_anim != null && crash_left_anim.crash_animation && UnityEngine.Random.Range(0, 2) == 0) return crash_left_anim;
		if (crash_right_anim != null && crash_right_anim.crash_animation) return crash_right_anim;
		
		// something went completely wrong
		return null;
	}

	public virtual void Main() {}
}
