/*
 * Button that keeps a Venue and writes its name to the label each time one is assigned.
 */
using UnityEngine;

public class VenueBtn : MonoBehaviour 
{
	public UILabel label;
	
	protected Venue venue;

	public Venue Venue
	{
		get { return venue; }
		set { 
			this.venue = value;
			this.label.text = this.venue.name;
		}
	}
}
