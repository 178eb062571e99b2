/// <summary>Flags of the analytics context kept by PersistentDataObject.</summary>
public enum BOOL_PARAMS
{
    commonFirstSession, commonJustPaid, isTutorial, missionClear, missionContinue,
    missionEnemiesWeakElectric, missionEnemiesWeakExplosion, missionEnemiesWeakFire,
    missionEnemiesWeakIce, missionEnemiesWeakPoison, missionEnemiesWeakStun
}
