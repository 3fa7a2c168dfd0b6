// The host's part: starts the game on the home screen, runs its clock and takes typed commands,
// one a line, as a person at the screen would act (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = Environment.TickCount;
        string dataPath = Application.persistentDataPath;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--data") dataPath = args[i + 1];
        }
        Host.Reset(dataPath, seed);
        Host.LoadScene("HomeScreen");
        Host.Frame();
        PrintLines();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.TrimStart().TrimEnd('\r');
            if (line.Trim() == string.Empty) continue;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            // Only a typed text keeps its spaces.
            string argument = space < 0 ? string.Empty : line.Substring(space + 1);
            if (!Run(command, command == "type" ? argument : argument.Trim())) Console.WriteLine("? " + line);
            PrintLines();
        }
        Host.Quit();
        PrintLines();
    }

    private static int printedLines;

    // The lines printed since the last command; a run of the same line (the spike's clicks) is
    // counted on one line.
    private static void PrintLines()
    {
        while (printedLines < Host.Lines.Count)
        {
            string printed = Host.Lines[printedLines];
            int count = 1;
            while (printedLines + count < Host.Lines.Count && Host.Lines[printedLines + count] == printed) count++;
            Console.WriteLine(count == 1 ? printed : printed + " (x" + count + ")");
            printedLines += count;
        }
    }

    private static bool Run(string command, string argument)
    {
        switch (command)
        {
            case "show":
                PrintLines();
                foreach (string shown in Host.Show()) Console.WriteLine(shown);
                return true;
            case "wait":
                Host.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return true;
            case "click":
                // `click NAME N` presses the N-th active object of that name, in the order `show`
                // lists them.
                string[] words = argument.Split(' ');
                int n;
                if (words.Length == 2 && int.TryParse(words[1], out n))
                {
                    return Act(n >= 1 && Host.Click(Host.Active().Where(o => o.name == words[0]).Skip(n - 1).FirstOrDefault()));
                }
                return Act(Host.Click(argument));
            case "key":
                foreach (KeyboardButton key in UnityEngine.Object.FindObjectsOfType<KeyboardButton>())
                {
                    if (key.GetValue() == argument) return Act(Host.Click(key.gameObject));
                }
                return false;
            case "spin":
                Wheel wheel = UnityEngine.Object.FindObjectOfType<Wheel>();
                if (wheel == null) return false;
                Host.Drag(wheel.gameObject, new Vector2(-wheel.diameter / 4, 0), new Vector2(wheel.diameter / 4, 0), 0.1f);
                return Act(true);
            case "type":
                InputField field = UnityEngine.Object.FindObjectOfType<InputField>();
                if (field == null) return false;
                field.text = argument;
                field.onEndEdit.Invoke(argument);
                return Act(true);
            case "pick":
                Dropdown dropdown = UnityEngine.Object.FindObjectOfType<Dropdown>();
                if (dropdown == null) return false;
                dropdown.value = int.Parse(argument);
                return Act(true);
        }
        return false;
    }

    // An action shows its effect on the next frame, as on a screen.
    private static bool Act(bool done)
    {
        Host.Frame();
        return done;
    }
}
