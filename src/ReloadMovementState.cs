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
        int num = SingletonBehaviour<UpgradeManager>.Instance.movesList.Count * (1 + reloadForMovesCount);
        int num2 = SingletonBehaviour<UnitManager>.Instance.GetMoveIndex();
        for (int num3 = SingletonBehaviour<UnitManager>.Instance.GetMoveIndex() - 1; reloadForMovesCount > 0 && num > 0; num--, num2++)
        {
            if (num2 % SingletonBehaviour<UpgradeManager>.Instance.movesList.Count != num3 % SingletonBehaviour<UpgradeManager>.Instance.movesList.Count)
            {
                MoveUI moveUI = SingletonBehaviour<UpgradeManager>.Instance.moveUIList[num2 % SingletonBehaviour<UpgradeManager>.Instance.moveUIList.Count];
                if (moveUI.maxAmmo <= 0f || !(moveUI.currentAmmo < moveUI.maxAmmo))
                {
                    continue;
                }
                moveUI.AddOneAmmo();
                reloadForMovesCount--;
                num--;
                if (reloadForMovesCount <= 0)
                {
                    break;
                }
            }
            else
            {
                Debug.Log("Try to reload itself " + num2.ToString() + " currentMoveIndex " + num3.ToString());
            }
        }
        if (upgradeForMovesCount > 0)
        {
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
