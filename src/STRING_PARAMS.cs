/// <summary>Text values of the analytics context kept by PersistentDataObject.</summary>
public enum STRING_PARAMS
{
    /// <summary>
    /// A key never set reads back as string.Empty through PersistentDataObject.GetString, and
    /// clientVersion is filled from Application.version when that object first wakes.
    /// </summary>
    clientVersion, commonScreen, customADName, customADScreen, customADType, ftueStepName, guiInteractor,
    itemName, itemType, levelUpName, missionEquippedBow, missionEquippedBracer, missionID, missionName,
    missionQuiverSlot1Name, missionQuiverSlot2Name, missionQuiverSlot3Name, missionQuiverSlot4Name, missionQuiverSlot5Name,
    productID, questKey, screenNext, terminationReason, towerName,
    transactionID, transactionReceipt, transactionReceiptSignature, transactionServer
}
