using UnityEngine;

public class Settings
{
	public static void RenderSettingsBarn ()
	{
		// Global render state; it stays until something else sets it.
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color (0.45f, 0.35f, 0.25f);
		RenderSettings.ambientLight = new Color (0.6f, 0.55f, 0.5f);
	}
}
