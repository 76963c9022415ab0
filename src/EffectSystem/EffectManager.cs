using UnityEngine;
using System.Collections.Generic;

namespace EffectSystem
{
	public class EffectManager : MonoSingleton<EffectManager>
	{
		public List<Effect> activeEffects;


		/// <summary>
		/// The effect runs from this call; infinite effects stay in the list and are never
		/// deactivated here. An effect applied again while active is undone first, so it is listed
		/// once and runs its full duration anew.
		/// </summary>
		public void ApplyEffect(Effect effect)
		{
			if (activeEffects.Remove(effect))
				effect.Deactivate();
			effect.Activate();
			activeEffects.Add(effect);
		}

		void Update()
		{
			// Runs backwards so RemoveAt does not skip the next entry.
			for (int i = activeEffects.Count - 1; i >= 0; i--)
			{
				Effect e = activeEffects[i];

				if (!e.IsInfinite())
				{
					e.UpdateTimer();
					if (e.HasExpired())
					{
						e.Deactivate();
						activeEffects.RemoveAt(i);
					}
				}
			}
		}
	}
}
