using System;
using System.Linq;
using UnityEngine;

// The console host: each input line is a frame count and the controls held for those frames
// (up, down, left, right, fire; the keys m, k and b are pressed on the line's first frame).
// After each line it prints what the screen shows; the engine's log goes to standard error.
Scenes.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || !int.TryParse(words[0], out int frames)) continue;
    Input.SetAxis("Vertical", (words.Contains("up") ? 1 : 0) - (words.Contains("down") ? 1 : 0));
    Input.SetAxis("Horizontal", (words.Contains("right") ? 1 : 0) - (words.Contains("left") ? 1 : 0));
    Input.SetButton("Fire1", words.Contains("fire"));
    for (int frame = 0; frame < frames; frame++)
    {
        if (frame == 0)
            foreach (var (word, key) in new[] { ("m", KeyCode.M), ("k", KeyCode.K), ("b", KeyCode.B) })
                if (words.Contains(word)) Input.PressKey(key);
        Host.Frame();
    }
    Console.WriteLine(Scenes.Status());
}
