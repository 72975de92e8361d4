/*
 * Scores how many characters of the first string, ignoring case, find a not-yet-claimed equal
 * character in the second string, as a fraction of the first string's length.
 */
using System;
using UnityEngine;

public class StringUtil 
{
	

	 public static float GetPercentageMatch(string str1, string str2)  
	 {  
		  str1 = str1.ToUpper();  
		  str2 = str2.ToUpper();  
		  
		  float percentageMatch;  
		  int lenStr1 = str1.Length;  
		  int lenStr2 = str2.Length;  
		  
		  bool[] str2MatchTracker = new bool[lenStr2];  
		  for (int i = 0; i < str2MatchTracker.Length; i++)  
		  {  
				str2MatchTracker[i] = false;  
		  }  
		  
		  float numberOfMatch = 0.0f;  
		  // Each character of str1 claims the first unclaimed equal character of str2. "AAB"
		  // against "AB" gives 2/3, while "AB" against "AAB" gives 1. An empty str1 gives 0/0,
		  // which is NaN.
		  for (int i = 0; i < lenStr1; i++)  
		  {  
				for (int j = 0; j < lenStr2; j++)  
				{  
					 if (str1[i] == str2[j] && !str2MatchTracker[j])  
					 {  
					 	  numberOfMatch = numberOfMatch + 1;  
					 	  str2MatchTracker[j] = true;  
					 	  break;  
					 }  
				}  
		  }  
		  
		  percentageMatch = numberOfMatch / lenStr1;  
		  return (percentageMatch);  
	 }  
	 
	 
}
