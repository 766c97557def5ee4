using UnityEngine;

[AddComponentMenu("Utility/Lights/Light Flicker")]
public class LightFlicker : SoundFlicker
{
	public Light[] lightSources;
	public float lightFlickerRange = 0.3f;
	float[] baseLightIntensities;

	/// <summary>
	/// Base intensities are stored on waking, before OnSpawned or Start can run the first flicker.
	/// </summary>
	void Awake()
	{
		if (lightSources != null)
		{
			baseLightIntensities = new float[lightSources.Length];

			for (int i=0;i<lightSources.Length;i++)
			{
				baseLightIntensities[i] = lightSources[i].intensity;
			}
		}
	}

	protected override void UpdateFlicker(float deltaTime)
	{
		base.UpdateFlicker(deltaTime);

		if (lightSources != null)
		{
			for (int i=0;i<lightSources.Length;i++)
			{
				// Each light varies around its own starting intensity by curFlicker times
				// lightFlickerRange.
				lightSources[i].intensity = baseLightIntensities[i] + curFlicker * lightFlickerRange;
			}
		}
	}
}
