using UnityEngine;

/// <summary>
/// The display quality: 0 fastest, 1 fair, 2 normal, 3 good, 4 best, kept in PlayerPrefs
/// DISPLAY_QUALITY (the options panel writes it). Detect picks one for the device; Set applies the
/// stored one.
/// </summary>
public static class DisplayQuality
{
	public static void Detect()
	{
		int quality = 2;
		switch (iPhoneSettings.generation)
		{
		case iPhoneGeneration.iPhone:
		case iPhoneGeneration.iPhone3G:
		case iPhoneGeneration.iPodTouch1Gen:
		case iPhoneGeneration.iPodTouch2Gen:
			quality = 0;
			break;
		case iPhoneGeneration.iPhone3GS:
		case iPhoneGeneration.iPodTouch3Gen:
			quality = 1;
			break;
		}
		PlayerPrefs.SetInt("DISPLAY_QUALITY", quality);
	}

	public static void Set()
	{
		int quality = PlayerPrefs.GetInt("DISPLAY_QUALITY", 2);
		QualitySettings.SetQualityLevel(quality);
		Constant.isFastestMachine = quality == 0;
		Constant.isHighQualityDevice = quality >= 2;
		Constant.useMetallicMaterial = quality >= 2;
	}
}
