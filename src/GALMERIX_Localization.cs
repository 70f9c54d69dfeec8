using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace BrineVex
{
	/// <summary>
	/// The program's texts are written in the default language (English). Every other language
	/// is one XML file in the Languages folder beside the program, with a flag picture per code.
	/// </summary>
	public static class GALMERIX_Localization
	{
		public class CTranslation
		{
			[XmlAttribute]
			public string Text { get; set; }
			[XmlText]
			public string Translation { get; set; }
		}

		public class CLanguage
		{
			public string Name { get; set; }
			public string Language { get; set; }
			public string Code { get; set; }
			public List<CTranslation> Translations { get; set; }
		}

		public static readonly string DefaultLanguageLanguage = "English";
		public static readonly string DefaultLanguageCode     = "en";

		private static readonly string _languages_directory
			= Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");

		private static Dictionary<string, string> _translations = new Dictionary<string, string>();

		public static List<CLanguage> AvailiableLanguages { get; private set; }

		/// <summary>The selected language, or null for the default one.</summary>
		public static CLanguage CurrentLanguage { get; private set; }

		public static string CurrentLanguageName
		{
			get { return CurrentLanguage != null ? CurrentLanguage.Name : GALMERIX_Settings.DefaultLanguage; }
		}

		static GALMERIX_Localization()
		{
			AvailiableLanguages = new List<CLanguage>();
			if (!Directory.Exists(_languages_directory))
				return;

			XmlSerializer serializer = new XmlSerializer(typeof(CLanguage));
			foreach (string path in Directory.GetFiles(_languages_directory, "*.xml")) {
				using (FileStream stream = File.OpenRead(path))
					AvailiableLanguages.Add((CLanguage)serializer.Deserialize(stream));
			}
		}

		/// <summary>
		/// Selects the language with this name; null or an unknown name selects the default.
		/// </summary>
		public static void SelectLanguageByName(string name)
		{
			CLanguage language = AvailiableLanguages.Find(l => l.Name == name);
			Dictionary<string, string> translations = new Dictionary<string, string>();
			if (language != null && language.Translations != null) {
				foreach (CTranslation translation in language.Translations)
					translations[translation.Text] = translation.Translation;
			}
			_translations = translations;
			CurrentLanguage = language;
		}

		/// <summary>
		/// The text in the current language (the text itself where there is no translation), with
		/// its n-th ` turned into {n-1}, ready for String.Format.
		/// </summary>
		public static string GetCurrentLocalization(string text)
		{
			string result;
			if (!_translations.TryGetValue(text, out result))
				result = text;

			int index = 0;
			return Regex.Replace(result, "`", m => "{" + (index++) + "}");
		}

		/// <summary>The flag of a language code, or null where there is none.</summary>
		public static Bitmap GetCurrentLocalizationCountryBitmap(string code)
		{
			string path = Path.Combine(_languages_directory, code + ".png");
			return File.Exists(path) ? new Bitmap(path) : null;
		}
	}
}
