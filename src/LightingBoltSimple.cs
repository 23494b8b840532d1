using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A lightning bolt drawn with a LineRenderer from target (the firing cannon) to this object,
/// re-jittered every bolt_update_time while the object is active.
/// </summary>
[Serializable]
public class LightingBoltSimple : MonoBehaviour
{
	public Transform target;
	public int segments_cnt = 8;
	public float noise = 2.0f;
	public float bolt_update_time = 0.05f;

	LineRenderer m_line;

	public virtual void PrepareBoltMovement()
	{
		if (!m_line)
			m_line = (LineRenderer)GetComponent(typeof(LineRenderer));
		if (!m_line || !target)
			return;
		m_line.SetVertexCount(segments_cnt + 1);
		for (int i = 0; i <= segments_cnt; i++)
			m_line.SetPosition(i, target.position);
	}

	public virtual IEnumerator StartBoltMovement()
	{
		while (gameObject.activeInHierarchy && m_line && target)
		{
			Vector3 from = target.position;
			Vector3 to = transform.position;
			for (int i = 0; i <= segments_cnt; i++)
			{
				Vector3 p = Vector3.Lerp(from, to, (float)i / segments_cnt);
				if (i != 0 && i != segments_cnt)
					p += UnityEngine.Random.insideUnitSphere * noise;
				m_line.SetPosition(i, p);
			}
			yield return new WaitForSeconds(bolt_update_time);
		}
	}
}
