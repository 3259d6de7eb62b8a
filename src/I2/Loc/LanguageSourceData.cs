/*
 * Declares enums for plural categories and spreadsheet update modes.
 */
using UnityEngine;

namespace I2.Loc
{
	public enum ePluralType : int
	{
		Zero,
		One,
		Two,
		Few,
		Many,
		Plural
	}

	public enum eSpreadsheetUpdateMode : int
	{
		None,
		Replace,
		Merge,
		AddNewTerms
	}
}
