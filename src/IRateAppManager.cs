/// <summary>
/// Contract to show a rate popup from button data, a background URL and a unique id.
/// </summary>
public interface IRateAppManager
{
	void showRatePopup(RatePopup.ButtonStruct[] buttons, string background_url, int unique_id );
}
