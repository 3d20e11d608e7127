using UnityEngine;

public class AndroidVibrator
{
	public static AndroidVibrator instance = new AndroidVibrator ();

	public void vibrate (long milliseconds)
	{
		// The requested duration is ignored; Handheld.Vibrate takes no length.
		Handheld.Vibrate ();
	}
}
