/*
 * Serializable run snapshot that GameProgressManager writes; its lists start empty rather than
 * null, and maxXPPoints starts at 20.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameState
{
    public OfficeArchitype architype;
    public List<CharacterMovementState> movesList = new List<CharacterMovementState>();
    public List<int> movesAmmoList = new List<int>();
    public List<PassiveCards> passivesList = new List<PassiveCards>();
    public int xpPoints;
    public int maxXPPoints = 20;
    public float heroHealth;
    public int comboCount;
    public int promotionLevel;
    public int promotionDoorLevel;
}
