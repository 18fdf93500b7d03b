/// <summary>
/// The registered facade of each kind.
/// </summary>
public static class Facades<T> where T : class
{
	public static T Instance;

	public static void Register(T facade)
	{
		Instance = facade;
	}
}
