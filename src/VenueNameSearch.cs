/// <summary>
/// Name search row.
/// For perfomance purposes, when doing a text search in
/// the 'search by name' function, we will work comparing and checking
/// against two Strings: the venue's name and the addres.
/// </summary>
public class VenueNameSearch
{
  /// <summary>
  /// Holds only the two strings that a name search compares against.
  /// </summary>
  public string name;
  public string address;
}
