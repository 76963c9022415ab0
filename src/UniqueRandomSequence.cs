using UnityEngine;

/// <summary>
/// Deals the numbers 0 to length - 1 in random order, each once per round, then reshuffles.
/// </summary>
public class UniqueRandomSequence
{
	private int[] sequence;
	private int index;
	private int lastValue = -1;
	private bool allowRepeat;

	/// <summary>
	/// With allowRepeat false a new round never starts with the number that ended the last one.
	/// </summary>
	public UniqueRandomSequence(int length, bool allowRepeat)
	{
		sequence = new int[length];
		for(int i = 0; i < length; i++)
		{
			sequence[i] = i;
		}
		index = length;
		this.allowRepeat = allowRepeat;
	}

	/// <summary>
	/// The next number of the round.
	/// </summary>
	public int nextValue
	{
		get
		{
			if(index >= sequence.Length)
			{
				Shuffle();
				index = 0;
			}
			lastValue = sequence[index++];
			return lastValue;
		}
	}

	private void Shuffle()
	{
		for(int i = sequence.Length - 1; i > 0; i--)
		{
			Swap(i, Random.Range(0, i + 1));
		}
		if(!allowRepeat && sequence.Length > 1 && sequence[0] == lastValue)
		{
			Swap(0, Random.Range(1, sequence.Length));
		}
	}

	private void Swap(int a, int b)
	{
		int temp = sequence[a];
		sequence[a] = sequence[b];
		sequence[b] = temp;
	}
}
