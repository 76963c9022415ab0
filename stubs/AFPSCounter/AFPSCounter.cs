// Stand-in for Advanced FPS Counter: nothing is measured here, every reading stays zero.
namespace CodeStage.AdvancedFPSCounter
{
	public class AFPSCounter
	{
		private static AFPSCounter instance;

		public bool keepAlive;
		public FPSCounterData fpsCounter = new FPSCounterData();
		public MemoryCounterData memoryCounter = new MemoryCounterData();
		public DeviceInfoCounterData deviceInfoCounter = new DeviceInfoCounterData();

		public static AFPSCounter Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AFPSCounter();
				}
				return instance;
			}
		}
	}

	public class FPSCounterData
	{
		public int lastValue;
		public int lastAverageValue;
		public bool Enabled;

		/// <summary>
		/// Empty here, as is ResetMinMax; the asset clears its collected average.
		/// </summary>
		public void ResetAverage()
		{
		}

		public void ResetMinMax()
		{
		}
	}

	public class MemoryCounterData
	{
		public long lastTotalValue;
		public long lastAllocatedValue;
	}

	public class DeviceInfoCounterData
	{
		public string lastValue = string.Empty;
	}
}
