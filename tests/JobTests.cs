/*
 * Tests the plugin against the stubbed game after loading it as the host does. The constructor
 * clears every static hook field and all input state. It then calls the non-public OnEnable and
 * fires OnModsInit, and builds a Saint in a room with one camera. Frame sets the tongue retracted
 * and runs Player.Update, so any other mode afterwards means the hooked update shot. GameShot
 * calls Tongue.Shoot as the game would, so the hook can rewrite the direction. Each test sets the
 * static inputs, then reads useSTIAD, the HUD message or the tongue's direction.
 */
using System.Reflection;
using ImprovedInput;
using Menu.Remix.MixedUI;
using UnityEngine;
using Xunit;

// The host's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace stiadMod.Tests;

// Loads the plugin as the host does, with a Saint at (300, 200) and the camera at (100, 50).
public class JobTests
{
    private static readonly Vector2 Up = new(0, 1);
    private readonly STIAD plugin = new();
    private readonly STIADOptions menu;
    private readonly Player saint;

    public JobTests()
    {
        // The hooks are static fields, so without clearing them each new test's OnEnable would
        // stack its hooks on the previous test's, and the Assert.Single counts would fail.
        On.Player.Update = null;
        On.Player.SaintTongueCheck = null;
        On.Player.Tongue.Shoot = null;
        On.RainWorld.OnModsInit = null;
        PlayerKeybind.heldKeys.Clear();
        Input.mouseButtons[0] = Input.mouseButtons[1] = false;
        Futile.mousePosition = Vector2.zero;
        RWInput.recentControllers[0] = new Rewired.Keyboard();
        RWInput.inputs[0] = default;
        ModManager.MSC = false;

        typeof(STIAD).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(plugin, null);
        new RainWorld().OnModsInit();
        // The cast exposes the Configurables that the tests change directly.
        menu = (STIADOptions)MachineConnector.registeredOIs["alvidor.stiad"];
        var game = new RainWorldGame { rainWorld = new RainWorld(), cameras = [new RoomCamera { pos = new Vector2(100, 50) }] };
        saint = new Player
        {
            SlugCatClass = MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint,
            MapOwnerInRoomPosition = new Vector2(300, 200),
            room = new Room { game = game, world = new World { game = game } }
        };
        saint.tongue = new Player.Tongue(saint);
    }

    // One frame of the Saint; returns the direction of a tongue shot in it, if any.
    private Vector2? Frame()
    {
        saint.tongue.mode = Player.Tongue.Mode.Retracted;
        saint.Update(false);
        return saint.tongue.mode == Player.Tongue.Mode.Retracted ? null : saint.tongue.direction;
    }

    // The game's own tongue shot in a direction; returns the direction the tongue got.
    private Vector2 GameShot(Vector2 dir)
    {
        saint.tongue.Shoot(dir);
        return saint.tongue.direction;
    }

    private static Player.InputPackage Move(int x, int y) => new() { x = x, y = y };

    [Fact]
    public void LoadHooksOnceAndRegistersKeybindAndMenu()
    {
        var keybind = STIAD.FastChangeMode;
        // A second mod init must neither add hooks again nor replace the registered keybind.
        new RainWorld().OnModsInit();

        Assert.Single(On.Player.Update.GetInvocationList());
        Assert.Single(On.Player.SaintTongueCheck.GetInvocationList());
        Assert.Single(On.Player.Tongue.Shoot.GetInvocationList());
        Assert.Same(keybind, STIAD.FastChangeMode);
        // Holding JoystickButton11 through one frame turns useSTIAD from its starting true to
        // false.
        PlayerKeybind.heldKeys.Add(KeyCode.JoystickButton11);
        Frame();
        Assert.False(plugin.useSTIAD);
    }

    [Fact]
    public void QuickSwitchFlipsOncePerPressAndOffKeepsGameDirection()
    {
        RWInput.inputs[0] = Move(1, 0);
        GameShot(Up);
        // A second Saint's frame doesn't reset the held key.
        var other = new Player { SlugCatClass = saint.SlugCatClass, playerState = new PlayerState { playerNumber = 1 }, room = saint.room };
        PlayerKeybind.heldKeys.Add(KeyCode.LeftAlt);
        Frame();
        other.Update(false);
        Frame();
        Assert.False(plugin.useSTIAD);
        // Only the end of the message is checked.
        Assert.EndsWith("mode is off", saint.room.game.cameras[0].hud.textPrompt.lastMessage);

        // With the mode off, the mouse does not shoot. The game's direction also stays Up although
        // movement (1, 0) is still held.
        Input.mouseButtons[0] = true;
        Assert.Null(Frame());
        Assert.Equal(Up, GameShot(Up));
    }

    [Fact]
    public void MouseShootsTowardsPointerOncePerPressWithTheChosenButton()
    {
        Futile.mousePosition = new Vector2(400, 150);
        Input.mouseButtons[0] = true;
        RWInput.inputs[0] = Move(0, 1);
        // The pointer (400, 150) plus the camera (100, 50) is (500, 200) in the room. Minus the
        // Saint at (300, 200) that is (200, 0), which normalizes to (1, 0). The held movement (0,
        // 1) is not used.
        Assert.Equal(new Vector2(1, 0), Frame());
        // The button is still held, so there is no second shot until it is released.
        Assert.Null(Frame());

        // The keys held with the button were not read, so no direction is reused.
        Input.mouseButtons[0] = false;
        RWInput.inputs[0] = default;
        Frame();
        // The mouse shot stored no movement direction, so the game's (-1, 0) stands.
        Assert.Equal(new Vector2(-1, 0), GameShot(new Vector2(-1, 0)));

        // With "Left" unticked only the right button shoots.
        menu.IsLeftButton.Value = false;
        Input.mouseButtons[0] = true;
        Assert.Null(Frame());
        Input.mouseButtons[0] = false;
        Input.mouseButtons[1] = true;
        Assert.NotNull(Frame());
    }

    [Fact]
    public void MovementGivesDirectionIdleReusesItAndTheOptionTurnsItOff()
    {
        // No movement has been seen yet, so the game's direction is kept.
        Assert.Equal(Up, GameShot(Up));
        RWInput.inputs[0] = Move(1, 1);
        // (0.7071, 0.7071), because the unit vector replaces the game's direction.
        var diagonal = new Vector2(1, 1).normalized;
        Assert.Equal(diagonal, GameShot(Up));
        RWInput.inputs[0] = default;
        // No movement now, so the last movement direction is reused.
        Assert.Equal(diagonal, GameShot(Up));
        // A stick gives a direction the same way as keys.
        RWInput.recentControllers[0] = new Rewired.Joystick();
        RWInput.inputs[0] = Move(-1, 0);
        Assert.Equal(new Vector2(-1, 0), GameShot(Up));

        // The movement option unticked leaves the game's direction, for the stick as for keys.
        menu.UseMoveingKeyToSpitOutTongueInEightDirections.Value = false;
        Assert.Equal(Up, GameShot(Up));
        RWInput.recentControllers[0] = new Rewired.Keyboard();
        Assert.Equal(Up, GameShot(Up));
    }

    [Fact]
    public void TongueCheckFailsInEachBlockedStateUnlessSkipped()
    {
        Action<Player>[] blocks =
        [
            p => p.Consious = false,
            p => p.SlugCatClass = "White",
            p => p.tongue.mode = Player.Tongue.Mode.ShootingOut,
            p => p.bodyMode = Player.BodyModeIndex.CorridorClimb,
            p => p.bodyMode = Player.BodyModeIndex.ClimbIntoShortCut,
            p => p.bodyMode = Player.BodyModeIndex.WallClimb,
            p => p.bodyMode = Player.BodyModeIndex.Swimming,
            p => p.animation = Player.AnimationIndex.VineGrab,
            p => p.animation = Player.AnimationIndex.ZeroGPoleGrab,
            p => p.corridorDrop = true,
            p => p.monkAscension = true
        ];
        // The unblocked Saint passes before any block is tried.
        Assert.True(saint.SaintTongueCheck());
        foreach (var block in blocks)
        {
            // A fresh player for each block, so only one state is blocked at a time.
            var player = new Player { SlugCatClass = saint.SlugCatClass };
            player.tongue = new Player.Tongue(player);
            block(player);
            // The check fails in the blocked state, and ticking SkipTongueCheck makes the same
            // player pass.
            menu.SkipTongueCheck.Value = false;
            Assert.False(player.SaintTongueCheck());
            menu.SkipTongueCheck.Value = true;
            Assert.True(player.SaintTongueCheck());
        }
    }

    [Fact]
    public void MenuShowsWarningAndButtonLabelsByTheirBoxes()
    {
        menu.Initialize();
        var items = menu.Tabs.Single().items;
        // menu.Update recomputes visibility from the boxes before each read.
        bool[] Shown()
        {
            menu.Update();
            return [items[3].visible, items[6].visible, items[7].visible, items[8].visible];
        }

        // Box 2 shows label 3. Box 8 swaps labels 6 and 7. Box 5, once clicked, hides labels 6 and
        // 7 and box 8.
        Assert.Equal([false, true, false, true], Shown());
        ((OpCheckBox)items[2]).Click();
        ((OpCheckBox)items[8]).Click();
        Assert.Equal([true, false, true, true], Shown());
        ((OpCheckBox)items[5]).Click();
        Assert.Equal([true, false, false, false], Shown());
    }

    [Fact]
    public void ChallengeArenaReadsInputAsPlayerZero()
    {
        ModManager.MSC = true;
        // A set chMeta makes this a challenge arena.
        saint.room.game.GetArenaGameSession = new ArenaGameSession { chMeta = new object() };
        saint.playerState.playerNumber = 2;
        RWInput.inputs[0] = Move(1, 0);
        // inputs[2] is empty, so the result (1, 0) can only come from slot 0.
        Assert.Equal(new Vector2(1, 0), GameShot(Up));
    }

    [Fact]
    public void FrameHookLeavesOtherSlugcatsAlone()
    {
        // Not a Saint, so neither the held key nor the button has any effect.
        saint.SlugCatClass = "White";
        PlayerKeybind.heldKeys.Add(KeyCode.LeftAlt);
        Input.mouseButtons[0] = true;
        Assert.Null(Frame());
        Assert.True(plugin.useSTIAD);
    }
}
