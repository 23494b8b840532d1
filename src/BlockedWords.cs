/*
 * Unity component exposing a serialized, inspector-editable list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockedWords : MonoBehaviour
{	
	public List<string> list = null;
}
