/// <summary>
/// A static class with one method, loadUpdate, whose body is empty.
/// </summary>
public static class UpdateLoader
{
	public static void loadUpdate ()
    {
    }
}
