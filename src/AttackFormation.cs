using System;
using UnityEngine;

/// <summary>
/// The slots of a wave's formation (this object's children, in order) and the steps the
/// attackers move through once placed.
/// </summary>
[Serializable]
public class AttackFormation : MonoBehaviour
{
	/// <summary>Spawns take a random free slot instead of the next one.</summary>
	public bool random = false;
	public AttackFormationData[] formation_list;

	[HideInInspector]
	public Transform[] m_pos_list = new Transform[0];

	public virtual void Awake()
	{
		m_pos_list = new Transform[transform.childCount];
		for (int i = 0; i < m_pos_list.Length; i++)
			m_pos_list[i] = transform.GetChild(i);
	}

	public virtual Transform GetPosTransform(int _ix)
	{
		return (_ix >= 0 && _ix < m_pos_list.Length) ? m_pos_list[_ix] : null;
	}

	/// <summary>Whether there are formation steps for the attackers to lerp through.</summary>
	public virtual bool GetNextFormation()
	{
		return formation_list != null && formation_list.Length != 0;
	}
}
