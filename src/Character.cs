/*
 * Base for scripted characters: Awake caches the GameObject and Transform in obj and tr, and loads
 * the rainbow death sound for subclasses to use.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : StateMachine
{
	[HideInInspector] public GameObject obj;
	[HideInInspector] public Transform tr;
	
	[HideInInspector] public List<Vector3> waypoints = new List<Vector3>();
	
	protected AudioClip rainbowDieSnd = null;
	
	public Character ()
	{
	}
	
	// Awake
	public virtual void Awake ()
	{
		this.obj = this.gameObject;
		this.tr = this.gameObject.transform;

		rainbowDieSnd = (AudioClip)Resources.Load("Effects/Die_Rainbow");
	}
}
