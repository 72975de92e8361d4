/// <summary>
/// Marks the object that a WebserviceData carries back to whoever asked for the call.
/// </summary>
public interface UserDelegate
{
}
