// Stand-in for the game: its mod start, the player and tongue, the room, camera and HUD, its input,
// the hook classes On.*, the options menu (Menu.Remix.MixedUI) and the input library Rewired.
// Plain state that the host's part sets; nothing of the game's physics or drawing.
using System;
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

public class RainWorld
{
    public void OnModsInit()
    {
        On.RainWorld.OnModsInit?.Invoke(self => { }, this);
    }
}

public static class ModManager
{
    // More Slugcats is on.
    public static bool MSC;
}

public static class Futile
{
    // The pointer's screen position.
    public static Vector2 mousePosition;
}

public static class RWInput
{
    // Each player's most recent controller and held movement, set by the host's part.
    public static readonly Rewired.Controller[] recentControllers = new Rewired.Controller[4];
    public static readonly Player.InputPackage[] inputs = new Player.InputPackage[4];

    public static Rewired.Controller PlayerRecentController(int playerNumber) => recentControllers[playerNumber];

    public static Player.InputPackage PlayerInput(int playerNumber, RainWorld rainWorld) => inputs[playerNumber];
}

public static class MachineConnector
{
    // Options menus by mod id, for the game's menu to open.
    public static readonly Dictionary<string, OptionInterface> registeredOIs = [];

    public static void SetRegisteredOI(string modId, OptionInterface oi) => registeredOIs[modId] = oi;
}

public class RainWorldGame
{
    public RainWorld rainWorld;
    public RoomCamera[] cameras;
    public ArenaGameSession GetArenaGameSession;

    public bool IsArenaSession => GetArenaGameSession != null;
}

public class ArenaGameSession
{
    // Set in a challenge arena.
    public object chMeta;
}

public class World
{
    public RainWorldGame game;
}

public class Room
{
    public World world;
    public RainWorldGame game;
}

public class RoomCamera
{
    public Vector2 pos;
    public HUD hud = new();
}

public class HUD
{
    public TextPrompt textPrompt = new();
}

public class TextPrompt
{
    public string lastMessage;

    public void AddMessage(string text, int wait, int time, bool darken, bool hideHud)
    {
        lastMessage = text;
        Console.WriteLine("HUD: " + text);
    }
}

public class PlayerState
{
    public int playerNumber;
}

public class Player
{
    public PlayerState playerState = new();
    public Room room;
    public string SlugCatClass;
    public Tongue tongue;
    public Vector2 MapOwnerInRoomPosition;
    public bool Consious = true;
    public BodyModeIndex bodyMode;
    public AnimationIndex animation;
    public bool corridorDrop;
    public bool monkAscension;

    public enum BodyModeIndex
    {
        Default,
        CorridorClimb,
        ClimbIntoShortCut,
        WallClimb,
        Swimming
    }

    public enum AnimationIndex
    {
        None,
        VineGrab,
        ZeroGPoleGrab
    }

    public struct InputPackage
    {
        public int x;
        public int y;
    }

    public void Update(bool eu)
    {
        On.Player.Update?.Invoke((self, e) => { }, this, eu);
    }

    public bool SaintTongueCheck()
    {
        On.Player.orig_SaintTongueCheck orig = self => self.Consious && self.tongue.mode == Tongue.Mode.Retracted;
        return On.Player.SaintTongueCheck is { } hook ? hook(orig, this) : orig(this);
    }

    public class Tongue(Player player)
    {
        public readonly Player player = player;
        public Mode mode;
        // The direction of the last shot.
        public Vector2 direction;

        public enum Mode
        {
            Retracted,
            ShootingOut
        }

        public void Shoot(Vector2 dir)
        {
            On.Player.Tongue.orig_Shoot orig = (self, d) =>
            {
                self.mode = Mode.ShootingOut;
                self.direction = d;
            };
            (On.Player.Tongue.Shoot ?? ((o, self, d) => o(self, d)))(orig, this, dir);
        }
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public const string Saint = "Saint";
        }
    }
}

// The hook classes: plain delegate fields, so the host's part can count and clear the hooks.
namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static hook_OnModsInit OnModsInit;
    }

    public static class Player
    {
        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static hook_Update Update;

        public delegate bool orig_SaintTongueCheck(global::Player self);
        public delegate bool hook_SaintTongueCheck(orig_SaintTongueCheck orig, global::Player self);
        /// <summary>
        /// The real On.Player.SaintTongueCheck is a MonoMod event whose hooks chain, each one
        /// receiving the next as orig. In this stub a combined delegate calls every hook with the
        /// same orig and returns only the last result.
        /// </summary>
        public static hook_SaintTongueCheck SaintTongueCheck;

        public static class Tongue
        {
            public delegate void orig_Shoot(global::Player.Tongue self, Vector2 dir);
            public delegate void hook_Shoot(orig_Shoot orig, global::Player.Tongue self, Vector2 dir);
            public static hook_Shoot Shoot;
        }
    }
}

namespace Menu.Remix.MixedUI
{
    public abstract class OptionInterface
    {
        public readonly ConfigHolder config = new();
        public OpTab[] Tabs;

        public abstract void Initialize();

        public abstract void Update();
    }

    public class ConfigHolder
    {
        public Configurable<T> Bind<T>(string key, T defaultValue, ValueTypes.ConfigAcceptableRange<T> accept = null)
        {
            if (accept?.IsValid(defaultValue) == false)
            {
                throw new ArgumentOutOfRangeException(key);
            }
            return new Configurable<T> { Value = defaultValue };
        }
    }

    public class Configurable<T>
    {
        public T Value;
    }

    public class OpTab
    {
        public readonly List<UIelement> items = [];

        public OpTab(OptionInterface owner, string name)
        {
        }

        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public abstract class UIelement
    {
        public bool visible = true;

        public void Show() => visible = true;

        public void Hide() => visible = false;
    }

    public class OpLabel : UIelement
    {
        public readonly string text;
        public Color color;

        public OpLabel(float x, float y, string text, bool bigText)
        {
            this.text = text;
        }
    }

    public class OpCheckBox : UIelement
    {
        private readonly Configurable<bool> config;

        public OpCheckBox(Configurable<bool> config, float x, float y)
        {
            this.config = config;
        }

        public bool GetValueBool() => config.Value;

        // A click ticks or unticks the box, and the menu applies it to its Configurable.
        public void Click() => config.Value = !config.Value;
    }
}

// Holds the range type, in the namespace that STIADOptions imports.
namespace Menu.Remix.MixedUI.ValueTypes
{
    public class ConfigAcceptableRange<T>(T min, T max)
    {
        public bool IsValid(T value) => Comparer<T>.Default.Compare(min, value) <= 0 && Comparer<T>.Default.Compare(value, max) <= 0;
    }
}

namespace Rewired
{
    public abstract class Controller
    {
    }

    public class Keyboard : Controller
    {
    }

    public class Joystick : Controller
    {
    }
}
