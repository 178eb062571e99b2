/// <summary>States of the hero's bow: waiting, ready, drawing, holding, shooting and reloading.</summary>
public enum CHARACTER_STATE { WAIT, READY, TENSE, IDLE_TENSE, DISTENSE, TENSING, SHOT_PREPARED, SHOT, PUT_DOWN_ARROW, DEAD, WIN }
