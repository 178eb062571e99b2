/// <summary>Screen names sent with analytics events.</summary>
public enum SCREENS { batalla, cofre, mapa, misiones }
