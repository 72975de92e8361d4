/// <summary>
/// Days and opening entries, with a flag for including today.
/// </summary>
public class TimeFrame
{
	public string days;
	public bool includestoday;
	public string[] open;
}

public class Hours
{
	public string status;
	public bool isOpen;
	public TimeFrame[] timeFrames;
	
	/// <summary>
	/// Starts closed with empty status.
	/// </summary>
	public Hours()
	{
		status = string.Empty;
		isOpen = false;
	}
}
