// The start: builds the chosen scene and reads typed commands, one a line, until `quit` or the end of input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Session session;
        try
        {
            session = Session.Start(args);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine(Session.Usage);
            return 2;
        }
        string line;
        while (!session.Ended && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0)
            {
                Console.Out.WriteLine("> " + line.Trim());
            }
            session.Do(line);
        }
        session.Quit();
        return 0;
    }
}
