/// <summary>
/// Holds two version strings as constants, labelled for Fody and the Realm weaver.
/// </summary>
internal class ProcessedByFody
{
	internal const string FodyVersion = "2.4.6.0";
	internal const string RealmWeaver = "2.2.0.0";
}
