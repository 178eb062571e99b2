/// <summary>
/// First-time-user-experience landmarks in the order a player reaches them; the analytics event
/// is only sent for a step numbered above the last one sent, so the values rise with that order.
/// </summary>
public enum FTUE_STEP_NAME
{
    TerminaCarga_1 = 1, ApareceReady_1, ApareceGo_1, PulsaCargarFlecha, PulsaX5, PulsaPantalla,
    PulsaStartBattle_2, ApareceReady_2, ApareceGo_2,
    PulsaStartBattle_3, ApareceReady_3, ApareceGo_3,
    PulsaStartBattle_4, ApareceReady_4, ApareceGo_4,
    PulsaStartBattle_5, ApareceReady_5, ApareceGo_5,
    PulsaStartBattle_6, ApareceReady_6, ApareceGo_6
}
