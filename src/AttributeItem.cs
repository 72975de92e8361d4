/// <summary>
/// Holds a display label and its value as two public strings.
/// </summary>
public class AttributeItem
{
	public string displayName;
	public string displayValue;
}
