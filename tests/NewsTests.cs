/*
 * Checks the news system. It builds its list from the bundled list, from a server list read
 * through a file URL and from a saved news.sv, and it saves and reloads that list with banners. It
 * also refuses bad save files and chooses entries by device language. NewsTest assembles the scene
 * object with its components and fixed styles. Tests then start the screen and wait frame by frame
 * until the list and the banner textures are ready, then read the entries, counters and log.
 * Restart starts the app again over the same save folder, so a later phase sees what an earlier
 * one saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using News;
using UnityEngine;
using Xunit;

// The news object as a scene holds it: scaling, analytics (inactive), mouse input, the news system of this app,
// the parental popup (disabled until asked for) and the news screen.
public abstract class NewsTest : UnityTest
{
	/// <summary>
	/// The server URL is a file path inside the repository.
	/// </summary>
	protected static readonly string ServerUrl = "file://" + Path.Combine(RepoDir, "stubs", "news-server", "news.txt");

	/// <summary>
	/// The screen code places its elements from these fixed sizes and margins. For example, a 300 x
	/// 100 start button drawn at 362, 668 puts the counter, with left 250 and top 10, at 612, 678.
	/// </summary>
	protected static GUIStyle Style(string name, float width, float height, int left = 0, int right = 0, int top = 0, int bottom = 0)
	{
		GUIStyle style = new GUIStyle();
		style.name = name;
		style.fixedWidth = width;
		style.fixedHeight = height;
		style.margin = new RectOffset(left, right, top, bottom);
		return style;
	}

	protected static GameObject NewsRig(string newsUrl)
	{
		return Build("News", go =>
		{
			go.AddComponent<GuiScaling>();
			go.AddComponent<FlurryHandler>();
			go.AddComponent<MouseGestures>();
			NewsSystem system = go.AddComponent<NewsSystem>();
			system.appid = "app.dolphins";
			system.newsUrl = newsUrl;
			ParentalPopup popup = go.AddComponent<ParentalPopup>();
			popup.stylePopup = Style("popup", 600, 400);
			popup.stylePopupClose = Style("popupClose", 60, 60);
			popup.stylePopupCounter = Style("popupCounter", 50, 50);
			popup.stylePopupOk = Style("popupOk", 200, 80, top: 250);
			popup.confirmDuration = 1f;
			popup.enabled = false;
			NewsGUI gui = go.AddComponent<NewsGUI>();
			gui.styleBtnStart = Style("start", 300, 100);
			gui.styleCounterStart = Style("counter", 40, 40, left: 250, top: 10);
			gui.styleBtnStartFacebook = Style("facebookStart", 60, 60, right: 20, top: 20);
			gui.styleBtnBack = Style("back", 80, 80, right: 10, top: 10);
			gui.styleBtnFacebook = Style("facebook", 80, 80, right: 10, bottom: 10);
			gui.styleBtnLink = Style("link", 768, 256, top: 10, bottom: 10);
			gui.texBG = new Texture2D(4, 4);
			gui.texBG.name = "bg";
			gui.texBannerEmpty = new Texture2D(4, 4);
			gui.urlFbBrowser = "https://facebook.example/dolphins";
		});
	}

	// as the game's main menu does
	protected static void StartNewsScreen()
	{
		NewsSystem.Start(null, null, null, "News", "For parents", "Grown-ups only", "OK");
	}

	protected static void WaitForNews()
	{
		// Being ready is not enough: the wait also holds until every entry has a banner texture
		// set.
		FramesUntil(() => NewsSystem.IsReady() && NewsSystem.entries.TrueForAll(e => e.banner.texture.texture != null), "news and banners");
	}

	protected static string[] AppIds()
	{
		return NewsSystem.entries.ConvertAll(e => e.appid).ToArray();
	}
}

public class NewsTests : NewsTest
{
	/// <summary>
	/// This is a save file that loads correctly: a version, a date with its language, a links
	/// section under a platform tag with a comment line, and one banner row. Each bad-data case
	/// breaks one part of it with a single Replace.
	/// </summary>
	const string SavedNews = "*version\n010000\n*date\n20260101|en\n*links\n[amazon]\n// a comment\nen|app.test|https://example.com/test|1|1\n"
		+ "*banner\n20260101|en|app.test|banner_test.png|0|1\n";

	void WriteSave(string text)
	{
		// The save is written in UTF-16 through Encoding.Unicode; the first theory case loads it,
		// so this encoding is read back.
		File.WriteAllText(Path.Combine(saveDir, "news.sv"), text, Encoding.Unicode);
	}

	[Fact]
	public void List_FromBundledThenServer_IsSavedAndReloadedWithBannersFromEverySource()
	{
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		NewsRig(ServerUrl);
		StartNewsScreen();
		WaitForNews();

		Assert.Equal(new[] { "app.space", "app.ponies", "app.farm" }, AppIds());	// own app left out, by priority
		Assert.Equal("https://example.com/amazon/ponies", NewsSystem.entries[1].link);
		Assert.Equal(new[] { "banner_space", "banner_ponies", "banner_farm" }, NewsSystem.entries.ConvertAll(e => e.banner.texture.texture.name));
		Assert.Equal(3, NewsSystem.numNewNews);
		Assert.True(File.Exists(Path.Combine(saveDir, "banner_space.png")));	// the server's banner is kept
		NewsSystem.OnNewsShown();

		// OnNewsShown before the restart marks the entries as seen, so the count of new news after
		// the reload is 0.
		Restart();
		Application.SetInternetReachability(NetworkReachability.NotReachable);
		NewsRig(ServerUrl);
		StartNewsScreen();
		WaitForNews();

		Assert.Equal(new[] { "app.space", "app.ponies", "app.farm" }, AppIds());	// from news.sv: the bundled list has no app.space
		Assert.Equal("banner_space", NewsSystem.entries[0].banner.texture.texture.name);
		Assert.Equal(BannerSource.saved, NewsSystem.entries[0].banner.texture.source);
		Assert.Equal(0, NewsSystem.numNewNews);

		NewsSystem.Deactivate();	// a game started and left: back in the main menu the banners load again
		StartNewsScreen();
		WaitForNews();
	}

	[Theory]
	[InlineData("", "", "app.test", null)]
	[InlineData("png|0|1", "png|0", "app.test", null)]	// banner row without source: the list's own
	[InlineData("010000", "020000", "app.ponies app.farm", "wrong version")]
	[InlineData("*banner", "", "app.ponies app.farm", "missing sections")]
	[InlineData("*date", "*datum", "app.ponies app.farm", "section \"date\" error")]
	[InlineData("20260101|en", "20260101|de", "app.ponies app.farm", null)]
	[InlineData("[amazon]", "[ios]", "app.ponies app.farm", "platform not in news list")]
	public void SaveFile_WithBadData_IsRefusedForTheBundledList(string from, string to, string appIds, string error)
	{
		// An empty from leaves the save intact; otherwise one Replace corrupts it. For example,
		// 010000 to 020000 gives a wrong version, and the bundled list app.ponies app.farm is used
		// instead.
		WriteSave(from.Length > 0 ? SavedNews.Replace(from, to) : SavedNews);
		NewsRig(ServerUrl);
		// No screen is started here, so only the list's readiness is awaited, not the banners.
		FramesUntil(NewsSystem.IsReady, "news");
		Assert.Equal(appIds, string.Join(" ", AppIds()));
		if (error != null)
		{
			// Cases with a null error, such as a save marked de on an English device, fall back to
			// the bundled list without a checked log message.
			Assert.Contains("NewsSystem: " + error, Log);
		}
	}

	[Fact]
	public void ServerListNotNewer_AndBannerOutsideTheSaveFolder_AreRefused()
	{
		// saved list dated after the server's, with a second entry whose banner lies outside the save folder
		WriteSave(SavedNews.Replace("20260101|en\n", "20261215|en\n").Replace("[amazon]\n", "[amazon]\nen|app.evil|https://example.com/evil|1|1\n")
			+ "20260101|en|app.evil|../evil.png|0|1\n");
		// The saved list is dated later than the server list, so the server list is not taken.
		// app.evil is dropped because its ../evil.png banner points outside the save folder, which
		// leaves only app.test.
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		NewsRig(ServerUrl);
		FramesUntil(NewsSystem.IsReady, "news");

		Assert.Equal(new[] { "app.test" }, AppIds());
		Assert.Contains("NewsSystem: invalid banner file name", Log);
		Assert.Contains("NewsSystem: entry without banner", Log);
	}

	[Fact]
	public void GermanDevice_GetsGermanEntries_AndANewerServerListCountsOnlyNewEntries()
	{
		// The culture is set before the rig is built, so the German entries, links and banners are
		// picked.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		NewsRig(ServerUrl);
		StartNewsScreen();
		WaitForNews();
		Assert.Equal(new[] { "app.ponies", "app.farm" }, AppIds());
		Assert.Equal("https://example.com/amazon/de/ponies", NewsSystem.entries[0].link);
		Assert.Equal("banner_ponies_de", NewsSystem.entries[0].banner.texture.texture.name);
		NewsSystem.OnNewsShown();

		// Restarting online brings in the server list, which is newer than the saved German list.
		// Entries already shown are not counted as new again.
		Restart();
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		NewsRig(ServerUrl);
		StartNewsScreen();
		WaitForNews();
		Assert.Equal(new[] { "app.space", "app.ponies", "app.farm" }, AppIds());
		Assert.Equal("https://example.com/amazon/de/ponies", NewsSystem.entries[1].link);
		Assert.Equal(1, NewsSystem.numNewNews);	// only app.space
	}
}
