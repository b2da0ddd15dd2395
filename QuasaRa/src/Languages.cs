/*
 * Defines a fixed table of language entries, each with a short code, a display name and a numeric
 * code string, and a lookup that finds an entry by any of those three values. The lookup walks the
 * private array in order, compares case-insensitively, and returns the first match or null.
 */
namespace QuasaRa
{
	public static class Languages
	{
		public static Language GetFromString(string input)
		{
			// A null input throws here. Input is lowered once and each field is lowered per
			// comparison, so "ENGLISH", "enu" and "1033" all return English.
			input = input.ToLower();

			// No value is shared between entries today, so array order does not change the result.
			// If an added entry reuses a code, the entry listed first in the array wins.
			foreach (Language language in Languages.all)
			{
				if (input == language.friendly.ToLower() || input == language.ntCode.ToLower() || input == language.shortID.ToLower())
				{ return language; }
			}

			// Callers get null for unknown text and must check for it before reading fields.
			return null;
		}

		// http://www.iana.org/assignments/language-subtag-registry
		// http://www.iana.org/assignments/language-tags
		// http://msdn.microsoft.com/en-us/library/ee825488%28v=cs.20%29.aspx

		public static Language English = new Language("enu", "English", "1033");
		public static Language Czech = new Language("csy", "Czech", "1029");
		public static Language Bulgarian = new Language("bgr", "Bulgarian", "1026");
		public static Language Danish = new Language("dan", "Danish", "1030");
		public static Language German = new Language("deu", "German", "1031");
		public static Language SpanishSpain = new Language("esn", "Spanish - Spain", "3082");
		public static Language SpanishChile = new Language("esl", "Spanish - Chile", "13322");
		public static Language Estonian = new Language("eti", "Estonian", "1061");
		public static Language Finnish = new Language("fin", "Finnish", "1035");
		public static Language FrenchFrance = new Language("fra", "French - France", "1036");
		public static Language FrenchCanada = new Language("frc", "French - Canada", "3084");
		public static Language Croatian = new Language("hrv", "Croatian", "1050");
		public static Language Hungarian = new Language("hun", "Hungarian", "1038");
		public static Language Italian = new Language("ita", "Italian", "1040");
		public static Language Korean = new Language("kor", "Korean", "1042");
		public static Language Lithuanian = new Language("lth", "Lithuanian", "1063");
		public static Language Japanese = new Language("jpn", "Japanese", "1041");
		public static Language Norwegian = new Language("nor", "Norwegian", "1044");
		public static Language Dutch = new Language("nld", "Dutch", "1043");
		public static Language Polish = new Language("plk", "Polish", "1045");
		public static Language Portuguese = new Language("ptb", "Portuguese", "1046");
		public static Language Romanian = new Language("rom", "Romanian", "1048");
		public static Language Russian = new Language("rus", "Russian", "1049");
		public static Language Slovak = new Language("sky", "Slovak", "1051");
		public static Language Slovenian = new Language("slv", "Slovenian", "1060");
		public static Language Serbian = new Language("srl", "Serbian", "2074");
		public static Language Swedish = new Language("sve", "Swedish", "1053");
		public static Language Thai = new Language("tha", "Thai", "1054");
		public static Language Turkish = new Language("trk", "Turkish", "1055");
		public static Language Ukrainian = new Language("ukr", "Ukrainian", "1058");
		public static Language ChineseChina = new Language("chs", "Chinese - China", "2052");
		public static Language ChineseTaiwan = new Language("cht", "Chinese - Taiwan", "1028");
		public static Language Kazakh = new Language("kdi", "Kazakh", "1087");
		public static Language Greek = new Language("ell", "Greek", "1032");
		/// <summary>
		/// Codes are compared as strings, so "0000" matches but "0" does not.
		/// </summary>
		public static Language NA = new Language("na", "NA", "0000");
		public static Language Arabic = new Language("are", "Arabic", "1025");

		/// <summary>
		/// Static field initializers run in textual order, so this array, declared after the
		/// fields, sees them already built. Moved above them, it would hold nulls. An entry that is
		/// left out of this list can never be found by GetFromString.
		/// </summary>
		private static Language[] all = new Language[] {
			English, Czech, Bulgarian, Danish, German, SpanishSpain, SpanishChile, Estonian, Finnish, FrenchFrance, FrenchCanada, Croatian, Hungarian, Italian, Korean, Lithuanian, Norwegian, Dutch, Polish, Portuguese, Romanian, Russian, Slovak, Slovenian, Serbian, Swedish, Thai, Turkish, Ukrainian, ChineseChina, ChineseTaiwan, Kazakh, Greek, Arabic, Japanese, NA };
	}

	public class Language
	{
		public string shortID;
		public string friendly;
		public string ntCode;

		public Language(string shortID, string friendly, string ntCode)
		{
			this.shortID = shortID; this.friendly = friendly; this.ntCode = ntCode;
		}

	}
}
