/*
 * Loops a UISprite's fill between empty and full over fillTime seconds while enabled, swapping
 * direction and toggling invert at each end. OnEnable restarts the loop from empty, and OnDisable
 * stops it.
 */
using System.Collections;
using UnityEngine;

public class SpriteFillAnim : MonoBehaviour 
{
#region Members

 public float fillTime = 3.0f;
 protected UISprite sprite;
 
#endregion

#region MonoBehaviour API
	
 void Awake()
 {
	    this.sprite = this.gameObject.GetComponent<UISprite>();
 }
	
 void OnEnable()
 {
      this.StartCoroutine(this.AnimFill());
 }

 protected IEnumerator AnimFill()
 {
      float start = 0.0f;
      float end = 1.0f;
      float time = 0.0f;
      this.sprite.fillAmount = start;
      this.sprite.invert = false;
      while (true)
      {
           this.sprite.fillAmount = Mathf.Lerp(start, end, time / this.fillTime);
           time += Time.deltaTime;
           if (time >= this.fillTime)
           {
                // Whole periods are subtracted so leftover time carries into the next sweep; for
                // example, time 6.5 with fillTime 3 leaves 0.5.
                while (time >= this.fillTime)
                {
                     time -= this.fillTime;
                }
                float tmp = start;
                start = end;
                end = tmp;
                this.sprite.invert = !this.sprite.invert;
           }
           yield return null;
      }
 }
	
 void OnDisable()
 {
     this.StopAllCoroutines();
 }

#endregion
}
