/*
 * Component holding an Inspector-editable array of those mesh pairs.
 */
using UnityEngine;

public class VertexMorphingList : MonoBehaviour
{
	public VertexMorphingInfo[] vertex_morphing_list;
}
