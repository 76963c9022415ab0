// Stand-in for the HighlightingSystem outline effect: nothing is rendered here, so it draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
	public class Highlighter : MonoBehaviour
	{
		public void ConstantOnImmediate(Color color)
		{
		}
	}
}
