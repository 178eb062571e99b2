/// <summary>Screen shapes the layouts are made for; the value indexes per-device lists.</summary>
public enum DEVICE_TYPE { PHONE, TABLET, LARGE_PHONE }
