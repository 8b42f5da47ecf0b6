// Stand-in for Unity's standard-asset water (PlanarReflection, WaterBase): each keeps the tile and camera
// it was last handed by WaterTileBeingRendered.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
	public Transform renderedTile;
	public Camera renderingCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		renderedTile = tr;
		renderingCamera = currentCam;
	}
}

public class WaterBase : MonoBehaviour
{
	public Transform renderedTile;
	public Camera renderingCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		renderedTile = tr;
		renderingCamera = currentCam;
	}
}
