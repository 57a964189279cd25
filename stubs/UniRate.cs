// Stand-in for UniRate (global UniRate class): records each time the rating prompt is asked for.
using System;

public class UniRate
{
    public static UniRate Instance { get; } = new UniRate();

    /// <summary>How many times the prompt was asked for (tests read and reset it).</summary>
    public int PromptCount;

    public void ManuallyTryToPrompt()
    {
        PromptCount++;
        Console.Error.WriteLine("[UniRate] rating prompt asked for");
    }
}
