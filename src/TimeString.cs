/// <summary>
/// A time span split into days, hours, minutes and seconds for a countdown label.
/// </summary>
public struct TimeString{
	public int day;
	public int hour;
	public int min;
	public int sec;

	public TimeString(int day, int hour, int min, int sec){
		this.day = day;
		this.hour = hour;
		this.min = min;
		this.sec = sec;
	}
}
