using UnityEngine;

[AddComponentMenu("Utility/Lights/Light Flicker")]
public class LightFlicker : SoundFlicker
{
	public Light[] lightSources;
	public float lightFlickerRange = 0.3f;
	float[] baseLightIntensities;

	/// <summary>
	/// Base intensities must be stored before base.Start, in case it starts flickering.
	/// </summary>
	public override void Start()
	{
		if (lightSources != null)
		{
			baseLightIntensities = new float[lightSources.Length];

			for (int i=0;i<lightSources.Length;i++)
			{
				baseLightIntensities[i] = lightSources[i].intensity;
			}
		}

		base.Start();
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
