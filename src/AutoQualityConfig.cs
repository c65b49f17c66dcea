/*
 * Every 15 seconds, lowers Unity's quality level when the frame rate is under targetFPS, or raises
 * it when upgrades are allowed and the rate tops upgradeFPSSwitch; rates in between leave quality
 * alone.
 */
using UnityEngine;

public class AutoQualityConfig : FPSCounter
{
    public int targetFPS = 30;
    public bool allowGraphicsUpgrade = true;
    public int upgradeFPSSwitch = 120;

    bool allowAntiAliasChanges = true;

    public override void Start()
    {
        Frequency = 15.0f;
        base.Start();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (FramesPerSec < this.targetFPS)
        {
            // AllowAntiAliasChanges is passed as Unity's applyExpensiveChanges flag, both here and
            // when raising the level.
            QualitySettings.DecreaseLevel(AllowAntiAliasChanges);
        }
        else if (this.allowGraphicsUpgrade && FramesPerSec > this.upgradeFPSSwitch)
        {
            QualitySettings.IncreaseLevel(AllowAntiAliasChanges);
        }
    }

    public bool AllowAntiAliasChanges
    {
        get { return allowAntiAliasChanges; }
        set { allowAntiAliasChanges = value; }
    }
}
