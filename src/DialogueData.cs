/*
 * Holds dialogue lines grouped under string keys, each line carrying a loc string, a layout number
 * and a picture.
 */
using System.Collections.Generic;

public sealed class DialogueLineData {
	public string loc;
	public int layout;
	public string picture;
}

public sealed class DialogueData {
	public Dictionary<string, DialogueLineData[]> dialoguesData;

	public DialogueData() {
		dialoguesData = new Dictionary<string, DialogueLineData[]> ();
	}
}
