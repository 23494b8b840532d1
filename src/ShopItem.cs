/*
 * A MonoBehaviour whose Start, Update and Main methods all have empty bodies.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
public class ShopItem : MonoBehaviour
{
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void Main()
	{
	}
	
	public ShopItem()
	{
	}
}
