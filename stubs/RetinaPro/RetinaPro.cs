// Stand-in for retinaPro's device atlases: from the configured devices, the device and screen that
// match Screen.width x Screen.height.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class retinaProRuntimeScreen
{
	public int width, height;
}

public class retinaProRuntimeDevice
{
	public string name;
	public float pixelSize = 1f;
	public List<retinaProRuntimeScreen> screens = new List<retinaProRuntimeScreen>();
}

public class retinaProAtlasController
{
	public static readonly retinaProAtlasController sharedInstance = new retinaProAtlasController();

	public readonly List<retinaProRuntimeDevice> devices = new List<retinaProRuntimeDevice>();

	retinaProAtlasController()
	{
		Engine.OnReset += devices.Clear;
	}

	static bool Matches(retinaProRuntimeScreen s) { return s.width == Screen.width && s.height == Screen.height; }

	/// <summary>Null when no configured device has a screen of the current size.</summary>
	public bool getActiveDevice(out retinaProRuntimeDevice device)
	{
		device = devices.FirstOrDefault(d => d.screens.Any(Matches));
		return device != null;
	}

	public bool getActiveScreen(out retinaProRuntimeScreen screen)
	{
		screen = devices.SelectMany(d => d.screens).FirstOrDefault(Matches);
		return screen != null;
	}
}
