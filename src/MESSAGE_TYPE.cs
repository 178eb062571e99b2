/// <summary>Battle prompts shown by MessageManager.</summary>
public enum MESSAGE_TYPE { READY, AIM, GO, LAST_WAVE, WAVES, DEATHS, SKULLSHOT, DAMAGE }
