// Stand-in for the GalberioLibs plug-in's LocaleInfo: the device's language and country codes, as
// Util.GetCurrentLocale gives them. Not the vendor's code.
namespace GalberioLibs
{
	public class LocaleInfo
	{
		public LocaleInfo(string languageCode, string countryCode)
		{
			LanguageCode = languageCode;
			CountryCode = countryCode;
		}

		/// <summary>
		/// ISO 639-1, e.g. "ja"; empty when the device names no language.
		/// </summary>
		public string LanguageCode { get; private set; }

		/// <summary>
		/// ISO 3166-1 alpha-2, e.g. "JP"; empty when the device names no country.
		/// </summary>
		public string CountryCode { get; private set; }

		/// <summary>
		/// "ja_JP", or "ja" with no country.
		/// </summary>
		public override string ToString()
		{
			return string.IsNullOrEmpty(CountryCode) ? LanguageCode : LanguageCode + "_" + CountryCode;
		}
	}
}
