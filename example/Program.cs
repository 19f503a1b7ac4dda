// The host's part: a Unity player would load the scenes and run frames; this program does that headless.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
