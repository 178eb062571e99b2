/*
 * Singleton that forwards game events to GameAnalytics. On enable it subscribes to the
 * "GAProgressionStatus" message and passes those calls on as progression events. Each FTUE method
 * maps a zero-based level index through one of its step tables to an id. It reads
 * GameInfoController's step locker for that id, sends a design event built from concatenated
 * parts, and then clears the locker. Because of that, a gated step is reported only once.
 * GetQuiverElementNameFormat builds a type label for arrow or potion objects.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public class GAManager : SingletonManager<GAManager>
{
    public int towerConstruct;
    /// <summary>
    /// Every step table is indexed with []. An index with no entry throws KeyNotFoundException, so
    /// these tables take 0 to 5.
    /// </summary>
    public Dictionary<int, PawnID> pawnStepNumber = new Dictionary<int, PawnID>
    {
        {0, PawnID.PAWN_1 },
        {1, PawnID.PAWN_2 },
        {2, PawnID.PAWN_3 },
        {3, PawnID.PAWN_4 },
        {4, PawnID.PAWN_5 },
        {5, PawnID.PAWN_6 },
    };
    
    /// <summary>
    /// Seven entries, so map events take levels 0 to 6.
    /// </summary>
    public Dictionary<int, MapLevelID> mapLevelStepNumber = new Dictionary<int, MapLevelID>
    {
        {0, MapLevelID.LEVEL_0 },
        {1, MapLevelID.LEVEL_1 },
        {2, MapLevelID.LEVEL_2 },
        {3, MapLevelID.LEVEL_3 },
        {4, MapLevelID.LEVEL_4 },
        {5, MapLevelID.LEVEL_5 },
        {6, MapLevelID.LEVEL_6 },
    };
    
    public Dictionary<int, GoToBattleID> goToBattleStepNumber = new Dictionary<int, GoToBattleID>
    {
        {0, GoToBattleID.BATTLE_1 },
        {1, GoToBattleID.BATTLE_2 },
        {2, GoToBattleID.BATTLE_3 },
        {3, GoToBattleID.BATTLE_4 },
        {4, GoToBattleID.BATTLE_5 },
        {5, GoToBattleID.BATTLE_6 },
    };
    
    public Dictionary<int, StartBattleID> startBattleStepNumber = new Dictionary<int, StartBattleID>
    {
        {0, StartBattleID.BATTLE_1 },
        {1, StartBattleID.BATTLE_2 },
        {2, StartBattleID.BATTLE_3 },
        {3, StartBattleID.BATTLE_4 },
        {4, StartBattleID.BATTLE_5 },
        {5, StartBattleID.BATTLE_6 },
    };
    
    public Dictionary<int, BattleWaveID> waveBattleStepNumber = new Dictionary<int, BattleWaveID>
    {
        {0, BattleWaveID.BATTLE_1 },
        {1, BattleWaveID.BATTLE_2 },
        {2, BattleWaveID.BATTLE_3 },
        {3, BattleWaveID.BATTLE_4 },
        {4, BattleWaveID.BATTLE_5 },
        {5, BattleWaveID.BATTLE_6 },
    };
    
    public Dictionary<int, WinBattleID> winBattleStepNumber = new Dictionary<int, WinBattleID>
    {
        {0, WinBattleID.BATTLE_1 },
        {1, WinBattleID.BATTLE_2 },
        {2, WinBattleID.BATTLE_3 },
        {3, WinBattleID.BATTLE_4 },
        {4, WinBattleID.BATTLE_5 },
        {5, WinBattleID.BATTLE_6 },
    };

    public Dictionary<int, ShowGachaID> showGachaStepNumber = new Dictionary<int, ShowGachaID>
    {
        {0, ShowGachaID.GACHA_1 },
        {1, ShowGachaID.GACHA_2 },
        {2, ShowGachaID.GACHA_3 },
        {3, ShowGachaID.GACHA_4 },
        {4, ShowGachaID.GACHA_5 },
        {5, ShowGachaID.GACHA_6 },
    };

    public Dictionary<int, OpenGachaID> openGachaStepNumber = new Dictionary<int, OpenGachaID>
    {
        {0, OpenGachaID.GACHA_1 },
        {1, OpenGachaID.GACHA_2 },
        {2, OpenGachaID.GACHA_3 },
        {3, OpenGachaID.GACHA_4 },
        {4, OpenGachaID.GACHA_5 },
        {5, OpenGachaID.GACHA_6 },
    };

    public Dictionary<int, ContinueGachaID> continueGachaStepNumber = new Dictionary<int, ContinueGachaID>
    {
        {0, ContinueGachaID.GACHA_1 },
        {1, ContinueGachaID.GACHA_2 },
        {2, ContinueGachaID.GACHA_3 },
        {3, ContinueGachaID.GACHA_4 },
        {4, ContinueGachaID.GACHA_5 },
        {5, ContinueGachaID.GACHA_6 },
    };

    void OnEnable ()
    {
        InitEvents();
	}

    public void InitEvents()
    {
        // Only the three-argument handler is tied to the message. The generic arguments must match
        // the sender's exactly, or the listener is not reached. The four-argument overload has to
        // be called directly.
        Messenger.AddListener<GAProgressionStatus, string, int>("GAProgressionStatus", GAProgressionStatusHandler);
    }

    public void GAProgressionStatusHandler(GAProgressionStatus _gaStatus, string _variable, int _value)
    {
        GameAnalytics.NewProgressionEvent(_gaStatus, _variable, _value);
    }

    public void GAProgressionStatusHandler(GAProgressionStatus _gaStatus, string _variable, string _variable2, int _value)
    {
        GameAnalytics.NewProgressionEvent(_gaStatus, _variable, _variable2, _value);
    }

    public void GADesignHandler(string _eventSplit, string _eventSplit2, string _eventSplit3, string _eventSplit4, string _eventSplit5, float _value)
    {
        // The parts are joined with no separator added, so callers supply the colons. For an id
        // value N, FTUEPawnPressedEvent(0) sends "FTUE:N:Pawn_1". An empty part adds nothing.
        GameAnalytics.NewDesignEvent(_eventSplit + _eventSplit2 + _eventSplit3 + _eventSplit4 + _eventSplit5, _value);
    }

    public void FTUEShowMapEvent(int levelValue)
    {
        // A true locker means the step has not been reported yet. Setting it false below makes
        // later calls for the same level send nothing.
        if(GameInfoController.Instance.GetStepLocker((int)mapLevelStepNumber[levelValue]))
        {
            // The level is used as given here, so level 0 gives "Show_Map_0". The other FTUE
            // events add 1 to the level.
            GADesignHandler("FTUE:", ((int)mapLevelStepNumber[levelValue] + ":"), "Show_Map_", (levelValue).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)mapLevelStepNumber[levelValue], false);
        }        
    }

    public void FTUEPawnPressedEvent(int levelValue)
    {
        if (GameInfoController.Instance.GetStepLocker((int)pawnStepNumber[levelValue]))
        {
            GADesignHandler("FTUE:", ((int)pawnStepNumber[levelValue]) + ":", "Pawn_", (levelValue + 1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)pawnStepNumber[levelValue], false);
        }        
    }

    public void FTUEGoToBattleButtonEvent(int levelValue)
    {
        if (GameInfoController.Instance.GetStepLocker((int)goToBattleStepNumber[levelValue]))
        {
            GADesignHandler("FTUE:", ((int)goToBattleStepNumber[levelValue]) + ":", "Gotobattle_", (levelValue + 1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)goToBattleStepNumber[levelValue], false);
        }        
    }

    public void FTUEGoToBattleButtonEvent(int levelValue, int lightArrows)
    {
        if(GameInfoController.Instance.GetStepLocker((int)goToBattleStepNumber[levelValue]))
        {
            // Same event as the one-argument overload, but lightArrows is sent as the event value
            // instead of 0.
            GADesignHandler("FTUE:", ((int)goToBattleStepNumber[levelValue]) + ":", "Gotobattle_", (levelValue + 1).ToString(), string.Empty, lightArrows);
            GameInfoController.Instance.SetStepLocker((int)goToBattleStepNumber[levelValue], false);
        }        
    }

    public void FTUEStartBattle(int levelValue)
    {
        if (GameInfoController.Instance.GetStepLocker((int)winBattleStepNumber[levelValue]))
        {
            GADesignHandler("FTUE:", ((int)startBattleStepNumber[levelValue]) + ":", "StartBattle_", (levelValue+1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)startBattleStepNumber[levelValue], false);
        }
    }

    public void FTUEStartBattle(int levelValue, float ectoplasm)
    {
        if (GameInfoController.Instance.GetStepLocker((int)winBattleStepNumber[levelValue]))
        {
            // The ectoplasm amount becomes the event value.
            GADesignHandler("FTUE:", ((int)startBattleStepNumber[levelValue]) + ":", "StartBattle_", (levelValue + 1).ToString(), string.Empty, ectoplasm);
            GameInfoController.Instance.SetStepLocker((int)startBattleStepNumber[levelValue], false);
        }
    }

    public void FTUEBattleWave(int levelValue, int wave)
    {
        if (GameInfoController.Instance.GetStepLocker((int)winBattleStepNumber[levelValue]))
        {
            // The id and wave - 1 are added as integers before ":" turns the result into a string.
            // For id value N and wave 3, the part is the number N + 2 followed by ":", and the
            // last part is "_Wave_3".
            GADesignHandler("FTUE:", ((int)waveBattleStepNumber[levelValue]) + (wave -1) +":", "Battle_", (levelValue + 1).ToString(), "_Wave_"+wave, 0);
            GameInfoController.Instance.SetStepLocker((int)waveBattleStepNumber[levelValue], false);
        }
    }

    public void FTUEWinBattle(int levelValue)
    {
        if (GameInfoController.Instance.GetStepLocker((int)winBattleStepNumber[levelValue]))
        {
            GADesignHandler("FTUE:", ((int)winBattleStepNumber[levelValue]) + ":", "Win_", (levelValue + 1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)winBattleStepNumber[levelValue], false);
        }
    }

    public void FTUEShowGacha(int levelValue)
    {
        if (GameInfoController.Instance.GetStepLocker((int)showGachaStepNumber[levelValue]))
        {
            GADesignHandler("FTUE:", ((int)showGachaStepNumber[levelValue]) + ":", "Showgacha_", (levelValue + 1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int) showGachaStepNumber[levelValue], false);
        }
    }

    public void FTUEOpenGacha(int levelValue)
    {
        // This overload has no locker check and clears nothing, so every call sends an event.
        GADesignHandler("FTUE:", ((int)openGachaStepNumber[levelValue])+ ":", "Opengacha_", (levelValue + 1).ToString(), string.Empty, 0);
    }
    public void FTUEOpenGacha(int levelValue, bool _lock)
    {
        // Sends only when the step locker and _lock are both true.
        if (GameInfoController.Instance.GetStepLocker((int)openGachaStepNumber[levelValue]) && _lock)
        {
            GADesignHandler("FTUE:", ((int)openGachaStepNumber[levelValue]) + ":", "Opengacha_", (levelValue + 1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)openGachaStepNumber[levelValue], false);
        }
    }


    public void FTUEContinueGacha(int levelValue)
    {
        if (GameInfoController.Instance.GetStepLocker((int)continueGachaStepNumber[levelValue]))
        {
            GADesignHandler("FTUE:", ((int)continueGachaStepNumber[levelValue]) + ":", "Continue_", (levelValue + 1).ToString(), string.Empty, 0);
            GameInfoController.Instance.SetStepLocker((int)continueGachaStepNumber[levelValue], false);
        }
    }

    public string GetQuiverElementNameFormat(GameObject _gameObject)
    {
        string nameFormat = string.Empty;

        // Arrow is checked first, so an object with both components gets the arrow label. An
        // object with neither gets an empty string.
        if (_gameObject.GetComponent<Arrow>())
        {
            // The label is the enum member name with "_ARROW" added.
            nameFormat = _gameObject.GetComponent<Arrow>().type.ToString()+"_ARROW";
        } 
        else if (_gameObject.GetComponent<Potion>())
        {
            nameFormat = _gameObject.GetComponent<Potion>().type.ToString()+"_BOMB";
        }
            return nameFormat;
    }
}
