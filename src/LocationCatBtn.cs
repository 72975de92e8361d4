/*
 * Button that shows a venue category name, with an icon chosen from the name's prefix.
 */
using UnityEngine;

public class LocationCatBtn : MonoBehaviour {
	public UILabel label;
	public UISprite icon;

	public string Category {
		get {
			return label.text;
		}
		set {
			string spriteName = null;

			// Prefixes are case-sensitive. For example, "Food & Drink" gets Cat_Food, and a name
			// that matches none gets an empty sprite name. A null value throws here.
			if (value.StartsWith("Arts")) {
				spriteName = "Cat_Arts";
			} else if (value.StartsWith("Food")) {
				spriteName = "Cat_Food";
			} else if (value.StartsWith("Night")) {
				spriteName = "Cat_Nightlife";
			} else if (value.StartsWith("Park")) {
				spriteName = "Cat_Parking";
			} else if (value.StartsWith("Shop")) {
				spriteName = "Cat_Shop";
			} else if (value.StartsWith("Trav")) {
				spriteName = "Cat_Train";
			} else if (value.StartsWith("Prof")) {
				spriteName = "Cat_Professional";
			} else {
				spriteName = string.Empty;
			}
			if (spriteName!=null) {
				icon.spriteName = spriteName;
			}
			label.text = value;
		}
	}
}
