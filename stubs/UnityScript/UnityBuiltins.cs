// Stand-in for UnityScript's UnityScript.Lang.UnityBuiltins: only what the game's scripts call.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value);
	}
}
