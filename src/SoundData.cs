/*
 * Serializable pairing of an id with an AudioClip, comparable by id for sorting.
 */
using UnityEngine;
using System;

[Serializable]
public class SoundData : IComparable<SoundData>
{
	[Header("SFX")]
	public string soundId;
	public AudioClip soundFile;

	public int CompareTo(SoundData other)
	{
		return this.soundId.CompareTo(other.soundId);
	}
}
