/*
 * Compares dotted versions part by part as integers; null reads as empty, and missing or
 * unparsable parts read as 0, so "1.2" equals "1.2.0" and "1.10" is above "1.9".
 */
using System;

public static class ApplicationExtensions
{
	/// <summary>
	/// ドット区切りのバージョン比較. a > b で 1, a < b で -1, 同じなら 0 (足りない桁は 0).
	/// </summary>
	public static int CompareVersion(string a, string b)
	{
		string[] aList = (a ?? string.Empty).Split('.');
		string[] bList = (b ?? string.Empty).Split('.');
		for (int i = 0; i < Math.Max(aList.Length, bList.Length); i++)
		{
			int aNum = 0;
			int bNum = 0;
			if (i < aList.Length) int.TryParse(aList[i].Trim(), out aNum);
			if (i < bList.Length) int.TryParse(bList[i].Trim(), out bNum);
			if (aNum != bNum)
			{
				return aNum > bNum ? 1 : -1;
			}
		}
		return 0;
	}
}
