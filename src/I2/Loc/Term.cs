/*
 * Holds plain data types for localization terms and translation requests; none of them carries
 * behavior.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
    public enum TranslationFlag : byte
    {
	Normal = 1,
	AutoTranslated = 2
    }
	public struct TranslationQuery
	{
		public string OrigText;

		public string Text;

		public string LanguageCode;

		public string[] TargetLanguagesCode;

		public string[] Results;

		public string[] Tags;
	}

    public enum eTermType : int
	{
		Text = 0,
		Font = 1,
		Texture = 2,
		AudioClip = 3,
		GameObject = 4,
		Sprite = 5,
		Material = 6,
		Child = 7,
		Mesh = 8,
		TextMeshPFont = 9,
		Object = 10
	}

	/// <summary>
	/// Values 1, 2 and 4 are separate bits, so they combine with '|'; for example, DISABLED |
	/// NOT_LOADED is 5.
	/// </summary>
	public enum eLanguageDataFlags
	{
		DISABLED = 1,
		KEEP_LOADED = 2,
		NOT_LOADED = 4
	}
}
