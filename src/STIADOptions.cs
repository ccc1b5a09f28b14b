/*
 * Defines the mod's saved settings and the options page that edits them. The constructor binds
 * each Configurable to a key and default, and Initialize builds one tab from a fixed array of
 * labels and checkboxes. Update then shows or hides entries of that array by position, according
 * to the checkboxes' current values, while STIAD reads the Configurable values during play.
 */
using Menu.Remix.MixedUI;
using UnityEngine;
using Menu.Remix.MixedUI.ValueTypes;
using BepInEx.Logging;

namespace stiadMod;

public class STIADOptions : OptionInterface
{
	private readonly ManualLogSource Logger;
    public readonly Configurable<bool> SkipTongueCheck;
    public readonly Configurable<bool> UseMouseButtonToStickOutTongue;
    public readonly Configurable<bool> UseMoveingKeyToSpitOutTongueInEightDirections;
    public readonly Configurable<bool> Fairness;
    public readonly Configurable<bool> IsLeftButton;
    public readonly Configurable<float> SaintTonguiMaxLength;
    /// <summary>
    /// Update addresses entries by index: [2] skip checkbox, [3] its warning, [5] mouse checkbox,
    /// [6] and [7] left and right button labels, [8] left-button checkbox, so reordering breaks it.
    /// </summary>
    UIelement[] UIArrPlayerOptions;

    public STIADOptions(STIAD modInstance, ManualLogSource loggerSource)
	{
		Logger = loggerSource;
        // Each value is stored under its key with the given default; STIAD reads SkipTongueCheck,
        // UseMouseButtonToStickOutTongue, IsLeftButton and the eight-direction option.
        SkipTongueCheck = config.Bind("SkipTongueCheck", false);
        UseMouseButtonToStickOutTongue = config.Bind("UseMouseButtonToStickOutTongue", true);
        // Accepted only between 170 and 500, defaulting to 170.
        SaintTonguiMaxLength = config.Bind("SaintTonguiMaxLength", 170f, new ConfigAcceptableRange<float>(170f, 500f));
        Fairness = config.Bind("Fairness", false);
        // Also decides in Tongue_Shoot whether keyboard movement keys supply the tongue direction.
        UseMoveingKeyToSpitOutTongueInEightDirections = config.Bind<bool>("UseMoveingKeyToSpitOutTongueInEightDirections", true);
        IsLeftButton = config.Bind<bool>("IsLeftButton", true);
    }

	/// <summary>
	/// Update indexes UIArrPlayerOptions, so it depends on this having filled the array.
	/// </summary>
	public override void Initialize()
	{
		OpTab PlayerConfig = new OpTab(this, "Options");
		Tabs = new[]{PlayerConfig};


        // Player related
        this.UIArrPlayerOptions =
        [
            new OpLabel(10f, 550f, "选项 | Options", true),

            new OpLabel(10f, 520f, "跳过圣徒吐舌状态检查 | Skip saint tongue status check", false),
            new OpCheckBox(this.SkipTongueCheck, 10f, 490f),
            new OpLabel(10f, 460f, "注意 这可能会引发一系列问题 | Note: this may cause a series of problems.", false) {color = new Color(0.2f, 0.5f, 0.8f) },

            new OpLabel(10f, 430f, "鼠标按键吐舌 | Mouse button controls tongue sticking out", false),
            new OpCheckBox(this.UseMouseButtonToStickOutTongue, 10f, 400f),
            new OpLabel(340f, 400f, "左键 | Mouse Left Button", false),
            new OpLabel(340f, 400f, "右键 | Mouse Right Button", false),
            new OpCheckBox(this.IsLeftButton, 300f, 400f),

            new OpLabel(10f, 370f, "使用移动键八向吐舌 | Use the moving key to spit out the tongue in eight directions.", false),
            new OpCheckBox(this.UseMoveingKeyToSpitOutTongueInEightDirections, 10f, 340f)
        ];
            
        // Added in array order; visibility is then set by Update.
        PlayerConfig.AddItems(this.UIArrPlayerOptions);

	}


    /// <summary>
    /// Reads the checkboxes' current values, so dependent controls react as soon as a box is
    /// toggled.
    /// </summary>
    public override void Update()
    {
        // The warning is visible only while the skip-check box is ticked.
        if (((OpCheckBox)this.UIArrPlayerOptions[2]).GetValueBool())
        {
            this.UIArrPlayerOptions[3].Show();
        }
        else
        {
            this.UIArrPlayerOptions[3].Hide();
        }

        // With mouse shooting off, the button choice and both labels are hidden; with it on,
        // exactly one label is shown, left when [8] is ticked.
        if (((OpCheckBox)this.UIArrPlayerOptions[5]).GetValueBool())
        {
            this.UIArrPlayerOptions[8].Show();

            if (((OpCheckBox)this.UIArrPlayerOptions[8]).GetValueBool())
            {
                this.UIArrPlayerOptions[6].Show();
                this.UIArrPlayerOptions[7].Hide();
            }
            else
            {
                this.UIArrPlayerOptions[6].Hide();
                this.UIArrPlayerOptions[7].Show();
            }
        }
        else
        {
            this.UIArrPlayerOptions[8].Hide();
            this.UIArrPlayerOptions[6].Hide();
            this.UIArrPlayerOptions[7].Hide();
        }
    }
}
