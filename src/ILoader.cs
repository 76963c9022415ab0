/// <summary>
/// A component LoaderManager starts loading and, when ordered, waits for.
/// </summary>
public interface ILoader
{
	void StartLoad();
	bool IsReady();
}
