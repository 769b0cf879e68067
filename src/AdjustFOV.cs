/*
 * Keeps the horizontal view of a reference screen on other aspect ratios by recomputing the main
 * camera's vertical field of view once at startup.
 */
using UnityEngine;

public class AdjustFOV : MonoBehaviour 
{
	[SerializeField] int _referenceScreenHeight = 2208;
	[SerializeField] int _referenceScreenWidth = 1242;
	[SerializeField] float _referenceScreenFOV = 39.0f;

	//------------------------------------------
	void Awake()
	{
		float currentAspect = (float)Screen.width / Screen.height;
		float referenceAspect = (float)_referenceScreenWidth / _referenceScreenHeight;

		if (currentAspect != referenceAspect)
		{
			float FOVRadians = _referenceScreenFOV * Mathf.Deg2Rad;

			// With the reference 39° at 1242/2208 (aspect 0.5625), the horizontal view is about
			// 22.5°; a screen with aspect 0.75 then gets about 29.7° vertically.
			float horizontalFOV = 2.0f * Mathf.Atan(	Mathf.Tan (FOVRadians/2.0f) * referenceAspect );
			FOVRadians = 2.0f * Mathf.Atan(				Mathf.Tan (horizontalFOV/2.0f) / currentAspect );

			Camera.main.fieldOfView = FOVRadians * Mathf.Rad2Deg;
		}
	}
}
