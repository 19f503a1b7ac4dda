// Stand-in of the game's server (the real one can't be had): answers on 127.0.0.1 only.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
