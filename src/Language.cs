/*
 * Looks up display text by key, returning TEXT(key) when the key has no entry.
 */
using System.Collections.Generic;

public class Language {

	public Dictionary<string,string> text = new Dictionary<string,string>();

	public string GetText(string key) {
		if (text.TryGetValue(key, out string value)) {
			return value;
		} else return "TEXT(" + key + ")";
	}	
}
