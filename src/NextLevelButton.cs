/*
 * A button that, when released, moves to the next level if level names are loaded and the next
 * index is below maxLevels and unlocked.
 */
using UnityEngine;

public class NextLevelButton : BaseButton
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    bool IsNextLevelValid()
    {
        if (LevelUnlockLogic.LevelNames != null && LevelUnlockLogic.GetCurrentLevel() + 1 < LevelUnlockLogic.maxLevels && LevelUnlockLogic.IsLevelUnlocked(LevelUnlockLogic.GetCurrentLevel() + 1))
        {
            return true;
        }

        return false;
    }


    public override void OnPressRelease()
    {

        if (IsNextLevelValid())
        {
            LevelUnlockLogic.Save();
            // Saves first, then makes the next index current and loads that scene by name; for
            // example, current 2 loads LevelNames[3].
            int next = LevelUnlockLogic.GetCurrentLevel() + 1;
            LevelUnlockLogic.SetCurrentLevel(next);
            Application.LoadLevel(LevelUnlockLogic.LevelNames[next]);
        }
    }
}
