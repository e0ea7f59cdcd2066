/*
 * Splits a table cell into its top-level bracketed items. Nesting depth is counted over both
 * bracket kinds, so an item may itself contain [] or {} groups.
 */
using System.Collections.Generic;

//lists in the data tables: "[a][b][c]" and groups "{a}{b}".
public class DataUtils {

	public static string[] SplitStringToStringList(string str){
		return SplitTopLevel(str, '[', ']');
	}

	public static string[] SplitStringToStringListBrace(string str){
		return SplitTopLevel(str, '{', '}');
	}

	private static string[] SplitTopLevel(string str, char open, char close){
		if(string.IsNullOrEmpty(str)){
			return new string[0];
		}
		str = str.Trim();
		// A cell with no opening bracket is one item, so "5" gives ["5"].
		if(str.IndexOf(open) < 0){
			return new string[]{ str };
		}
		List<string> list = new List<string>();
		int depth = 0;
		int start = 0;
		for(int i=0;i<str.Length;i++){
			char c = str[i];
			// Example with braces: "{[a][b]}{c}" yields "[a][b]" and "c"; text outside brackets is
			// dropped.
			if(c == '[' || c == '{'){
				if(depth == 0 && c == open){
					start = i + 1;
				}
				depth++;
			}
			else if(c == ']' || c == '}'){
				depth--;
				if(depth == 0 && c == close){
					list.Add(str.Substring(start, i - start));
				}
			}
		}
		return list.ToArray();
	}
}
