/// <summary>
/// Device languages the native bridge reports; LocalisationManager maps the supported ones to locale
/// codes.
/// </summary>
public enum Language
{
	English_US,
	Portuguese_BR,
	Dutch_NL,
	French_FR,
	German_DE,
	Italian_IT,
	Spanish_ES,
	SpanishLatinAmerican_ESLA,
	Norwegian_no,
	Polish_pl,
	Swedish_sv,
	Russian_ru
}
