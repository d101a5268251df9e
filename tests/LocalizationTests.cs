/*
 * Checks that every key passed to GetText as a string literal in src has exactly one non-blank
 * text for each language in Resources/Localization.xml. It climbs from the test's base folder to
 * the first parent holding src. It expects 68 distinct literal keys, so adding or removing one
 * changes that count.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

public class LocalizationTests
{
	[Fact]
	public void EveryKeyTheScriptsAskForHasATextInEveryLanguage()
	{
		DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
		while (!Directory.Exists(Path.Combine(dir.FullName, "src"))) dir = dir.Parent;
		string src = Path.Combine(dir.FullName, "src");
		var keys = Directory.GetFiles(src, "*.cs").SelectMany(f => Regex.Matches(File.ReadAllText(f), @"GetText\s*\(\s*""([^""]+)""\)").Cast<Match>())
			.Select(m => m.Groups[1].Value).Distinct().ToList();
		Assert.Equal(68, keys.Count);
		var xml = new XmlDocument();
		xml.Load(Path.Combine(src, "Resources", "Localization.xml"));
		foreach (string key in keys)
			foreach (string language in Build.Languages)
			{
				XmlNodeList texts = xml.SelectNodes("/Localization/Strings/Value[@name='" + key + "']/" + language);
				Assert.True(texts.Count == 1 && texts[0].InnerText.Trim().Length > 0, key + " in " + language);
			}
	}
}
