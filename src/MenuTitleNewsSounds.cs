/*
 * Serializable pairing of a name with an AudioClip, so Unity stores it in fields.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuTitleNewsSounds
{
	public string name;
	
	public AudioClip audioClip;
}
