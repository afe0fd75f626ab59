/*
 * Checks the localisation lookup. LocaMgr answers from the shipped table and picks the table by
 * the current culture, with English as the fallback. ILocaManager parses a language XML into
 * dotted group.key entries.
 */
using System.Globalization;
using System.Text;
using GarvoMex;
using Xunit;

public class LocaTests : UnityTest
{
	[Fact]
	public void LocaMgr_AnswersFromTheShippedTable_WithTheDefaultSectionForKeysWithoutADot()
	{
		// A key without a dot is looked up under Default, which is why GetLocaKeys lists
		// Default.Yes.
		Assert.Equal("Yes", LocaMgr.GetLocaText("Yes"));
		Assert.Equal("New game", LocaMgr.GetLocaText("Menu.NewGame"));
		Assert.Null(LocaMgr.GetLocaText("Menu.Nope"));
		Assert.Contains("Default.Yes", LocaMgr.GetLocaKeys());
		Assert.Contains("Menu.NewGame", LocaMgr.GetLocaKeys());
		Assert.True(LocaMgr.IsValidKey("Menu.NewGame"));
		Assert.False(LocaMgr.IsValidKey("Yes"));	// keys are checked as written
	}

	[Theory]
	[InlineData("de-DE", "Ja")]
	[InlineData("sv-SE", "Yes")]	// no Swedish table
	public void LocaMgr_TableOfTheDeviceLanguage_EnglishAsFallback(string culture, string yes)
	{
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		Assert.Equal(yes, LocaMgr.GetLocaText("Yes"));
	}

	[Fact]
	public void LocaManager_ReadsGroupsOfALanguageTable_PassingOverComments()
	{
		ILocaManager loca = ILocaManager.Instance();
		// Comments between elements are skipped and characterset yields no key, so only the
		// children of G become entries.
		Assert.True(loca.LoadFromText(Encoding.UTF8.GetBytes("<language id=\"xx\"><!-- 1 --><!-- 2 --><characterset>abc</characterset><G><!-- 3 --><a>A</a><!-- 4 --><b>B</b></G></language>")));
		Assert.Equal("A", loca["G.a"]);
		Assert.Null(loca["G.c"]);
		Assert.Null(loca["H.a"]);
		Assert.Null(loca["G"]);
		Assert.Equal(new[] { "G.a", "G.b" }, loca.GetKeys());
		// Text without a language root is refused with false.
		Assert.False(loca.LoadFromText(Encoding.UTF8.GetBytes("<table/>")));
	}
}
