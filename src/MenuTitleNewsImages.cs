/*
 * Serializable pairing of a name with a Sprite, so Unity stores it in fields.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuTitleNewsImages
{
	public string name;
	
	public Sprite sprite;
}
