public static class SceneBuilder
{
	public static string dataDir;
	public static string profileName;
	public static void Build(){}
	public static string FindData(){ return "data"; }
}
