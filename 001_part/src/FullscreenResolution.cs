/*
 * While fullscreen, resets the resolution each frame to the main display's size whenever it
 * differs.
 */
using UnityEngine;

public class FullscreenResolution : MonoBehaviour
{
	void Update()
    {
		if (Screen.fullScreen)
		{
			if (Screen.width != Screen.mainWindowDisplayInfo.width || Screen.height != Screen.mainWindowDisplayInfo.height)
			{
				Screen.SetResolution(Screen.mainWindowDisplayInfo.width, Screen.mainWindowDisplayInfo.height, true);
			}
		}
	}
}
