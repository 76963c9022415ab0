/// <summary>
/// Analytics category ids; the value is passed as the event value.
/// </summary>
public enum OpenKitCategoryID
{
	UI_ACTIONS_EVT_ID = 1
}
