/// <summary>What a rewarded video is watched for.</summary>
public enum AD_TYPES { CONTINUE_LEVEL, ITEM_EXTRA, MULTIPLY_GOLD, REFILL_ENERGY, CHANGE_QUEST }
