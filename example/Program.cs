// Plays the plugin's host: loads STIAD as the mod loader and the engine do, starts the game's mods,
// opens the options menu, then runs one frame of the Saint per line of standard input.
using System.Globalization;
using System.Reflection;
using Menu.Remix.MixedUI;
using UnityEngine;

var plugin = new stiadMod.STIAD();
// OnEnable is not public, so it is called through reflection. It must run before OnModsInit, which
// only invokes hooks that are already set.
typeof(stiadMod.STIAD).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(plugin, null);
var rainWorld = new RainWorld();
rainWorld.OnModsInit();
// Throws KeyNotFoundException if the plugin's mod init registered no menu under this id.
var menu = MachineConnector.registeredOIs["alvidor.stiad"];
// Builds Tabs, which the tick word and the label listing both index into.
menu.Initialize();

ModManager.MSC = true;
var game = new RainWorldGame { rainWorld = rainWorld, cameras = [new RoomCamera { pos = new Vector2(100, 50) }] };
var saint = new Player
{
    SlugCatClass = MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint,
    MapOwnerInRoomPosition = new Vector2(300, 200),
    room = new Room { game = game, world = new World { game = game } }
};
// The tongue takes the finished player, so it is set after the initializer.
saint.tongue = new Player.Tongue(saint);

string line;
while ((line = Console.ReadLine()) != null)
{
    // The words of a line set the state of that frame only.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    // Every value a word can set is reset first, so a blank line is a frame with no input on a
    // keyboard.
    ImprovedInput.PlayerKeybind.heldKeys.Clear();
    Input.mouseButtons[0] = Input.mouseButtons[1] = false;
    Futile.mousePosition = Vector2.zero;
    RWInput.recentControllers[0] = new Rewired.Keyboard();
    RWInput.inputs[0] = new Player.InputPackage();
    saint.bodyMode = Player.BodyModeIndex.Default;
    Vector2? jump = null;
    var ticked = false;
    for (var i = 0; i < words.Length; i++)
    {
        switch (words[i])
        {
            case "alt": ImprovedInput.PlayerKeybind.heldKeys.Add(KeyCode.LeftAlt); break;
            case "pad": RWInput.recentControllers[0] = new Rewired.Joystick(); break;
            // Words that take numbers consume them with ++i, so "move 1 -1 left" gives x 1, y -1
            // and then the left button. The cast truncates, so "move 0.9 0" gives x 0. A missing
            // number throws IndexOutOfRangeException, and an unknown word is ignored.
            case "move": RWInput.inputs[0] = new Player.InputPackage { x = (int)Number(++i), y = (int)Number(++i) }; break;
            case "mouse": Futile.mousePosition = new Vector2(Number(++i), Number(++i)); break;
            case "left": Input.mouseButtons[0] = true; break;
            case "right": Input.mouseButtons[1] = true; break;
            case "swim": saint.bodyMode = Player.BodyModeIndex.Swimming; break;
            // The index must name an OpCheckBox in the first tab, or the cast throws.
            case "tick": ((OpCheckBox)menu.Tabs[0].items[(int)Number(++i)]).Click(); ticked = true; break;
            case "jump": jump = new Vector2(Number(++i), Number(++i)); break;
        }
    }

    // Runs before the labels are read, so their visibility reflects this frame's clicks.
    menu.Update();
    if (ticked)
    {
        var shown = menu.Tabs[0].items.OfType<OpLabel>().Where(label => label.visible).Select(label => label.text);
        Console.WriteLine("menu: " + string.Join(" / ", shown));
    }

    // The tongue is set retracted before the update, so any other mode afterwards means a shot in
    // this frame, either from the update's hooks or from jump.
    saint.tongue.mode = Player.Tongue.Mode.Retracted;
    saint.Update(false);
    // jump runs the tongue check first and shoots only if the check passes.
    if (jump is { } direction)
    {
        var passes = saint.SaintTongueCheck();
        Console.WriteLine("check: " + (passes ? "passes" : "fails"));
        if (passes)
        {
            saint.tongue.Shoot(direction);
        }
    }

    if (saint.tongue.mode != Player.Tongue.Mode.Retracted)
    {
        Console.WriteLine("shot towards " + saint.tongue.direction);
    }
}
