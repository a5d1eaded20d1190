/*
 * Hands out random lines of `TextFile` without repeats: each call removes the drawn line from the
 * pool, which refills with every line once empty or after `Reset`. Without a `TextFile` it returns
 * an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NameRandom : MonoBehaviour
{
	public static NameRandom Instance;
	public TextAsset TextFile;
	private string[] stringLines;

	void Awake()
	{
		Instance = this;
	}
	void OnDestroy()
	{
		Instance = null;
	}
	public void Reset()
	{
		needReset = true;
	}
	private List<int> indexs = new List<int>();
	private bool needReset = true;
	public string GetAName()
	{
		if (stringLines == null && TextFile)
		{
			// Carriage returns are stripped so CRLF line endings leave no trailing character on
			// names.
			string txt = TextFile.text.Replace("\r", "");
			stringLines = txt.Split('\n');
        }
		if(stringLines != null)
		{
			if (needReset || indexs.Count == 0){
				indexs.Clear();
				for (int i = 0; i < stringLines.Length; ++i)
				{
					indexs.Add(i);
				}
				needReset = false;
			}
			int index = UnityEngine.Random.Range(0, indexs.Count);
			string name = stringLines[indexs[index]];
			indexs.RemoveAt(index);
			return name;
        }

        return "";
	}
}
