/// <summary>
/// One value a pack category, in the order of the package scene's pages; the names are the
/// packCategory strings of the data.
/// </summary>
public enum PAGE_MODE
{
	BASIC,
	ADVANCED,
	ART
}
