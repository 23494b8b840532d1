/*
 * Orders Transform objects by their GameObject names, compared case-insensitively with invariant
 * culture rules.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NameComparer2 : IComparer
{
	public virtual int Compare(object trA, object trB)
	{
		return string.Compare((trA as Transform).gameObject.name, (trB as Transform).gameObject.name, StringComparison.InvariantCultureIgnoreCase);
	}
}
