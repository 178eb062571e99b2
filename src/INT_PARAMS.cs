/// <summary>Integer values of the analytics context kept by PersistentDataObject.</summary>
public enum INT_PARAMS
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so commonABTesting is 0,
    /// commonTotalVideos is 1 and ftueStepNumber is 2. Inserting or moving a member shifts the
    /// value of every member after it.
    /// </summary>
    commonABTesting, commonTotalVideos, ftueStepNumber, intentos,
    missionBasicArrows, missionBracer, missionDifficulty, missionHits, missionLabel, missionLastWave,
    missionQuiverSlot1Amount, missionQuiverSlot2Amount, missionQuiverSlot3Amount, missionQuiverSlot4Amount, missionQuiverSlot5Amount,
    missionQuiverSlot1StartAmount, missionQuiverSlot2StartAmount, missionQuiverSlot3StartAmount, missionQuiverSlot4StartAmount, missionQuiverSlot5StartAmount,
    missionQuiverSlot1StartWaveAmount, missionQuiverSlot2StartWaveAmount, missionQuiverSlot3StartWaveAmount, missionQuiverSlot4StartWaveAmount, missionQuiverSlot5StartWaveAmount,
    missionShots, missionSkullshots, missionTotalWaves, missionWave, missionWaveBasicArrows, missionWaveBracer,
    missionWaveBuildingMaterials, missionWaveBuildingMaterialsAvailable, missionWaveBuildingMaterialsSpare,
    missionWaveEnemyArmySize, missionWaveHits, missionWaveShots, missionWaveSkullshots, missionWaveStart,
    /// <summary>
    /// GameManager sets progressLevelsCompleted when it wakes and after each win in
    /// UpdateLevelsCompleted; LevelSelectedPanel.Play sets missionLabel to the zero-based level
    /// index.
    /// </summary>
    productAmount, productCost, progressLevelsCompleted, realCurrencyAmount,
    resourceBalanceEnergy, resourceBalanceEnergyCap, resourceBalanceGems, resourceBalanceGold,
    towerCost, towerPower, userLevel, userXP
}
