// The start: builds the scenes from the scripts and plays them, one line of standard input per
// held state of the controller, printing the log and a status line after each input line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Only these names are read as name=value axis words; any other name, or a value that does not
// parse, falls through to the key, click and unknown checks.
string[] axisNames = { "Horizontal", "Vertical", "RightEngine", "LeftEngine", "Shoot" };
string last = null;
int repeats = 0;
// A run of the same line is printed once with its count, as Unity's console collapses repeats.
void Flush()
{
    if (last != null) Console.WriteLine(repeats > 1 ? $"{last} (x{repeats})" : last);
    // Clearing last makes the next log line start a fresh run, even if it equals the line just
    // printed.
    last = null;
}
// Installed before the first scene loads, so messages from Awake and Start collapse too: three
// "spike!" lines in a row print once as "spike! (x3)".
Host.log = line =>
{
    if (line == last) repeats++;
    else { Flush(); last = line; repeats = 1; }
};

Scenes.Register();
Host.Load("MainMenu");
string input;
while (!Host.quit && (input = Console.ReadLine()) != null)
{
    input = input.Trim();
    // Blank lines and # lines are skipped without touching the controls or running a frame.
    if (input == "" || input.StartsWith("#")) continue;
    // Each line sets the whole controller, so any key or axis it does not name is released.
    Input.axes.Clear();
    Input.held.Clear();
    int frames = 1;
    foreach (string word in input.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        string[] axis = word.Split('=');
        // A word such as click:StartGame names a public instance method declared on UIManager
        // itself.
        MethodInfo button = word.StartsWith("click:") ? typeof(UIManager).GetMethod(word.Substring(6), BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) : null;
        // A word like x50 holds the line's state for 50 frames; the last such word wins, wherever
        // it stands.
        if (word.StartsWith("x") && int.TryParse(word.Substring(1), out int n)) frames = n;
        else if (axis.Length == 2 && axisNames.Contains(axis[0]) && float.TryParse(axis[1], out float value)) Input.axes[axis[0]] = value;
        else if (Enum.IsDefined(typeof(KeyCode), word)) Input.held.Add(Enum.Parse<KeyCode>(word));
        else if (button != null && GameObject.FindObjectOfType<UIManager>() is UIManager menu) button.Invoke(menu, null);
        else
        {
            Flush();
            Console.WriteLine("unknown: " + word);
        }
    }
    // Once Application.Quit has been called, whether by a click or by a script, the remaining
    // frames are skipped.
    for (int i = 0; i < frames && !Host.quit; i++) Host.Frame();
    Flush();
    Console.WriteLine(Status());
}
Flush();

// What the screen shows.
static string Status()
{
    string status = $"t={Time.time:F2} {SceneManager.GetActiveScene().name}";
    PlayerControllerTemporary sub = GameObject.FindObjectOfType<PlayerControllerTemporary>();
    if (sub == null) return status;
    FieldOfView fov = sub.GetComponent<FieldOfView>();
    LineRenderer laser = sub.GetComponent<LineRenderer>();
    status += $" | sub {sub.transform.position} heading {sub.transform.eulerAngles.y:F0} speed {sub.GetComponent<Rigidbody>().velocity.magnitude:F2} health {sub.health}"
        + $" | weapon {(sub.missile == sub.empPrefab ? "EMP" : "Sonar")} | camera {Camera.main.transform.position.y:F2}"
        + $" | laser {(laser.enabled ? laser.positions[1].ToString() : "off")}"
        + $" | pulse {fov.viewRadius:F2} sees [{string.Join(", ", fov.visibleTargets.Select(t => t.gameObject.name))}]";
    // The prefabs were taken out of Host.objects, so only live clones are listed.
    foreach (GameObject missile in GameObject.FindGameObjectsWithTag("Missile"))
        status += $" | {missile.name} {missile.transform.position} pulse {missile.GetComponent<FieldOfView>().viewRadius:F2}";
    // Where(m => m) uses Object's bool conversion to drop the objects that have no Mine.
    foreach (Mine mine in Host.objects.Select(o => o.GetComponent<Mine>()).Where(m => m))
        status += $" | {mine.gameObject.name} {(mine.isActive ? "active" : "disabled")}";
    return status;
}
