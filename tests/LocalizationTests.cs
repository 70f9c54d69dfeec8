/*
 * Exercises the process-wide language choice: selecting by name with English as the fallback,
 * translating texts and exception messages, checking that Russian.xml covers every literal passed
 * to GetCurrentLocalization under src, and relabelling open windows. Each test that switches
 * language restores it with a null selection in finally, since later tests expect English.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xunit;

using BrineVex.Service;
using static BrineVex.Stream.GALMERIX_Stream;

namespace BrineVex.Tests
{
	/// <summary>
	/// Tests in one xUnit collection don't run in parallel, so the shared language state can't
	/// change under another test.
	/// </summary>
	[Collection("Device")]
	public class LocalizationTests
	{
		[Fact]
		public void SelectsByNameAndFallsBackToTheDefault()
		{
			try {
				GALMERIX_Localization.SelectLanguageByName("Russian");
				Assert.Equal("ru", GALMERIX_Localization.CurrentLanguage.Code);
				Assert.Equal("Russian", GALMERIX_Localization.CurrentLanguageName);

				// An unknown name leaves no current language rather than keeping Russian, and the
				// name then reads as English.
				GALMERIX_Localization.SelectLanguageByName("Klingon");
				Assert.Null(GALMERIX_Localization.CurrentLanguage);
				Assert.Equal("English", GALMERIX_Localization.CurrentLanguageName);

				// Russian is set first so the null call is shown to reset an active language.
				GALMERIX_Localization.SelectLanguageByName("Russian");
				GALMERIX_Localization.SelectLanguageByName(null);
				Assert.Null(GALMERIX_Localization.CurrentLanguage);
				Assert.Equal("English", GALMERIX_Localization.CurrentLanguageName);
			} finally {
				GALMERIX_Localization.SelectLanguageByName(null);
			}
		}

		[Fact]
		public void TranslatesAndFillsPlaceholders()
		{
			CPackage package = new CPackage(EID.REQ, EDirection.OUT, ECommand.UCFE_REMOVE);
			// Checked before selecting Russian, so it shows the default English message with the
			// command and error names filled in.
			Assert.Equal("Response error NACLOW UNKNOWN_CMD for UCFE_REMOVE",
				new CResponseNacLowException("_test", package, ENacLow.UNKNOWN_CMD).Message);
			try {
				GALMERIX_Localization.SelectLanguageByName("Russian");
				Assert.Equal("Подключить", GALMERIX_Localization.GetCurrentLocalization("Connect"));
				Assert.Equal("Not a program text", GALMERIX_Localization.GetCurrentLocalization("Not a program text"));
				Assert.Equal("Нет ответа на UCFE_REMOVE", new CResponseTimeoutException("_test", package).Message);
			} finally {
				GALMERIX_Localization.SelectLanguageByName(null);
			}
		}

		[Fact]
		public void RussianFileCoversEveryProgramText()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(GALMERIX_Localization.CLanguage));
			GALMERIX_Localization.CLanguage russian;
			using (FileStream stream = File.OpenRead(Path.Combine(DeviceFixture.Root, "src", "Languages", "Russian.xml")))
				russian = (GALMERIX_Localization.CLanguage)serializer.Deserialize(stream);

			// Collects the literal argument of every GetCurrentLocalization call under src; calls
			// whose argument is not a plain string literal are not matched.
			string[] texts = Directory.GetFiles(Path.Combine(DeviceFixture.Root, "src"), "*.cs", SearchOption.AllDirectories)
				.SelectMany(path => Regex.Matches(File.ReadAllText(path), "GetCurrentLocalization\\(\"([^\"]*)\"\\)").Cast<Match>())
				.Select(match => match.Groups[1].Value).Distinct().ToArray();
			// Proves the scan found texts at all, so an empty list can't pass the next check.
			Assert.Contains("Autoconnect when started", texts);
			Assert.Empty(texts.Except(russian.Translations.Select(t => t.Text)));
		}

		[Fact]
		public void SelectingALanguageRelabelsOpenWindowsAndIsStored()
		{
			FormClient_DebugConsole console = FormClient_DebugConsole.GetSingletonHandler();
			using (FormMain form = new FormMain()) {
				try {
					form.SelectLanguage("Russian");
					Assert.Equal("Russian", GALMERIX_Settings.LanguageName);
					// Reads the console's title on its own thread and polls until it shows the
					// Russian label.
					Assert.True(DeviceFixture.WaitFor(() => (string)console.Invoke((System.Func<string>)(() => console.Text)) == "Консоль отладки"));
				} finally {
					form.SelectLanguage(null);
				}
			}
			Assert.Equal("English", GALMERIX_Settings.LanguageName);
		}
	}
}
