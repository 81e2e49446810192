public static class MApplication
{
	// The level picked in the menu; 1 until one is picked.
	public static int CurrentLevel = 1;
}
