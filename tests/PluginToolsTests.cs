/*
 * Checks the plugin helpers: Tools finds an object's methods whose signature fits a delegate type
 * and binds one method by name to that type, and SystemLocaleWrapper answers the language of the
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using cGUI;
using Plugins;
using Xunit;

public class PluginToolsTests : UnityTest
{
	/// <summary>
	/// Hidden (private) and Shown (public) both fit Click, so visibility doesn't matter; Count
	/// doesn't fit and is not counted.
	/// </summary>
	class Handlers
	{
		bool Hidden(IElement e) { return true; }
		public bool Shown(IElement e) { return false; }
		void Paint(IElement e) { }
		int Count() { return 0; }
	}

	class MoreHandlers : Handlers
	{
		bool Extra(IElement e) { return true; }
	}

	[Fact]
	public void Tools_FindsAndCreatesDelegatesByReflection()
	{
		List<MethodInfo> found = new List<MethodInfo>();
		Assert.Equal(2, Tools.FindDelegates<Click>(new Handlers(), found));
		List<string> names = found.ConvertAll(m => m.Name);
		names.Sort(StringComparer.Ordinal);
		Assert.Equal(new[] { "Hidden", "Shown" }, names);

		found.Clear();
		Assert.Equal(1, Tools.FindDelegates(typeof(Click), new MoreHandlers(), found));	// declared methods only
		Assert.Equal("Extra", found[0].Name);

		Assert.True(((Click)Tools.CreateDelegate<Click>(new Handlers(), "Hidden"))(null));
		Assert.NotNull(Tools.CreateDelegate(typeof(Draw), new Handlers(), "Paint"));
		// Paint returns nothing, so binding it to Click must throw.
		Assert.Throws<ArgumentException>(() => Tools.CreateDelegate<Click>(new Handlers(), "Paint"));
	}

	[Fact]
	public void SystemLocaleWrapper_AnswersTheDeviceLanguage()
	{
		// Only the language part of "de-DE" is expected back, not the region.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Assert.Equal("de", SystemLocaleWrapper.GetPreferredLocale());
	}
}
