/*
 * Lenient parsers for table cells. Each one reads with the invariant culture and turns empty or
 * unparsable text into 0, false or zero components. Lists that are too short get their missing
 * components filled with 0 instead of failing. String.Split always returns at least one element,
 * so v[0] exists even for empty input.
 */
using UnityEngine;
using System.Globalization;

//parsing of the data tables' cells.
public class Fun {

	public static int GetInt(string str){
		if(string.IsNullOrEmpty(str)){
			return 0;
		}
		int iValue;
		if(int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue)){
			return iValue;
		}
		// Falls back to a float parse and truncates toward zero: "2.7" gives 2, "-2.7" gives -2,
		// and "abc" gives 0.
		return (int)GetFloat(str);
	}

	public static int GetInt(float value){
		return (int)value;
	}

	public static float GetFloat(string str){
		float fValue;
		if(!string.IsNullOrEmpty(str) && float.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue)){
			return fValue;
		}
		return 0f;
	}

	public static bool GetBool(string str){
		if(string.IsNullOrEmpty(str)){
			return false;
		}
		// The match ignores case, so "TRUE" and "True" also count.
		if(str.Trim().ToLower() == "true"){
			return true;
		}
		// Any nonzero number counts as true: "1" and "0.5" are true, while "0" and "abc" are
		// false.
		return GetFloat(str) != 0f;
	}

	public static bool GetBool(int value){
		return value != 0;
	}

	public static bool GetBool(float value){
		return value != 0f;
	}

	public static Vec2 GetVec2(string str){
		string[] v = SplitValues(str);
		return new Vec2(GetInt(v[0]), v.Length > 1 ? GetInt(v[1]) : 0);
	}

	public static Vector2 GetVector2(string str){
		string[] v = SplitValues(str);
		return new Vector2(GetFloat(v[0]), v.Length > 1 ? GetFloat(v[1]) : 0f);
	}

	public static Vector3 GetVector3(string str){
		string[] v = SplitValues(str);
		return new Vector3(GetFloat(v[0]), v.Length > 1 ? GetFloat(v[1]) : 0f, v.Length > 2 ? GetFloat(v[2]) : 0f);
	}

	public static Rect GetRect(string str){
		string[] v = SplitValues(str);
		return new Rect(GetFloat(v[0]), v.Length > 1 ? GetFloat(v[1]) : 0f, v.Length > 2 ? GetFloat(v[2]) : 0f, v.Length > 3 ? GetFloat(v[3]) : 0f);
	}

	//"x,y,..." with or without one pair of () or [].
	private static string[] SplitValues(string str){
		str = (str ?? string.Empty).Trim();
		// Drops the first and last characters, so "(1,2)" and "[1,2]" both become "1,2"; a lone
		// "(" is left as is.
		if(str.Length > 1 && (str[0] == '(' || str[0] == '[')){
			str = str.Substring(1, str.Length - 2);
		}
		return str.Split(',');
	}
}
