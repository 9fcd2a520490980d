using UnityEngine;

/// <summary>
/// Plays the shared particle effects at a point of the screen: each effect moves to the world point
/// seen there, particlesDistance in front of the main camera, and plays.
/// </summary>
public class EffectsController : Singleton<EffectsController>
{
	// ------------------------------------------------------------------------
	// Inspector variables --
	[Header ("--- Particles ---")]
	public ParticleSystem tapParticles;
	public ParticleSystem smokeParticles;
	public ParticleSystem successParticles;

	[Space (20)]
	// Distance from the camera, so the effects sit in front of the room's objects.
	public float particlesDistance = 5f;

	// ------------------------------------------------------------------------
	// Public methods --
	public void ShowTapParticles (Vector3 screenPosition)
	{
		PlayAt (tapParticles, screenPosition);
	}

	public void ShowSmokeParticles (Vector3 screenPosition)
	{
		PlayAt (smokeParticles, screenPosition);
	}

	public void ShowSuccessParticles (Vector3 screenPosition)
	{
		PlayAt (successParticles, screenPosition);
	}

	// ------------------------------------------------------------------------
	// Internal logic --
	void PlayAt (ParticleSystem particles, Vector3 screenPosition)
	{
		Camera mainCamera = Camera.main;
		if (particles == null || mainCamera == null) { return; }

		// Callers give a screen point (the z of WorldToScreenPoint or none); the depth is ours.
		Vector3 worldPosition = mainCamera.ScreenToWorldPoint (new Vector3 (screenPosition.x, screenPosition.y, particlesDistance));
		particles.transform.position = worldPosition;

		// A burst still running starts over at the new place.
		if (particles.isPlaying) { particles.Stop (); }
		particles.Play ();
	}
}
