/*
 * Reads a saved message list from the XML file named by the first argument and replays it through
 * ScoreBoardHelpers.Generate to rebuild a scoreboard. It then prints each heat, the overall score,
 * the current heat number, the fun facts and each suggested message's description, and ends with
 * the whole scoreboard as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using simSpeedwayScoreboard;
using simSpeedwayScoreboard.Message;

namespace simSpeedwayScoreboard.Example
{
    /// <summary>
    /// Replays a saved message list into a scoreboard and prints it.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Without an argument there is no file to read, so only the usage line is printed.
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: example <meeting.xml>");
                return;
            }

            // The file must hold a List<IEventMessage> in the form SerializeToXml writes.
            var eventMessages = ScoreBoardHelpers.DeserializeFromXml<List<IEventMessage>>(File.ReadAllText(args[0]));
            var scoreboard = ScoreBoardHelpers.Generate(eventMessages);

            foreach (var heat in scoreboard.Heats)
            {
                Console.Write($"Heat {heat.Key}: {heat.Value}");
            }
            Console.WriteLine(scoreboard.Score);
            Console.WriteLine($"Current heat: {scoreboard.CurrentHeatNumber}");
            foreach (var funFact in scoreboard.FunFacts)
            {
                Console.WriteLine(funFact);
            }
            foreach (var suggestedMessage in scoreboard.SuggestedMessages)
            {
                Console.WriteLine(suggestedMessage.Description);
            }
            Console.WriteLine(ScoreBoardHelpers.SerializeToXml(scoreboard));
        }
    }
}
