using UnityEngine;

namespace song
{
	public class Sounds
	{
		public static void PlaySound (string name)
		{
			// name is relative to Resources/Sounds; the clip plays at the world origin.
			AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Sounds/" + name), Vector3.zero);
		}
	}
}
