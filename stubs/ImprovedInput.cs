// Stand-in for the input-settings mod: a keybind reads as pressed while its key or button is held.
using System.Collections.Generic;
using UnityEngine;

namespace ImprovedInput;

public class PlayerKeybind
{
    // Keys and buttons held now, set by the host's part each frame.
    public static readonly HashSet<KeyCode> heldKeys = [];

    private readonly KeyCode keyboard;
    private readonly KeyCode gamepad;

    private PlayerKeybind(KeyCode keyboard, KeyCode gamepad)
    {
        this.keyboard = keyboard;
        this.gamepad = gamepad;
    }

    public static PlayerKeybind Register(string id, string modName, string name, KeyCode keyboardPreset, KeyCode gamepadPreset)
    {
        return new PlayerKeybind(keyboardPreset, gamepadPreset);
    }

    // Only a player with a controller holds keys.
    public bool CheckRawPressed(int playerNumber)
    {
        return RWInput.PlayerRecentController(playerNumber) != null && (heldKeys.Contains(keyboard) || heldKeys.Contains(gamepad));
    }
}
