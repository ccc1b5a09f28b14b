/*
 * Lets the Saint's tongue be shot toward the mouse cursor or along movement input instead of only
 * the game's default direction. Each frame, Player_Update handles the mode toggle key and mouse
 * clicks. A click's direction is stored in mouseDir and Shoot is called directly. Tongue_Shoot
 * then records movement input in moveDir, and VectorDecision picks the final direction from those
 * two fields. The hooks and keybind are installed from RainWorldOnOnModsInit, which OnEnable
 * subscribes, and useSTIAD, moveDir and mouseDir are single fields shared by every player.
 */
using System;
using BepInEx;
using UnityEngine;
using BepInEx.Logging;

namespace stiadMod;

[BepInPlugin("alvidor.stiad", "Saint Tongues In All Directions", "0.1.6")]
public class STIAD : BaseUnityPlugin
{
    /// <summary>
    /// Single switch for all players; when false, Player_Update fires no mouse shots and
    /// VectorDecision passes the game's direction through unchanged.
    /// </summary>
    public bool useSTIAD = true;
    /// <summary>
    /// Toggle key state from the previous frame, indexed by player number, so a held key flips the
    /// mode only once.
    /// </summary>
    private bool[] wasKeyPressedLastFrame = new bool[4];
    /// <summary>
    /// Whether the chosen mouse button was down on the previous update; it also stops keyboard
    /// movement from overriding a mouse shot in Tongue_Shoot.
    /// </summary>
    private bool wasMousePressedLastFrame = false;
    /// <summary>
    /// Last non-zero movement direction seen in Tongue_Shoot; nothing clears it, so it keeps the
    /// old direction after the keys or stick are released.
    /// </summary>
    Vector2 moveDir = new Vector2();
    /// <summary>
    /// Non-zero only between a mouse shot in Player_Update and the reset that follows it in the
    /// same call.
    /// </summary>
    Vector2 mouseDir = new Vector2();
    public static ImprovedInput.PlayerKeybind FastChangeMode;

    public STIAD()
    {
        try
        {
            Options = new STIADOptions(this, Logger); // Initiate the mod's options menu.
        }
        catch (Exception ex)
        {
            Logger.LogError(ex); // If an exception occurs during options initiation, we log the exception to the Unity log.
        }
    }

    /// <summary>
    /// Only subscribes to mod init; the other hooks are added there, after the original OnModsInit
    /// has run.
    /// </summary>
    private void OnEnable()
    {
        On.RainWorld.OnModsInit += RainWorldOnOnModsInit;
    }

    private STIADOptions Options;
    private bool IsInit;
    private void Tongue_Shoot(On.Player.Tongue.orig_Shoot orig, Player.Tongue self, Vector2 dir)
    {
        if (useSTIAD)
        {
            // Arena sessions with a non-null chMeta read input from player 0 whatever the tongue
            // owner's number is, matching Player_Update.
            int playerNumber = self.player.playerState.playerNumber;
            if (ModManager.MSC && self.player.room.world.game.IsArenaSession && self.player.room.world.game.GetArenaGameSession.chMeta != null)
            {
                playerNumber = 0;
            }
            Rewired.Controller controller = RWInput.PlayerRecentController(playerNumber);
            Debug.Log(controller);
            // Keyboard movement counts only with the eight-direction option on and no mouse shot
            // under way; a joystick always supplies its direction.
            if (
                    (
                        controller is Rewired.Keyboard && Options.UseMoveingKeyToSpitOutTongueInEightDirections.Value
                        && !wasMousePressedLastFrame)
                    ||
                    controller is Rewired.Joystick
                )
            {

                var input = RWInput.PlayerInput(playerNumber, self.player.room.world.game.rainWorld);
                // Neutral input leaves moveDir unchanged; x=1, y=1 normalizes to about (0.707,
                // 0.707).
                if (input.x != 0 || input.y != 0)
                {
                    moveDir = new Vector2(input.x, input.y).normalized;
                }
            }

        }
        // Also reached with useSTIAD off, where VectorDecision returns dir as is.
        Vector2 direction = VectorDecision(dir);
        Debug.Log("dir:"+direction.ToString());
        orig(self, direction);
    }

    /// <summary>
    /// The mouse wins whenever mouseDir is non-zero. With mouseDir zero and moveDir (0, 1), the
    /// result is (0, 1) if the eight-direction option is on, otherwise the game's dir.
    /// </summary>
    private Vector2 VectorDecision(Vector2 dir)
    {
        if (!useSTIAD)
        {
            return dir;
        }
        Vector2 direction;
        if (moveDir == Vector2.zero)
        {
            direction = mouseDir;
            Debug.Log("moveDir is zero, return mouseDir");
        }
        else if (mouseDir == Vector2.zero)
        {
           direction = moveDir;
           Debug.Log("mouseDir is zero, return moveDir");
            if (!Options.UseMoveingKeyToSpitOutTongueInEightDirections.Value)
            {
                direction = dir;
            }
        }
        else
        {
            direction = mouseDir;
            Debug.Log("mouseDir and moveDir are zero, return mouseDir");
        }
        // Covers both stored directions being zero, such as before any movement input and outside
        // a mouse shot.
        if (direction == Vector2.zero)
        {
                direction = dir;
        }
        return direction;
    }

    /// <summary>
    /// Replaces the game's check without calling it: always true with SkipTongueCheck on, otherwise
    /// it evaluates the conditions below itself.
    /// </summary>
    private bool Player_SaintTongueCheck(On.Player.orig_SaintTongueCheck orig, Player self)
    {
        if (Options.SkipTongueCheck.Value)
        {
            return true;
        }
        // Requires a conscious Saint with a retracted tongue that is not corridor-climbing or
        // dropping, entering a shortcut, wall-climbing, swimming, on a vine or zero-g pole, or in
        // monk ascension.
        return self.Consious && self.SlugCatClass == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint && self.tongue.mode == Player.Tongue.Mode.Retracted && self.bodyMode != Player.BodyModeIndex.CorridorClimb && !self.corridorDrop && self.bodyMode != Player.BodyModeIndex.ClimbIntoShortCut && self.bodyMode != Player.BodyModeIndex.WallClimb && self.bodyMode != Player.BodyModeIndex.Swimming && self.animation != Player.AnimationIndex.VineGrab && self.animation != Player.AnimationIndex.ZeroGPoleGrab && !self.monkAscension;
    }

    private void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
    {
        if (self.SlugCatClass == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint)
        {
            int playerNumber = self.playerState.playerNumber;
            if (ModManager.MSC && self.room.world.game.IsArenaSession &&
                self.room.world.game.GetArenaGameSession.chMeta != null)
            {
                playerNumber = 0;
            }

            // Rising-edge test: the mode flips only on the frame the key goes down, and a notice
            // then appears on the first camera's HUD.
            if (FastChangeMode.CheckRawPressed(playerNumber) && !wasKeyPressedLastFrame[playerNumber])
            {
                useSTIAD = !useSTIAD;
            
                self.room.game.cameras[0].hud.textPrompt.AddMessage(useSTIAD ? "圣徒吐舌全向模式开启 | Saint Tongue omnidirectional mode is on" : "圣徒吐舌全向模式关闭 | Saint Tongue omnidirectional mode is off", 10, 10, false, true);
            }

            wasKeyPressedLastFrame[playerNumber] = FastChangeMode.CheckRawPressed(playerNumber);

            if (useSTIAD && !wasMousePressedLastFrame)
            {
                if (Options.UseMouseButtonToStickOutTongue.Value)
                {
                    Vector2 screenPos = new Vector2(Futile.mousePosition.x, Futile.mousePosition.y);
                    // Zero when there are no cameras, so worldPos is then the raw screen position.
                    Vector2 cameraPos = (self.room.game.cameras != null && self.room.game.cameras.Length > 0)
                                        ? self.room.game.cameras[0].pos
                                        : Vector2.zero;

                    // Mouse at (600, 300) with the camera at (1000, 200) maps to (1600, 500); a
                    // player at (1500, 500) then gets mouseDir (1, 0).
                    Vector2 worldPos = screenPos + cameraPos;
                    
                    if ((Options.IsLeftButton.Value && Input.GetMouseButton(0)) ||
                        (!Options.IsLeftButton.Value && Input.GetMouseButton(1)))
                    {
                        int whichButton = Options.IsLeftButton.Value ? 0 : 1;

                        // A held button fires once per press, since wasMousePressedLastFrame stays
                        // true until release.
                        if (Input.GetMouseButton(whichButton) && !wasMousePressedLastFrame)
                        {
                            // Set before Shoot so Tongue_Shoot ignores keyboard movement for this
                            // shot.
                            wasMousePressedLastFrame = true;
                            // mouseDir is set before Shoot so the Tongue_Shoot hook sees it inside
                            // VectorDecision.
                            mouseDir = (worldPos - self.MapOwnerInRoomPosition).normalized;
                            self.tongue.Shoot(mouseDir);
                        }
                    }

                }
            }
            // Recorded every frame, even with the mode or mouse option off, so turning them on
            // while the button is held does not fire at once.
            wasMousePressedLastFrame = Input.GetMouseButton(Options.IsLeftButton.Value ? 0 : 1);
            // Cleared before orig runs, so shots the game makes during its own update use moveDir
            // or dir, not this click.
            mouseDir = Vector2.zero;

        }
        orig(self, eu);
    }

    private void RainWorldOnOnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        orig(self);
        // Hooks and keybind register at most once even if this handler runs again; IsInit is set
        // first, so a failure partway is not retried.
        if (IsInit) return;

        try
        {
            IsInit = true;
            On.Player.Tongue.Shoot += Tongue_Shoot;
            On.Player.SaintTongueCheck += Player_SaintTongueCheck;
            On.Player.Update += Player_Update;
            // Default keys are left Alt and joystick button 11; Player_Update polls the returned
            // keybind.
            FastChangeMode = ImprovedInput.PlayerKeybind.Register(
                "alvidor.stiad",
                "Saint Tongues In All Directions",
                "Quickly switch modes | 快速切换模式",
                KeyCode.LeftAlt, KeyCode.JoystickButton11);
            // Attaches the options built in the constructor as this mod's options menu.
            MachineConnector.SetRegisteredOI("alvidor.stiad", Options);
        }
        catch (Exception e)
        {
            Logger.LogError(e);
        }
    }


}
