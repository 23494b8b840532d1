// Stand-in for Standard Assets' GlobalFog image effect (the engine is not here): a camera component the game only switches on and off; nothing is drawn.
using System;
using UnityEngine;

[Serializable]
public class GlobalFog : MonoBehaviour
{
}
