// The start program: stands in for the Unity player. It will load the game's first scene, "Loader".
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("The Loader scene is not built yet.");
        return 0;
    }
}
