using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Collection of widely used utilities and functions.
/// </summary>
public class Util
{
	 /// <summary>
	 /// Returns the input position on a scene or touch in the game,
	 /// taking into account mouse or touch position.
	 /// </summary>
	 /// <returns>
	 /// The screen pos.
	 /// </returns>
	 public static Vector2 GetInputPos()
	 {
		  Vector2 screenPos;
		  // The first touch takes precedence over the mouse position.
		  if (Input.touchCount > 0)
		  {
				Touch t = Input.touches[0];
				screenPos = t.position;
		  }
		  else
		  {
				screenPos = Input.mousePosition;
		  }
		  return screenPos;
	 }

	 /// <summary>
	 /// Gets the current camera on scene, independiently of the camera orientation
	 /// or if many cameras are set.
	 /// Precedence when more than one is set is to get the main camera. If none
	 /// is set to main, then it returns the first one found. If there are no
	 /// cameras on the scene, then returns <c>null</c> so take this into account
	 /// when using the returned camera.
	 /// <para>Note that if many m_cameras are set, then the method could return other than then expected.</para>
	 /// </summary>
	 /// 
	 /// <returns>
	 /// The camera.
	 /// </returns>
	 public static Camera GetCamera()
	 {
		  // Camera.main finds only a camera tagged MainCamera. Otherwise any active camera is
		  // returned, in no fixed order.
		  Camera camera = Camera.main;
		  // Some application have many m_cameras:
		  if (camera == null)
		  {
				camera = UnityEngine.Object.FindObjectOfType(
					 typeof(Camera)) as Camera;
		  }
		  return camera;
	 }

	 /// <summary>
	 /// Reads all the unicodes in the given string and Encodes them
	 /// to a normal string.
	 /// </summary>
	 /// <returns>The unicode.</returns>
	 /// <param name="str">String.</param>
	 public static string EncodeUnicode(string str)
	 {
		  Regex r = new Regex(@"\\[uU]([0-9A-Fa-f]{4})");
		  str = r.Replace(str, match =>
				((char)int.Parse(match.Value.Substring(2), 
					 System.Globalization.NumberStyles.HexNumber)).ToString()
		  );
		  return str;
	 }
	 
	 #region Strings
	 
	 /// <summary>
	 /// Determines if the string has contents that we should consider "content".
	 /// <para>E.g. it not null and has a Lenght > 0.</para>
	 /// </summary>
	 /// <returns>
	 /// <c>true</c> if this instance has content the specified str; otherwise, <c>false</c>.
	 /// </returns>
	 /// <param name='str'>String to be checked.</param>
	 public static bool HasContent(string str)
	 {
		  bool ret = false;
		  // A string of only whitespace still counts as content.
		  if (str != null && str.Length > 0)
		  {
				ret = true;
		  }
		  return ret;
	 }
	 
	 
	 /// <summary>
	 /// Cleans up the URL.
	 /// <para>For some reason some URL got the double-slashes, what makes
	 /// the HTTP request to fail. This methods makes sure all is cleaned up
	 /// for a proper URL.</para>
	 /// </summary>
	 /// <returns>
	 /// The clean URL.
	 /// </returns>
	 /// <param name='str'>
	 /// String
	 /// </param>
	 public static string CleanUpUrl(string str)
	 {
		  string ret = null;
		  if (str != null)
		  {
				// Every backslash is removed, not only doubled slashes. For example, "a\/b"
				// becomes "a/b". Null stays null.
				ret = str.Replace(@"\", string.Empty);
		  }
		  return ret;
	 }
	 #endregion // Strings
	 
	 #region iOS specific
	 
	 public static bool RunningOnRetinaIOS()
	 {
		  // Always returns false.
		  return false;
	 }
	 
	 #endregion // iOS
	
	#region UI Support
	/// <summary>
	/// Gets the current height of the NGUI Widget.
	/// <para>
	/// This method allows us to use a Unity3D Camera to
	/// translate UI objects coordinates into Width and Height, which
	/// makes easier to work with dynamic positioning and sized widgets.
	/// </para>
	/// </summary>
	/// <returns>
	/// The UI widget height.
	/// </returns>
	/// <param name='widget'>
	/// Widget.
	/// </param>
	public static float GetUIWidgetScreenHeight(UIWidget widget)
	{
		// NGUI worldCorners are ordered bottom-left, top-left, top-right, bottom-right. The result
		// is in UI camera screen pixels.
		Vector3 bottomLeftCorner = UICamera.mainCamera.WorldToScreenPoint(
			widget.worldCorners[0]);
		Vector3 upperLeftCorner = UICamera.mainCamera.WorldToScreenPoint(
			widget.worldCorners[1]);
		float height = upperLeftCorner.y - bottomLeftCorner.y;
		
		return height;
	}

    /// <summary>
    /// Gets the current width of the NGUI Widget.
    /// <para>
    /// This method allows us to use a Unity3D Camera to
    /// translate UI objects coordinates into Width and Height, which
    /// makes easier to work with dynamic positioning and sized widgets.
    /// </para>
    /// </summary>
    /// <returns>
    /// The UI widget width.
    /// </returns>
    /// <param name='widget'>
    /// Widget.
    /// </param>
	public static float GetUIWidgetScreenWidth(UIWidget widget)
	{
		Vector3 bottomLeftCorner = UICamera.mainCamera.WorldToScreenPoint(
			widget.worldCorners[0]);
		Vector3 bottomRightCorner = UICamera.mainCamera.WorldToScreenPoint(
			widget.worldCorners[3]);
		float width = bottomRightCorner.x - bottomLeftCorner.x;
		
		return width;
	}

	/// <summary>
	/// Refreshes the size of the webview.
	/// <para>Use this method to make the webview be displayed as you wish.</para>
	/// </summary>
	/// <param name='header'>
	/// Header widget, which is needed to get heigth from.
	/// </param>
	/// <param name='webView'>
	/// The target web view to be resized.
	/// </param>
	public static void RefreshWebviewSize(UIWidget header, UniWebView webView)
	{
		float originHeight = Util.GetUIWidgetScreenHeight(header);
		// This converts Unity pixels to web view units. With a web view height of 568, a screen of
		// 1136 and a header of 88 pixels, the top inset is 44.
		float diff = UniWebViewHelper.screenHeight / 
			(float)Screen.height;
		
		float destHeight = originHeight * diff;
		
		UniWebViewEdgeInsets margins = webView.insets;
		// Only the top inset changes. Left, bottom and right keep their current values.
		UniWebViewEdgeInsets newMargins = new UniWebViewEdgeInsets(
			Mathf.RoundToInt(destHeight), margins.left, margins.bottom, 
			margins.right);
		webView.insets = newMargins;
	}
	
	/// <summary>
	/// Webviews the debug test, which will introduce a red border
	/// into the webview's header widget. Use this to fit the view
	/// of the webview.
	/// </summary>
	/// <param name='debugWidget'>
	/// The debug widget with a red border.
	/// </param>
	/// <param name='webView'>
	/// Web view.
	/// </param>
	public static void WebviewDebugTest(UIWidget debugWidget, UniWebView webView)
	{
		float xDiff = UniWebViewHelper.screenWidth / 
			(float)Screen.width;
		float yDiff = UniWebViewHelper.screenHeight / 
			(float)Screen.height;
		float screenWidth = Util.GetUIWidgetScreenWidth(debugWidget);
		float screenHeight = Util.GetUIWidgetScreenHeight(debugWidget);
		
		// The view is made 20 units narrower than the widget. With a width of 320 and a widget of
		// 300, this gives 280 and a margin of 20 on each side.
		screenWidth = screenWidth * xDiff - 20;
		screenHeight *= yDiff;
		
		// let's say we fit vertically to start with:
		
		float verticalMargin = 
			(UniWebViewHelper.screenHeight * 0.5f) - (screenHeight * 0.5f);
		float bottomMargin = verticalMargin;
		float horizontalMargin = 
			(UniWebViewHelper.screenWidth * 0.5f) - (screenWidth * 0.5f);
		float rightMargin = horizontalMargin;
		
		UniWebViewEdgeInsets newMargins = new UniWebViewEdgeInsets(
			Mathf.RoundToInt(verticalMargin), Mathf.RoundToInt(horizontalMargin), 
			Mathf.RoundToInt(bottomMargin), Mathf.RoundToInt(rightMargin));
		webView.insets = newMargins;
	}
	#endregion // UI Support
}
