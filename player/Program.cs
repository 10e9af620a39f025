/*
 * Runs the scene as a text console: it launches, lets two seconds of frames run, prints, then
 * loops over commands. Run maps each command to a GameScene call or to Host steps and returns an
 * error text or null. Main advances frames and prints Screen only after a success. Screen reads
 * the cells, the slots and the active texts and buttons straight from the live objects.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene, then reads commands, one a line, on standard input. After each,
/// 2 s of frames run and the screen prints.
/// </summary>
public static class Program {
    public static void Main() {
        GameScene.Launch();
        // 120 steps are two seconds at the 60 steps per second that wait assumes.
        Host.Step(120);
        Console.WriteLine(Screen());
        string line;
        // Input stops at end of stream or at a line that trims to quit; blank lines are skipped.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0) {
                string error = Run(words);
                // A failed command prints only its message: no frames run and no screen prints.
                if (error != null) {
                    Console.WriteLine(error);
                } else {
                    Host.Step(120);
                    Console.WriteLine(Screen());
                }
            }
        }
    }

    static string Run(string[] words) {
        string argument = string.Join(" ", words.Skip(1));
        int[] numbers = words.Skip(1).Select(w => int.TryParse(w, out int n) ? n : -1).ToArray();
        switch (words[0]) {
            case "drag":
                if (numbers.Length != 3 || numbers[0] < 0 || numbers[0] > 2) {
                    return "usage: drag SLOT ROW COLUMN (slot 0-2)";
                }
                GameScene.Drag(numbers[0], numbers[1], numbers[2], () => Console.WriteLine("while held:\n" + Screen()));
                return null;
            case "click":
                return GameScene.Click(argument) ? null : "no active button named " + argument;
            case "press":
                return GameScene.Press(argument, () => Console.WriteLine("while pressed:\n" + Screen())) ? null : "nothing to press named " + argument;
            case "wait":
                // The invariant culture makes 1.5 parse with a dot; frames truncate, so wait 1.5
                // runs 90 frames and wait 0.01 none, and Main then adds its own 120.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0) {
                    return "usage: wait SECONDS";
                }
                Host.Step((int)(seconds * 60));
                return null;
            default:
                return "unknown command: " + words[0] + " (drag, click, press, wait, quit)";
        }
    }

    /// <summary>
    /// The board (# filled, + preview, * lit, . empty), the slots, the active texts and buttons.
    /// </summary>
    static string Screen() {
        var screen = new StringBuilder("  0123456789\n");
        for (int row = 0; row < 10; row++) {
            screen.Append(row).Append(' ');
            foreach (GridPiece cell in Grid.instance.gridPieces.Skip(row * 10).Take(10)) {
                // Filled wins over preview and preview over lit, so a cell shows only one mark.
                screen.Append(cell.graphicWhenFilled.enabled ? '#' : cell.blockShader.enabled ? '+' : cell.graphicWhenIlluminated.enabled ? '*' : '.');
            }
            screen.Append('\n');
        }
        int shadowOrder = TutorialManager.instance.tutorialShadow.GetComponent<SpriteRenderer>().sortingOrder;
        // An empty slot prints -, and a shape prints dim when its first piece is faded or is
        // sorted below the tutorial shadow.
        screen.Append("slots: ").Append(string.Join(" | ", TetrimoSpawner.instance.spawnedTetrimos.Select(t => t == null ? "-"
            : t.name + (t.tetrimoPieces[0].spriteRenderer.color.a < 1 || t.SortingOrder < shadowOrder ? " (dim)" : ""))));
        screen.Append("\ntexts: ").Append(string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.text)));
        screen.Append("\nbuttons: ").Append(string.Join(" ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name)));
        return screen.ToString();
    }
}
