/*
 * Holds a fixed table of country records and answers lookups against it by two-letter code or by
 * array position. Each lookup by code first runs a linear search that turns the code into an
 * index, then reads the name or continent at that index. Every getter that takes an index returns
 * the literal "Unknown" when the index is out of range, so a missing code degrades to "Unknown"
 * and never to an exception. The index is simply the record's position in the array, so index and
 * code stay in step only while the array itself is left unchanged.
 */
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, so it lives as a component on a scene object; other code reaches its
/// lookups through that component instance rather than through static members. No state besides the
/// table is kept, and the methods only read the table and never change it.
/// </summary>
public class CountryData : MonoBehaviour
{
	/// <summary>
	/// Each entry passes, in order, a two-letter code, a display name, a continent name, two floats
	/// and a string array. Across the rows the first float stays within -180 to 180 and the second
	/// within -90 to 90. Continent names come from a small set: Europe, Asia, North America, South
	/// America, Africa, Oceania, Antarctica, plus Unknown on the final XX row. Language arrays mix
	/// bare codes such as "de" with region-tagged ones such as "de-AT", and some hold string.Empty,
	/// so code that reads them should expect empty items. The field is public, so the array can be
	/// replaced, which moves every index.
	/// </summary>
	public CountryInfo[] countryInfo = new CountryInfo[] {
			new CountryInfo("AD", "Andorra", "Europe", 1.60f, 42.50f, new string[] { "ca" }),
			new CountryInfo("AE", "United Arab Emirates", "Asia", 54f, 24f, new string[] { "ar-AE", "fa", "en", "hi", "ur" }),
			new CountryInfo("AF", "Afghanistan", "Asia", 65f, 33f, new string[] { "fa-AF", "ps", "uz-AF", "tk" }),
			new CountryInfo("AG", "Antigua and Barbuda", "North America", -61.80f, 17.05f, new string[] { "en-AG" }),
			new CountryInfo("AI", "Anguilla", "North America", -63.1667f, 18.25f, new string[] { "en-AI" }),
			new CountryInfo("AL", "Albania", "Europe", 20f, 41f, new string[] { "sq", "el" }),
			new CountryInfo("AM", "Armenia", "Asia", 45f, 40f, new string[] { "hy" }),
			new CountryInfo("AN", "Netherlands Antilles", "North America", -68.75f, 12.25f, new string[] { "nl-AN", "en", "es" }),
			new CountryInfo("AO", "Angola", "Africa", 18.5f, -12.5f, new string[] { "pt-AO" }),
			new CountryInfo("AQ", "Antarctica", "Antarctica", 0f, -90f, new string[] { string.Empty}),
			new CountryInfo("AR", "Argentina", "South America", -64f, -34f, new string[] { "es-AR", "en", "it", "de", "fr", "gn" }),
			new CountryInfo("AS", "American Samoa", "Oceania", -170f, -14.3333f, new string[] { "en-AS", "sm", "to" }),
			new CountryInfo("AT", "Austria", "Europe", 13.3333f, 47.3333f, new string[] { "de-AT", "hr", "hu", "sl" }),
			new CountryInfo("AU", "Australia", "Oceania", 133f, -27f, new string[] { "en-AU" }),
			new CountryInfo("AW", "Aruba", "North America", -69.9667f, 12.5f, new string[] { "nl-AW", "es", "en" }),
			new CountryInfo("AX", "Åland", "Europe", 0f, 0f, new string[] { "sv-AX" }),
			new CountryInfo("AZ", "Azerbaijan", "Asia", 47.5f, 40.5f, new string[] { "az", "ru", "hy" }),
			new CountryInfo("BA", "Bosnia and Herzegovina", "Europe", 18f, 44f, new string[] { "bs", "hr-BA", "sr-BA" }),
			new CountryInfo("BB", "Barbados", "North America", -59.5333f, 13.1667f, new string[] { "en-BB" }),
			new CountryInfo("BD", "Bangladesh", "Asia", 90f, 24f, new string[] { "bn-BD", "en" }),
			new CountryInfo("BE", "Belgium", "Europe", 4f, 50.8333f, new string[] { "nl-BE", "fr-BE", "de-BE" }),
			new CountryInfo("BF", "Burkina Faso", "Africa", -2f, 13f, new string[] { "fr-BF" }),
			new CountryInfo("BG", "Bulgaria", "Europe", 25f, 43f, new string[] { "bg", "tr-BG" }),
			new CountryInfo("BH", "Bahrain", "Asia", 50.5500f, 26f, new string[] { "ar-BH", "en", "fa", "ur" }),
			new CountryInfo("BI", "Burundi", "Africa", 30f, -3.5f, new string[] { "fr-BI", "rn" }),
			new CountryInfo("BJ", "Benin", "Africa", 2.25f, 9.5f, new string[] { "fr-BJ" }),
			new CountryInfo("BM", "Bermuda", "North America", -64.75f, 32.3333f, new string[] { "en-BM", "pt" }),
			new CountryInfo("BN", "Brunei", "Asia", 114.6667f, 4.5f, new string[] { "ms-BN", "en-BN" }),
			new CountryInfo("BO", "Bolivia", "South America", -65f, -17f, new string[] { "es-BO", "qu", "ay" }),
			new CountryInfo("BQ", "Bonaire", "North America", 0f, 0f, new string[] { "nl", "pap", "en" }),
			new CountryInfo("BR", "Brazil", "South America", -55f, -10f, new string[] { "pt-BR", "es", "en", "fr" }),
			new CountryInfo("BS", "Bahamas", "North America", -76f, 24.25f, new string[] { "en-BS" }),
			new CountryInfo("BT", "Bhutan", "Asia", 90.5f, 27.5f, new string[] { "dz" }),
			new CountryInfo("BV", "Bouvet Island", "Antarctica", 3.4000f, -54.4333f, new string[] { string.Empty}),
			new CountryInfo("BW", "Botswana", "Africa", 24f, -22f, new string[] { "en-BW", "tn-BW" }),
			new CountryInfo("BY", "Belarus", "Europe", 28f, 53f, new string[] { "be", "ru" }),
			new CountryInfo("BZ", "Belize", "North America", -88.75f, 17.25f, new string[] { "en-BZ", "es" }),
			new CountryInfo("CA", "Canada", "North America", -95f, 60f, new string[] { "en-CA", "fr-CA", "iu" }),
			new CountryInfo("CC", "Cocos [Keeling] Islands", "Asia", 96.8333f, -12.5f, new string[] { "ms-CC", "en" }),
			new CountryInfo("CD", "Congo", "Africa", 25f, 0f, new string[] { "fr-CD", "ln", "kg" }),
			new CountryInfo("CF", "Central African Republic", "Africa", 21f, 7f, new string[] { "fr-CF", "sg", "ln", "kg" }),
			new CountryInfo("CG", "Republic of the Congo", "Africa", 15f, -1f, new string[] { "fr-CG", "kg", "ln-CG" }),
			new CountryInfo("CH", "Switzerland", "Europe", 8f, 47f, new string[] { "de-CH", "fr-CH", "it-CH", "rm" }),
			new CountryInfo("CI", "Ivory Coast", "Africa", -5f, 8f, new string[] { "fr-CI" }),
			new CountryInfo("CK", "Cook Islands", "Oceania", -159.7667f, -21.2333f, new string[] { "en-CK", "mi" }),
			new CountryInfo("CL", "Chile", "South America", -71f, -30f, new string[] { "es-CL" }),
			new CountryInfo("CM", "Cameroon", "Africa", 12f, 6f, new string[] { "en-CM", "fr-CM" }),
			new CountryInfo("CN", "China", "Asia", 105f, 35f, new string[] { "zh-CN", "yue", "wuu", "dta", "ug", "za" }),
			new CountryInfo("CO", "Colombia", "South America", -72f, 4f, new string[] { "es-CO" }),
			new CountryInfo("CR", "Costa Rica", "North America", -84f, 10f, new string[] { "es-CR", "en" }),
			new CountryInfo("CU", "Cuba", "North America", -80f, 21.5f, new string[] { "es-CU" }),
			new CountryInfo("CV", "Cape Verde", "Africa", -24f, 16f, new string[] { "pt-CV" }),
			new CountryInfo("CW", "Curacao", "North America", 0f, 0f, new string[] { "nl", "pap" }),
			new CountryInfo("CX", "Christmas Island", "Asia", 105.6667f, -10.5f, new string[] { "en", "zh", "ms-CC" }),
			new CountryInfo("CY", "Cyprus", "Europe", 33f, 35f, new string[] { "el-CY", "tr-CY", "en" }),
			new CountryInfo("CZ", "Czechia", "Europe", 15.5f, 49.75f, new string[] { "cs", "sk" }),
			new CountryInfo("DE", "Germany", "Europe", 9f, 51f, new string[] { "de" }),
			new CountryInfo("DJ", "Djibouti", "Africa", 43f, 11.5f, new string[] { "fr-DJ", "ar", "so-DJ", "aa" }),
			new CountryInfo("DK", "Denmark", "Europe", 10f, 56f, new string[] { "da-DK", "en", "fo", "de-DK" }),
			new CountryInfo("DM", "Dominica", "North America", -61.3333f, 15.4167f, new string[] { "en-DM" }),
			new CountryInfo("DO", "Dominican Republic", "North America", -70.6667f, 19f, new string[] { "es-DO" }),
			new CountryInfo("DZ", "Algeria", "Africa", 3f, 28f, new string[] { "ar-DZ" }),
			new CountryInfo("EC", "Ecuador", "South America", -77.5f, -2f, new string[] { "es-EC" }),
			new CountryInfo("EE", "Estonia", "Europe", 26f, 59f, new string[] { "et", "ru" }),
			new CountryInfo("EG", "Egypt", "Africa", 30f, 27f, new string[] { "ar-EG", "en", "fr" }),
			new CountryInfo("EH", "Western Sahara", "Africa", -13f, 24.5f, new string[] { "ar", "mey" }),
			new CountryInfo("ER", "Eritrea", "Africa", 39f, 15f, new string[] { "aa-ER", "ar", "tig", "kun", "ti-ER" }),
			new CountryInfo("ES", "Spain", "Europe", -4f, 40f, new string[] { "es-ES", "ca", "gl", "eu", "oc" }),
			new CountryInfo("ET", "Ethiopia", "Africa", 38f, 8f, new string[] { "am", "en-ET", "om-ET", "ti-ET", "so-ET", "sid" }),
			new CountryInfo("FI", "Finland", "Europe", 26f, 64f, new string[] { "fi-FI", "sv-FI", "smn" }),
			new CountryInfo("FJ", "Fiji", "Oceania", 175f, -18f, new string[] { "en-FJ", "fj" }),
			new CountryInfo("FK", "Falkland Islands", "South America", -59f, -51.75f, new string[] { "en-FK" }),
			new CountryInfo("FM", "Micronesia", "Oceania", 158.2500f, 6.9167f, new string[] { "en-FM", "chk", "pon", "yap", "kos", "uli", "woe", "nkr", "kpg" }),
			new CountryInfo("FO", "Faroe Islands", "Europe", -7f, 62f, new string[] { "fo", "da-FO" }),
			new CountryInfo("FR", "France", "Europe", 2f, 46f, new string[] { "fr-FR", "frp", "br", "co", "ca", "eu", "oc" }),
			new CountryInfo("GA", "Gabon", "Africa", 11.75f, -1f, new string[] { "fr-GA" }),
			new CountryInfo("GB", "United Kingdom", "Europe", -2f, 54f, new string[] { "en-GB", "cy-GB", "gd" }),
			new CountryInfo("GD", "Grenada", "North America", -61.6667f, 12.1167f, new string[] { "en-GD" }),
			new CountryInfo("GE", "Georgia", "Asia", 43.5f, 42f, new string[] { "ka", "ru", "hy", "az" }),
			new CountryInfo("GF", "French Guiana", "South America", -53f, 4f, new string[] { "fr-GF" }),
			new CountryInfo("GG", "Guernsey", "Europe", -2.56f, 49.5f, new string[] { "en", "fr" }),
			new CountryInfo("GH", "Ghana", "Africa", -2f, 8f, new string[] { "en-GH", "ak", "ee", "tw" }),
			new CountryInfo("GI", "Gibraltar", "Europe", -5.3667f, 36.1833f, new string[] { "en-GI", "es", "it", "pt" }),
			new CountryInfo("GL", "Greenland", "North America", -40f, 72f, new string[] { "kl", "da-GL", "en" }),
			new CountryInfo("GM", "Gambia", "Africa", -16.5667f, 13.4667f, new string[] { "en-GM", "mnk", "wof", "wo", "ff" }),
			new CountryInfo("GN", "Guinea", "Africa", -10f, 11f, new string[] { "fr-GN" }),
			new CountryInfo("GP", "Guadeloupe", "North America", -61.5833f, 16.25f, new string[] { "fr-GP" }),
			new CountryInfo("GQ", "Equatorial Guinea", "Africa", 10f, 2f, new string[] { "es-GQ", "fr" }),
			new CountryInfo("GR", "Greece", "Europe", 22f, 39f, new string[] { "el-GR", "en", "fr" }),
			new CountryInfo("GS", "South Georgia and the South Sandwich Islands", "Antarctica", -37f, -54.5f, new string[] { "en" }),
			new CountryInfo("GT", "Guatemala", "North America", -90.2500f, 15.5f, new string[] { "es-GT" }),
			new CountryInfo("GU", "Guam", "Oceania", 144.7833f, 13.4667f, new string[] { "en-GU", "ch-GU" }),
			new CountryInfo("GW", "Guinea-Bissau", "Africa", -15f, 12f, new string[] { "pt-GW", "pov" }),
			new CountryInfo("GY", "Guyana", "South America", -59f, 5f, new string[] { "en-GY" }),
			new CountryInfo("HK", "Hong Kong", "Asia", 114.1667f, 22.25f, new string[] { "zh-HK", "yue", "zh", "en" }),
			new CountryInfo("HM", "Heard Island and McDonald Islands", "Antarctica", 72.5167f, -53.1f, new string[] { string.Empty }),
			new CountryInfo("HN", "Honduras", "North America", -86.5f, 15f, new string[] { "es-HN" }),
			new CountryInfo("HR", "Croatia", "Europe", 15.5f, 45.1667f, new string[] { "hr-HR", "sr" }),
			new CountryInfo("HT", "Haiti", "North America", -72.4167f, 19f, new string[] { "ht", "fr-HT" }),
			new CountryInfo("HU", "Hungary", "Europe", 20f, 47f, new string[] { "hu-HU" }),
			new CountryInfo("ID", "Indonesia", "Asia", 120f, -5f, new string[] { "id", "en", "nl", "jv" }),
			new CountryInfo("IE", "Ireland", "Europe", -8f, 53f, new string[] { "en-IE", "ga-IE" }),
			new CountryInfo("IL", "Israel", "Asia", 34.7500f, 31.5f, new string[] { "he", "ar-IL", "en-IL", string.Empty }),
			new CountryInfo("IM", "Isle of Man", "Europe", -4.5500f, 54.23f, new string[] { "en", "gv" }),
			new CountryInfo("IN", "India", "Asia", 77f, 20f, new string[] { "en-IN", "hi", "bn", "te", "mr", "ta", "ur", "gu", "kn", "ml", "or", "pa", "as", "bh", "sat", "ks", "ne", "sd", "kok", "doi", "mni", "sit", "sa", "fr", "lus", "inc" }),
			new CountryInfo("IO", "British Indian Ocean Territory", "Asia", 71.5f, -6f, new string[] { "en-IO" }),
			new CountryInfo("IQ", "Iraq", "Asia", 44f, 33f, new string[] { "ar-IQ", "ku", "hy" }),
			new CountryInfo("IR", "Iran", "Asia", 53f, 32f, new string[] { "fa-IR", "ku" }),
			new CountryInfo("IS", "Iceland", "Europe", -18f, 65f, new string[] { "is", "en", "de", "da", "sv", "no" }),
			new CountryInfo("IT", "Italy", "Europe", 12.8333f, 42.8333f, new string[] { "it-IT", "de-IT", "fr-IT", "sc", "ca", "co", "sl" }),
			new CountryInfo("JE", "Jersey", "Europe", -2.13f, 49.21f, new string[] { "en", "pt" }),
			new CountryInfo("JM", "Jamaica", "North America", -77.5f, 18.25f, new string[] { "en-JM" }),
			new CountryInfo("JO", "Jordan", "Asia", 36f, 31f, new string[] { "ar-JO", "en" }),
			new CountryInfo("JP", "Japan", "Asia", 138f, 36f, new string[] { "ja" }),
			new CountryInfo("KE", "Kenya", "Africa", 38f, 1f, new string[] { "en-KE", "sw-KE" }),
			new CountryInfo("KG", "Kyrgyzstan", "Asia", 75f, 41f, new string[] { "ky", "uz", "ru" }),
			new CountryInfo("KH", "Cambodia", "Asia", 105f, 13f, new string[] { "km", "fr", "en" }),
			new CountryInfo("KI", "Kiribati", "Oceania", 173f, 1.4167f, new string[] { "en-KI", "gil" }),
			new CountryInfo("KM", "Comoros", "Africa", 44.25f, -12.1667f, new string[] { "ar", "fr-KM" }),
			new CountryInfo("KN", "Saint Kitts and Nevis", "North America", -62.75f, 17.3333f, new string[] { "en-KN" }),
			new CountryInfo("KP", "North Korea", "Asia", 127f, 40f, new string[] { "ko-KP" }),
			new CountryInfo("KR", "South Korea", "Asia", 127.5f, 37f, new string[] { "ko-KR", "en" }),
			new CountryInfo("KW", "Kuwait", "Asia", 47.6581f, 29.3375f, new string[] { "ar-KW", "en" }),
			new CountryInfo("KY", "Cayman Islands", "North America", -80.5f, 19.5f, new string[] { "en-KY" }),
			new CountryInfo("KZ", "Kazakhstan", "Asia", 68f, 48f, new string[] { "kk", "ru" }),
			new CountryInfo("LA", "Laos", "Asia", 105f, 18f, new string[] { "lo", "fr", "en" }),
			new CountryInfo("LB", "Lebanon", "Asia", 35.8333f, 33.8333f, new string[] { "ar-LB", "fr-LB", "en", "hy" }),
			new CountryInfo("LC", "Saint Lucia", "North America", -61.13330f, 13.8833f, new string[] { "en-LC" }),
			new CountryInfo("LI", "Liechtenstein", "Europe", 9.5333f, 47.1667f, new string[] { "de-LI" }),
			new CountryInfo("LK", "Sri Lanka", "Asia", 81f, 7f, new string[] { "si", "ta", "en" }),
			new CountryInfo("LR", "Liberia", "Africa", -9.5f, 6.5f, new string[] { "en-LR" }),
			new CountryInfo("LS", "Lesotho", "Africa", 28.5f, -29.5f, new string[] { "en-LS", "st", "zu", "xh" }),
			new CountryInfo("LT", "Lithuania", "Europe", 24f, 56f, new string[] { "lt", "ru", "pl" }),
			new CountryInfo("LU", "Luxembourg", "Europe", 6.1667f, 49.75f, new string[] { "lb", "de-LU", "fr-LU" }),
			new CountryInfo("LV", "Latvia", "Europe", 25f, 57f, new string[] { "lv", "ru", "lt" }),
			new CountryInfo("LY", "Libya", "Africa", 17f, 25f, new string[] { "ar-LY", "it", "en" }),
			new CountryInfo("MA", "Morocco", "Africa", -5f, 32f, new string[] { "ar-MA", "fr" }),
			new CountryInfo("MC", "Monaco", "Europe", 7.4000f, 43.7333f, new string[] { "fr-MC", "en", "it" }),
			new CountryInfo("MD", "Moldova", "Europe", 29f, 47f, new string[] { "ro", "ru", "gag", "tr" }),
			new CountryInfo("ME", "Montenegro", "Europe", 19f, 42f, new string[] { "sr", "hu", "bs", "sq", "hr", "rom" }),
			new CountryInfo("MF", "Saint Martin", "North America", -63.05f, 18.016666f, new string[] { "fr" }),
			new CountryInfo("MG", "Madagascar", "Africa", 47f, -20f, new string[] { "fr-MG", "mg" }),
			new CountryInfo("MH", "Marshall Islands", "Oceania", 168f, 9, new string[] { "mh", "en-MH" }),
			new CountryInfo("MK", "Macedonia", "Europe", 22f, 41.8333f, new string[] { "mk", "sq", "tr", "rmm", "sr" }),
			new CountryInfo("ML", "Mali", "Africa", -4f, 17f, new string[] { "fr-ML", "bm" }),
			new CountryInfo("MM", "Myanmar [Burma]", "Asia", 98f, 22f, new string[] { "my" }),
			new CountryInfo("MN", "Mongolia", "Asia", 105f, 46f, new string[] { "mn", "ru" }),
			new CountryInfo("MO", "Macao", "Asia", 113.5500f, 22.1667f, new string[] { "zh", "zh-MO", "pt" }),
			new CountryInfo("MP", "Northern Mariana Islands", "Oceania", 145.75f, 15.2000f, new string[] { "fil", "tl", "zh", "ch-MP", "en-MP" }),
			new CountryInfo("MQ", "Martinique", "North America", -61, 14.6667f, new string[] { "fr-MQ" }),
			new CountryInfo("MR", "Mauritania", "Africa", -12f, 20f, new string[] { "ar-MR", "fuc", "snk", "fr", "mey", "wo" }),
			new CountryInfo("MS", "Montserrat", "North America", -62.2f, 16.75f, new string[] { "en-MS" }),
			new CountryInfo("MT", "Malta", "Europe", 14.5833f, 35.8333f, new string[] { "mt", "en-MT" }),
			new CountryInfo("MU", "Mauritius", "Africa", 57.5500f, -20.2833f, new string[] { "en-MU", "bho", "fr" }),
			new CountryInfo("MV", "Maldives", "Asia", 73, 3.25f, new string[] { "dv", "en" }),
			new CountryInfo("MW", "Malawi", "Africa", 34f, -13.5f, new string[] { "ny", "yao", "tum", "swk" }),
			new CountryInfo("MX", "Mexico", "North America", -102f, 23f, new string[] { "es-MX" }),
			new CountryInfo("MY", "Malaysia", "Asia", 112.5f, 2.5f, new string[] { "ms-MY", "en", "zh", "ta", "te", "ml", "pa", "th" }),
			new CountryInfo("MZ", "Mozambique", "Africa", 35f, -18.25f, new string[] { "pt-MZ", "vmw" }),
			new CountryInfo("NA", "Namibia", "Africa", 17f, -22f, new string[] { "en-NA", "af", "de", "hz", "naq" }),
			new CountryInfo("NC", "New Caledonia", "Oceania", 165.5f, -21.5f, new string[] { "fr-NC" }),
			new CountryInfo("NE", "Niger", "Africa", 8f, 16f, new string[] { "fr-NE", "ha", "kr", "dje" }),
			new CountryInfo("NF", "Norfolk Island", "Oceania", 167.95f, -29.0333f, new string[] { "en-NF" }),
			new CountryInfo("NG", "Nigeria", "Africa", 8f, 10f, new string[] { "en-NG", "ha", "yo", "ig", "ff" }),
			new CountryInfo("NI", "Nicaragua", "North America", -85f, 13f, new string[] { "es-NI", "en" }),
			new CountryInfo("NL", "Netherlands", "Europe", 5.75f, 52.5f, new string[] { "nl-NL", "fy-NL" }),
			new CountryInfo("NO", "Norway", "Europe", 10f, 62f, new string[] { "no", "nb", "nn", "se", "fi" }),
			new CountryInfo("NP", "Nepal", "Asia", 84f, 28f, new string[] { "ne", "en" }),
			new CountryInfo("NR", "Nauru", "Oceania", 166.9167f, -0.5333f, new string[] { "na", "en-NR" }),
			new CountryInfo("NU", "Niue", "Oceania", -169.8667f, -19.0333f, new string[] { "niu", "en-NU" }),
			new CountryInfo("NZ", "New Zealand", "Oceania", 174f, -41f, new string[] { "en-NZ", "mi" }),
			new CountryInfo("OM", "Oman", "Asia", 57f, 21f, new string[] { "ar-OM", "en", "bal", "ur" }),
			new CountryInfo("PA", "Panama", "North America", -80f, 9f, new string[] { "es-PA", "en" }),
			new CountryInfo("PE", "Peru", "South America", -76f, -10f, new string[] { "es-PE", "qu", "ay" }),
			new CountryInfo("PF", "French Polynesia", "Oceania", -140f, -15f, new string[] { "fr-PF", "ty" }),
			new CountryInfo("PG", "Papua New Guinea", "Oceania", 147f, -6f, new string[] { "en-PG", "ho", "meu", "tpi" }),
			new CountryInfo("PH", "Philippines", "Asia", 122f, 13f, new string[] { "tl", "en-PH", "fil" }),
			new CountryInfo("PK", "Pakistan", "Asia", 70f, 30f, new string[] { "ur-PK", "en-PK", "pa", "sd", "ps", "brh" }),
			new CountryInfo("PL", "Poland", "Europe", 20f, 52f, new string[] { "pl" }),
			new CountryInfo("PM", "Saint Pierre and Miquelon", "North America", -56.3333f, 46.8333f, new string[] { "fr-PM" }),
			new CountryInfo("PN", "Pitcairn Islands", "Oceania", -127.4f, -24.7f, new string[] { "en-PN" }),
			new CountryInfo("PR", "Puerto Rico", "North America", -66.5f, 18.25f, new string[] { "en-PR", "es-PR" }),
			new CountryInfo("PS", "Palestine", "Asia", 35.2500f, 32f, new string[] { "ar-PS" }),
			new CountryInfo("PT", "Portugal", "Europe", -8f, 39.5f, new string[] { "pt-PT", "mwl" }),
			new CountryInfo("PW", "Palau", "Oceania", 134.5f, 7.5f, new string[] { "pau", "sov", "en-PW", "tox", "ja", "fil", "zh" }),
			new CountryInfo("PY", "Paraguay", "South America", -58f, -23f, new string[] { "es-PY", "gn" }),
			new CountryInfo("QA", "Qatar", "Asia", 51.25f, 25.5f, new string[] { "ar-QA", "es" }),
			new CountryInfo("RE", "Réunion", "Africa", 55.6000f, -21.1000f, new string[] { "fr-RE" }),
			new CountryInfo("RO", "Romania", "Europe", 25f, 46f, new string[] { "ro", "hu", "rom" }),
			new CountryInfo("RS", "Serbia", "Europe", 21f, 44f, new string[] { "sr", "hu", "bs", "rom" }),
			new CountryInfo("RU", "Russia", "Europe", 100f, 60f, new string[] { "ru", "tt", "xal", "cau", "ady", "kv", "ce", "tyv", "cv", "udm", "tut", "mns", "bua", "myv", "mdf", "chm", "ba", "inh", "tut", "kbd", "krc", "ava", "sah", "nog" }),
			new CountryInfo("RW", "Rwanda", "Africa", 30f, -2f, new string[] { "rw", "en-RW", "fr-RW", "sw" }),
			new CountryInfo("SA", "Saudi Arabia", "Asia", 45f, 25f, new string[] { "ar-SA" }),
			new CountryInfo("SB", "Solomon Islands", "Oceania", 159f, -8f, new string[] { "en-SB", "tpi" }),
			new CountryInfo("SC", "Seychelles", "Africa", 55.6667f, -4.5833f, new string[] { "en-SC", "fr-SC" }),
			new CountryInfo("SD", "Sudan", "Africa", 30f, 15f, new string[] { "ar-SD", "en", "fia" }),
			new CountryInfo("SE", "Sweden", "Europe", 15f, 62f, new string[] { "sv-SE", "se", "sma", "fi-SE" }),
			new CountryInfo("SG", "Singapore", "Asia", 103.8000f, 1.3667f, new string[] { "cmn", "en-SG", "ms-SG", "ta-SG", "zh-SG" }),
			new CountryInfo("SH", "Saint Helena", "Africa", -5.7000f, -15.9333f, new string[] { "en-SH" }),
			new CountryInfo("SI", "Slovenia", "Europe", 15f, 46f, new string[] { "sl", "sh" }),
			new CountryInfo("SJ", "Svalbard and Jan Mayen", "Europe", 20f, 78f, new string[] { "no", "ru" }),
			new CountryInfo("SK", "Slovakia", "Europe", 19.5f, 48.6667f, new string[] { "sk", "hu" }),
			new CountryInfo("SL", "Sierra Leone", "Africa", -11.5f, 8.5f, new string[] { "en-SL", "men", "tem" }),
			new CountryInfo("SM", "San Marino", "Europe", 12.4167f, 43.7667f, new string[] { "it-SM" }),
			new CountryInfo("SN", "Senegal", "Africa", -14f, 14f, new string[] { "fr-SN", "wo", "fuc", "mnk" }),
			new CountryInfo("SO", "Somalia", "Africa", 49f, 10f, new string[] { "so-SO", "ar-SO", "it", "en-SO" }),
			new CountryInfo("SR", "Suriname", "South America", -56f, 4f, new string[] { "nl-SR", "en", "srn", "hns", "jv" }),
			new CountryInfo("SS", "South Sudan", "Africa", 31.6000f, 4.8500f, new string[] { "en" }),
			new CountryInfo("ST", "São Tomé and Príncipe", "Africa", 31.6000f, 4.8500f, new string[] { "pt-ST" }),
			new CountryInfo("SV", "El Salvador", "North America", -88.9167f, 13.8333f, new string[] { "es-SV" }),
			new CountryInfo("SX", "Sint Maarten", "North America", -63.05f, 18.016666f, new string[] { "nl", "en" }),
			new CountryInfo("SY", "Syria", "Asia", 38f, 35f, new string[] { "ar-SY", "ku", "hy", "arc", "fr", "en" }),
			new CountryInfo("SZ", "Swaziland", "Africa", 31.5f, -26.5f, new string[] { "en-SZ", "ss-SZ" }),
			new CountryInfo("TC", "Turks and Caicos Islands", "North America", -71.5833f, 21.75f, new string[] { "en-TC" }),
			new CountryInfo("TD", "Chad", "Africa", 19f, 15f, new string[] { "fr-TD", "ar-TD", "sre" }),
			new CountryInfo("TF", "French Southern Territories", "Antarctica", 67f, -43f, new string[] { "fr" }),
			new CountryInfo("TG", "Togo", "Africa", 1.1667f, 8f, new string[] { "fr-TG", "ee", "hna", "kbp", "dag", "ha" }),
			new CountryInfo("TH", "Thailand", "Asia", 100f, 15f, new string[] { "th", "en" }),
			new CountryInfo("TJ", "Tajikistan", "Asia", 71f, 39f, new string[] { "tg", "ru" }),
			new CountryInfo("TK", "Tokelau", "Oceania", -172f, -9f, new string[] { "tkl", "en-TK" }),
			new CountryInfo("TL", "East Timor", "Oceania", 125.5167f, -8.5500f, new string[] { "tet", "pt-TL", "id", "en" }),
			new CountryInfo("TM", "Turkmenistan", "Asia", 60f, 40f, new string[] { "tk", "ru", "uz" }),
			new CountryInfo("TN", "Tunisia", "Africa", 9f, 34f, new string[] { "ar-TN", "fr" }),
			new CountryInfo("TO", "Tonga", "Oceania", -175f, -20f, new string[] { "to", "en-TO" }),
			new CountryInfo("TR", "Turkey", "Asia", 35, 39f, new string[] { "tr-TR", "ku", "diq", "az", "av" }),
			new CountryInfo("TT", "Trinidad and Tobago", "North America", -61f, 11f, new string[] { "en-TT", "hns", "fr", "es", "zh" }),
			new CountryInfo("TV", "Tuvalu", "Oceania", 178f, -8f, new string[] { "tvl", "en", "sm", "gil" }),
			new CountryInfo("TW", "Taiwan", "Asia", 121f, 23.5f, new string[] { "zh-TW", "zh", "nan", "hak" }),
			new CountryInfo("TZ", "Tanzania", "Africa", 35f, -6f, new string[] { "sw-TZ", "en", "ar" }),
			new CountryInfo("UA", "Ukraine", "Europe", 32f, 49f, new string[] { "uk", "ru-UA", "rom", "pl", "hu" }),
			new CountryInfo("UG", "Uganda", "Africa", 32f, 1f, new string[] { "en-UG", "lg", "sw", "ar" }),
			new CountryInfo("UM", "U.S. Minor Outlying Islands", "Oceania", 166.6000f, 19.2833f, new string[] { "en-UM" }),
			new CountryInfo("US", "United States", "North America", -97f, 38f, new string[] { "en-US", "es-US", "haw", "fr" }),
			new CountryInfo("UY", "Uruguay", "South America", -56f, -33f, new string[] { "es-UY" }),
			new CountryInfo("UZ", "Uzbekistan", "Asia", 64f, 41f, new string[] { "uz", "ru", "tg" }),
			new CountryInfo("VA", "Vatican City", "Europe", 12.4500f, 41.9000f, new string[] { "la", "it", "fr" }),
			new CountryInfo("VC", "Saint Vincent and the Grenadines", "North America", -61.2000f, 13.2500f, new string[] { "en-VC", "fr" }),
			new CountryInfo("VE", "Venezuela", "South America", -66f, 8f, new string[] { "es-VE" }),
			new CountryInfo("VG", "British Virgin Islands", "North America", -64.5f, 18.5f, new string[] { "en-VG" }),
			new CountryInfo("VI", "U.S. Virgin Islands", "North America", -64.8333f, 18.3333f, new string[] { "en-VI" }),
			new CountryInfo("VN", "Vietnam", "Asia", 106f, 16f, new string[] { "vi", "en", "fr", "zh", "km" }),
			new CountryInfo("VU", "Vanuatu", "Oceania", 167f, -16f, new string[] { "bi", "en-VU", "fr-VU" }),
			new CountryInfo("WF", "Wallis and Futuna", "Oceania", -176.2000f, -13.3000f, new string[] { "wls", "fud", "fr-WF" }),
			new CountryInfo("WS", "Samoa", "Oceania", -172.3333f, -13.5833f, new string[] { "sm", "en-WS" }),
			new CountryInfo("XK", "Kosovo", "Europe", 0f, 0f, new string[] { "sq", "sr" }),
			new CountryInfo("YE", "Yemen", "Asia", 48f, 15f, new string[] { "ar-YE" }),
			new CountryInfo("YT", "Mayotte", "Africa", 45.1667f, -12.8333f, new string[] { "fr-YT" }),
			new CountryInfo("ZA", "South Africa", "Africa", 24f, -29f, new string[] { "zu", "xh", "af", "nso", "en-ZA", "tn", "st", "ts", "ss", "ve", "nr" }),
			new CountryInfo("ZM", "Zambia", "Africa", 30f, -15f, new string[] { "en-ZM", "bem", "loz", "lun", "lue", "ny", "toi" }),
			new CountryInfo("ZW", "Zimbabwe", "Africa", 30f, -20f, new string[] { "en-ZW", "sn", "nr", "nd" }),
			new CountryInfo("XX", "Unknown", "Unknown", 0f, 0f, new string[] { "en" })
	};

	/// <summary>
	/// Maps a code to its position in the table, or -1 when nothing matches. The position is the
	/// key the int overloads below accept, so this method is the bridge between the string and int
	/// forms of each getter. The cost grows with the table size, because each call rescans from the
	/// start and no result is cached. Example: "AD" is the first row and yields 0, "AE" yields 1,
	/// and "ZZ" yields -1.
	/// </summary>
	public int GetCountryID(string cc)
	{
		// Scans from index 0 upward, so if two rows ever shared a code, the earlier row would
		// always win and the later one could never be reached by code.
		for (var i = 0; i < countryInfo.Length; i++) {
			// String == in C# is an ordinal, case-sensitive value comparison. "de" therefore does
			// not match "DE", and the caller must pass upper-case codes. A null argument matches
			// no row, because every code in the table is a non-null literal. The result for null
			// is then -1, not an exception.
			if (countryInfo[i].countryCode == cc) {
				// Returns right away on the first hit. The returned value is a plain array index,
				// so it stays valid only as long as the same array instance is in place.
				return i;
			}
		}
		// -1 is the not-found signal. It lies outside the range check used by every int getter, so
		// passing it straight on yields "Unknown" instead of an IndexOutOfRangeException. Code
		// that uses the result to index countryInfo directly must test for -1 first.
		return -1;
	}

	/// <summary>
	/// Returns the continent string stored in the record at the given position. The string overload
	/// below calls this one after converting a code, so both entry points share the same bounds
	/// rule and the same fallback. An id of -1 from a failed code search lands here and gets the
	/// fallback.
	/// </summary>
	public string GetContinentName (int id)
	{
		// Both bounds are checked, so negative ids, including the -1 not-found value, and ids at
		// or past Length never reach the array access. Example: with a table of length n, ids 0
		// through n-1 pass, and n or -1 fail.
		if(id >= 0 && id < countryInfo.Length) {
			// Returns the stored value as is. For the final XX row this is already "Unknown", the
			// same text as the out-of-range fallback.
			return countryInfo[id].continentName;
		} else {
			// The fallback is the same text that the XX row stores, so a caller cannot tell a bad
			// id from a lookup of the XX row by this return value alone. Compare the id against -1
			// or the array bounds if the two cases must be handled apart.
			return "Unknown";
		}
	}

	/// <summary>
	/// Wraps GetCountryID, then feeds the index to the int overload. An unknown, null or wrongly
	/// cased code becomes -1 there and comes back as "Unknown". Example: "JP" gives "Asia", "ru" in
	/// lower case gives "Unknown", and "XX" gives "Unknown" from its own row.
	/// </summary>
	public string GetContinentName (string cc)
	{
		// Each call repeats the linear search. A caller that needs several fields for one code can
		// call GetCountryID once and reuse the index with the int overloads, which saves the
		// repeated scans.
		return GetContinentName(GetCountryID (cc));
	}

	/// <summary>
	/// Same pattern as the continent getter, but it reads the display name, and it shares the same
	/// bounds check and the same "Unknown" fallback. The string overload below depends on this
	/// method for its -1 handling.
	/// </summary>
	public string GetCountryName (int id)
	{
		// Guards the array access in the same way. Without the lower bound, the -1 not-found
		// result from GetCountryID would throw here.
		if (id >= 0 && id < countryInfo.Length) {
			// Names are returned exactly as stored, including non-ASCII letters such as in "Åland"
			// or "Réunion". Any font or text field that shows them must support those characters.
			return countryInfo [id].countryName;
		} else {
			// Again collides with the XX row's stored name "Unknown", so the returned text does
			// not show whether the code existed in the table.
			return "Unknown";
		}
	}

	/// <summary>
	/// Resolves a code to its display name through the same two steps as the continent lookup.
	/// Example: "AE" finds index 1 and returns "United Arab Emirates", while "ZZ" finds -1 and
	/// returns "Unknown".
	/// </summary>
	public string GetCountryName (string cc)
	{
		// Never throws for a missing or null code, because GetCountryID returns -1 and the int
		// overload turns that into "Unknown". The cost is one full scan in the worst case.
		return GetCountryName(GetCountryID (cc));
	}
}
