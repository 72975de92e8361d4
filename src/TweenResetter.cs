using System;
using UnityEngine;
using System.Collections.Generic;

public class TweenResetter : MonoBehaviour 
{
	 public bool resetWhenParentShown = false; 
	 public bool resetWhenParentAdded = true;
	 /// <summary>
	 /// Shared by every TweenResetter. Its value decides which of the two options above applies on
	 /// enable.
	 /// </summary>
	 static public bool isParentBeingAdded = false;
	 
	 /// <summary>
	 /// All UITweeners that need a reset on next enable are in this list:
	 /// </summary>
	 protected List<UITweener> resetList;
	 
	 void OnEnable() 
	 {
		  // if parent is being added and we are configured not to
		  // reset when added, this script should literally do nothing:
		  if (TweenResetter.isParentBeingAdded && !this.resetWhenParentAdded)
		  {
				return;
		  }
		  // if parent is not being added and we 
		  // are configured not to reset when parent is shown, then
		  // nothing will be done:
		  if (!TweenResetter.isParentBeingAdded && !this.resetWhenParentShown)
		  {
				return;
		  }
		  
		  if (this.resetList != null)
		  {
				foreach(UITweener tween in this.resetList)
				{
					 // Each tween is re-enabled and rewound. Tweens stay in the list, so they are
					 // reset on every later enable too.
					 tween.enabled = true;
					 tween.ResetToBeginning();
				}
		  }
	 }
	 
	 /// <summary>
	 /// Resets the current tween on next enable.
	 /// Only one, if it is not already in the list.
	 /// </summary>
	 public void ResetCurrentTweenOnNextEnable()
	 {
		  // UITweener.current is set only while a tween notifies its listeners. Called anywhere
		  // else, this adds nothing.
		  if (UITweener.current != null)
		  {
				if (this.resetList == null)
				{
					 this.resetList = new List<UITweener>(5);
				}
			
				if (!this.resetList.Contains(UITweener.current))
				{
					 this.resetList.Add(UITweener.current);
				}
		  }
	 }
}
