using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Provides the control logic for the panel that allows the user 
/// to listen to the AltaNia stream(s).
/// </summary>
public class RadioPanel : MonoBehaviour, PanelLifecycle, ModalPopupDelegate
{
#region Members

	 // Constants:
	 //---------------------------------------------------------------------------
	 
	 /// <summary>
	 /// String to be displayed in the info label by default.
	 /// </summary>
	 protected const string START_INFO = "Choose one of the channels below to start listening!";

	 // External references:
	 //---------------------------------------------------------------------------
	 
	 /// <summary>
	 /// Label to support text with info. about the audio stream(s).
	 /// </summary>
	 public UILabel infoLbl;
	 
	 /// <summary>
	 /// Button that will stop playing audio that is currently playing.
	 /// </summary>
	 public UIButton stopBtn;
	 
	 // Local attributes:
	 //---------------------------------------------------------------------------
	 
	 /// <summary>
	 /// Flag that tells us if we are starting an audio stream.
	 /// </summary>
	 protected bool starting = false;

	 // Local references:
	 //---------------------------------------------------------------------------
	 
	 /// <summary>
	 /// Reference to AudioSource we will use to play audio streams.
	 /// </summary>
	 private AudioSource src;

#endregion // Members

#region API
#region from MonoBehaviour

	 void Start()
	 {
		  // The AudioSource belongs to the MainMenu object, so this panel and the menu share one
		  // player. Start runs only once, when the panel is first active.
		  this.src = MainMenu.Instance.gameObject.audio;
		  this.infoLbl.text = START_INFO;
		  this.ShowStopBtn(false);
	 }
	 
	 /// <summary>
	 /// Shows the corresponding stop button.
	 /// </summary>
	 /// <param name="show">
	 /// If <c>true</c> shows the stop button; otherwise it is hidden.
	 /// </param>
	 protected void ShowStopBtn(bool show)
	 {
		  NGUITools.SetActive(this.stopBtn.gameObject, show);
	 }

#endregion // from MonoBehaviour

#region from PanelLifeCycle

	 /// <summary>
	 /// Nothing is set up on appearance, so the info label and stop button keep whatever state they
	 /// were left in.
	 /// </summary>
	 public void OnPanelWillAppear() {}

	 /// <summary>
	 /// Checks for input key events.
	 /// </summary>
	 void Update()
	 {
		  // Unity reports the Android back key as Escape, so the hardware back key also returns to
		  // the main menu.
		  if (Input.GetKeyUp(KeyCode.Escape)) 
		  {
				this.OnBackBtn();
		  }
	 }
	 
	 #endregion // from PanelLifeCycle

#region internal
	 /// <summary>
	 /// Plays the audio stream from the given URL.
	 /// <para>If already playing another stream it just goes on
	 /// and replaces that for the new one.</para>
	 /// <para>Note that it could raise the 
	 /// <see cref="ShowNetworkUnavailableMsg"/> dialog.</para>
	 /// </summary>
	 /// <param name="url">
	 /// URL pointing to audio stream.
	 /// </param>
	 protected IEnumerator PlayAudio(string url)
	 {
		  // Reachability is checked before anything else. When offline, no request is made and the
		  // stop button is left as it was.
		  NetworkReachability reachability = Application.internetReachability;
		  Debug.Log("reachability=" + reachability);
		  if (reachability == NetworkReachability.NotReachable)
		  {
				this.ShowNetworkUnavailableMsg(null);
		  }
		  else
		  {
				// A tap while a stream is still starting is dropped, so only one request is
				// started at a time. The caller has already changed the info text by then.
				if (this.starting)
				{
					 yield break;
				}
				
				this.ShowStopBtn(true);
				this.starting = true;
				
				// The clip is 2D, streamed and decoded as MPEG, so it can be assigned before the
				// download finishes.
				WWW www = new WWW(url);
				this.src.clip = www.GetAudioClip(false, true, AudioType.MPEG);
				// The one second wait gives the stream time to buffer before playing. The error is
				// checked only once, right after this wait.
				yield return new WaitForSeconds(1.0f);
				
				// The flag is cleared before the error check, so a failed start does not block
				// later taps.
				this.starting = false;	
				if (www.error == null)
				{
					 this.src.Play();
				}
				else
				{
					 this.ShowNetworkUnavailableMsg(www.error);
				     this.ShowStopBtn(false);
				}
		  }
	 }
	 
	 /// <summary>
	 /// Makes sure the audio player is stopped and that no other coroutines
	 /// are being executed.
	 /// </summary>
	 public void EnsureStopped()
	 {
	     // This ends a PlayAudio that is still in its one second wait, so it cannot call Play
	     // after the stop. src is checked for null because Start may not have run yet.
	     this.StopAllCoroutines();
	     if (this.src != null)
	     {
	       this.src.Stop();
	     }
	     // The flag is cleared here because a coroutine stopped mid-start never reaches the line
	     // that clears it.
	     this.starting = false;
	 }
#endregion

 #region button handlers

  /// <summary>
  /// Called when the corresponding stop button has been tapped.
  /// <para>Stops the current audio stream.</para>
  /// </summary>
  public void OnStopPlay()
  {
       // While a stream is starting, the tap changes nothing on screen, but the analytics event is
       // still sent.
       if (!this.starting)
       {
            this.infoLbl.text = START_INFO;
            this.src.Stop();
            this.ShowStopBtn(false);
       }
       ParseHandler.AnalyticsEvent("RadioStop");
  }

  /// <summary>
  /// Called when the AltaNia.com logo has been tapped.
  /// <para>Opens the AltaNia.com home page.</para>
  /// </summary>
  public void OnDRLogoClick()
  {
       Application.OpenURL("http://www.altania.com/");
       ParseHandler.AnalyticsEvent("RadioLogo");
  }

  /// <summary>
  /// Called when the main channel button has been tapped.
  /// <para>Starts playing the audio stream for the main channel.</para>
  /// </summary>
  /// <see cref="PlayAudio"/>
  public void OnMainChannelBtn()
  {
       this.infoLbl.text = "This is the Main channel on AltaNia.com. Here you will hear a wide range of Denton music as well as our local shows.";
       // The coroutine runs on this component, so EnsureStopped or deactivating the panel cancels
       // it.
       this.StartCoroutine(
            this.PlayAudio("http://203.0.113.10:8069"));
       ParseHandler.AnalyticsEvent("RadioChannel", "Main");
  }

  /// <summary>
  /// Called when the Americana button has been tapped.
  /// <para>Starts playing the audio stream for the americana channel.</para>
  /// </summary>
  /// <see cref="PlayAudio"/>
  public void OnAmericanaChannelBtn()
  {
       this.infoLbl.text = "This is our Americana channel.  Here we play an eclectic blend of country, blues, folk, and even a little rock.";
       this.StartCoroutine(
            this.PlayAudio("http://203.0.113.11:8337"));
       ParseHandler.AnalyticsEvent("RadioChannel", "Americana");
  }

  /// <summary>
  /// Called when the Rock Out button has been tapped.
  /// <para>Starts playing the audio stream for the rock out channel.</para>
  /// </summary>
  /// <see cref="PlayAudio"/>
  public void OnRockOutChannelBtn()
  {
       this.infoLbl.text = "This is our Rock Out! channel.  This channel is not necessarily for Rock, but more for those looking for the high-energy-side of music.  So, listen and ROCK OUT!!!";
       this.StartCoroutine(
            this.PlayAudio("http://203.0.113.12:8144"));
       ParseHandler.AnalyticsEvent("RadioChannel", "RockOut");
  }
  
  /// <summary>
  /// Called when the Easy Listening button has been tapped.
  /// <para>Starts playing the audio stream for the easy listening channel.</para>
  /// </summary>
  /// <see cref="PlayAudio"/>
  public void OnEasyListeningChannelBtn()
  {
       this.infoLbl.text = "This is our Easy Listening channel.  This is the channel where you can enjoy the softer side of the Denton music scene.";
       this.StartCoroutine(
            this.PlayAudio("http://203.0.113.13:8140"));
       ParseHandler.AnalyticsEvent("RadioChannel", "EasyListening");
  }

  /// <summary>
  /// Called when the Girl Power button has been tapped.
  /// <para>Starts playing the audio stream for the girl power channel.</para>
  /// </summary>
  /// <see cref="PlayAudio"/>
  public void OnGirlPowerChannelBtn()
  {
       this.infoLbl.text = "This is our Girl Power channel.  In this channel we play nothing but female vocalists.  All genres, all styles, and all voices, and every one of them comes from an incredible female Denton musician!";
       this.StartCoroutine(
            this.PlayAudio("http://203.0.113.10:8149"));
       ParseHandler.AnalyticsEvent("RadioChannel", "GirlPower");
  }

  /// <summary>
  /// Called when the back button has been tapped.
  /// <para>Returns to the main menu panel.</para>
  /// </summary>
  public void OnBackBtn()
  {
       MainMenu.Instance.OnReturnToMain();
  }

#endregion // buttons handlers

#region Modal Protocol

 /// <summary>
 /// Displays the network unavailable msg.
 /// </summary>
 /// <param name='error'>
 /// If not null, this parameter has the error to be reported.
 /// </param>
 public void ShowNetworkUnavailableMsg(string error)
 {
       JovianUtils.ShowLoadingPopup(false);
       string msg;
       
       // A null error means the offline case in PlayAudio. A non-null error is the text from the
       // WWW request.
       if (error == null)
       {
            msg = "Web services have an issue or device is offline.";
       }
       else
       {
            msg = "Error: " + error;
       }
       
       // The "error" user data comes back to the two callbacks below, which take no action on this
       // panel.
       ModalPopup.ShowOkMsg("Channel Currently Unavailable", msg, this, "error");
 }

 /// <summary>
 /// Required by ModalPopupDelegate. Dismissing the message needs no further action here.
 /// </summary>
 public void OnModalPopupOk(string userData)
 {
 }
 
 public void OnModalPopupCancel(string userData)
 {
 }
#endregion
#endregion
}
