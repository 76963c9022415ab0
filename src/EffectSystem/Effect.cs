/*
 * Gives a base class for timed effects. Activate restarts the countdown and calls the subclass
 * hook, UpdateTimer subtracts frame time, and HasExpired turns true at zero. A negative duration
 * counts as infinite.
 */
using UnityEngine;

namespace EffectSystem
{
	public class Effect : MonoBehaviour
	{
		public float totalDuration; // seconds. <0 for infinite
		private float timer;


		public void Activate()
		{
			timer = totalDuration;
			
			OnActivate();
		}

		public void Deactivate()
		{
			OnDeactivate();
		}

		virtual protected void OnActivate()
		{
			// noop
		}

		virtual protected void OnDeactivate()
		{
			// noop
		}


		public void UpdateTimer()
		{
			timer -= Time.deltaTime;
		}

		public bool IsInfinite()
		{
			return totalDuration < 0;
		}

		public bool HasExpired()
		{
			return timer <= 0;
		}
	}
}
