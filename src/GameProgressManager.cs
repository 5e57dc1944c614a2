/*
 * Singleton keeping the run's GameState in a static property. SaveArchitype replaces it with a
 * fresh state seeded from an architype's starting moves, ammo, passives and health. ClearProgress
 * reseeds from the same architype. SaveProgress copies live values from the other managers and the
 * hero into the existing state.
 */
using System.Collections.Generic;

public class GameProgressManager : SingletonBehaviour<GameProgressManager>
{
    public static GameState CurrentGameState { get; private set; }

    /// <summary>
    /// CurrentGameState must already exist from SaveArchitype or ClearProgress; while it is still
    /// null, the first assignment throws.
    /// </summary>
    public void SaveProgress()
    {
        Unit hero = UnitManager.Instance.GetHero();
        // The lists are copied, so later changes to the managers' lists do not alter the saved
        // state.
        CurrentGameState.movesList = new List<CharacterMovementState>(UpgradeManager.Instance.movesList);
        CurrentGameState.movesAmmoList = UpgradeManager.Instance.moveAmmo.ConvertAll(ammo => ammo.currentAmmo);
        CurrentGameState.passivesList = new List<PassiveCards>(PassiveManager.Instance.activePassiveUpgrades);
        CurrentGameState.xpPoints = Experience.Instance.XPPoints;
        CurrentGameState.maxXPPoints = Experience.Instance.MaxXPPoints;
        CurrentGameState.heroHealth = hero.Health.CurrentHealth;
        CurrentGameState.comboCount = hero.Movement.MoveIndex;
        CurrentGameState.promotionLevel = PlayerPromotion.Instance.promotionLevel;
        CurrentGameState.promotionDoorLevel = PlayerPromotion.Instance.promotionDoorLevel;
    }

    public void ClearProgress()
    {
        SaveArchitype(CurrentGameState?.architype);
    }

    public void SaveArchitype(OfficeArchitype architype)
    {
        CurrentGameState = new GameState();
        CurrentGameState.architype = architype;
        // A null architype leaves the defaults: empty lists, zero health and maxXPPoints 20.
        if (architype == null)
            return;
        CurrentGameState.movesList.AddRange(architype.startingMoves);
        CurrentGameState.movesAmmoList = architype.startingMoves.ConvertAll(move => move.maxAmmo);
        CurrentGameState.passivesList.AddRange(architype.startingPassives);
        CurrentGameState.heroHealth = architype.startingHealth;
    }
}
