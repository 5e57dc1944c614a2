/*
 * Reloads other moves when the reload action fires. Starting at the current move index, it walks
 * the move list cyclically, skips the move just before that index and any move with no ammo
 * capacity or already full, and gives one round to each remaining move until reloadForMovesCount
 * rounds are spent or the try budget runs out. It can also grant upgraded ammo and always shows
 * yellow sparks between the hands.
 */
using UnityEngine;

public class ReloadMovementState : SlowMovementMovementState
{
    public int reloadForMovesCount = 1;

    public int upgradeForMovesCount;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, data);
        // Budget is list length times one plus the reload count, e.g. 4 moves and a count of 1
        // give 8 tries; an empty list gives zero, so the modulo steps never run.
        int triesLeft = SingletonBehaviour<UpgradeManager>.Instance.movesList.Count * (1 + reloadForMovesCount);
        int moveIndex = SingletonBehaviour<UnitManager>.Instance.GetMoveIndex();
        // Example: move index 2 with 4 moves visits 2, 3, 0, then 1, which matches
        // currentMoveIndex and is only logged.
        for (int currentMoveIndex = SingletonBehaviour<UnitManager>.Instance.GetMoveIndex() - 1; reloadForMovesCount > 0 && triesLeft > 0; triesLeft--, moveIndex++)
        {
            if (moveIndex % SingletonBehaviour<UpgradeManager>.Instance.movesList.Count != currentMoveIndex % SingletonBehaviour<UpgradeManager>.Instance.movesList.Count)
            {
                MoveUI moveUI = SingletonBehaviour<UpgradeManager>.Instance.moveUIList[moveIndex % SingletonBehaviour<UpgradeManager>.Instance.moveUIList.Count];
                if (moveUI.maxAmmo <= 0f || !(moveUI.currentAmmo < moveUI.maxAmmo))
                {
                    continue;
                }
                moveUI.AddOneAmmo();
                // The field itself is used up here, so later actions reload fewer moves unless
                // CopyValues sets it again; a successful reload also spends one extra try beyond
                // the loop's own decrement.
                reloadForMovesCount--;
                triesLeft--;
                if (reloadForMovesCount <= 0)
                {
                    break;
                }
            }
            else
            {
                Debug.Log("Try to reload itself " + moveIndex.ToString() + " currentMoveIndex " + currentMoveIndex.ToString());
            }
        }
        if (upgradeForMovesCount > 0)
        {
            // Upgraded ammo is granted only when a positive count is configured.
            SingletonBehaviour<ComboCounter>.Instance.SetUpgradedAmmoFor(upgradeForMovesCount);
        }
        SingletonBehaviour<EffectsController>.Instance.MakeYellowSparks((character.LeftHandEnd.position + character.RightHandEnd.position) / 2f, Vector3.up * 2f, 3f, 8, 1f);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        ReloadMovementState reloadMovementState = copyPrefab as ReloadMovementState;
        reloadForMovesCount = reloadMovementState.reloadForMovesCount;
        upgradeForMovesCount = reloadMovementState.upgradeForMovesCount;
    }
}
