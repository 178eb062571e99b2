/*
 * Holds one achievement's display data together with a predicate that decides whether it is
 * earned. The unlock flag is kept in the Atributes hashtable under "Unlocked", next to any
 * counters, so the controller can save and restore the whole table as one value. CheckAchievement
 * overwrites the flag with the predicate's result.
 */
using System;
using System.Collections;
using UnityEngine;

public class Achievement {
  private string name;
  private string description;
  private int stars;
  private Texture2D normalIcon;
  private Func<bool> evaluate;

  /// <summary>
  /// The caller's table is used directly, not copied, and "Unlocked" is added to it. Hashtable.Add
  /// throws if the table already holds that key.
  /// </summary>
  public Achievement (string name, string description, int stars, Texture2D normalIcon, Hashtable atributes, Func<bool> a) {
    this.name = name;
    this.description = description;
    this.stars = stars;
    this.normalIcon = normalIcon;
    this.Atributes = atributes;
    this.Atributes.Add("Unlocked", false);
    this.evaluate = a;
  }

  public Achievement (string name, string description, int stars, Texture2D normalIcon, Func<bool> a) {
    this.name = name;
    this.description = description;
    this.stars = stars;
    this.normalIcon = normalIcon;
    this.Atributes = new Hashtable ();
    this.Atributes.Add ("Unlocked", false);
    this.evaluate = a;
  }

  public Hashtable Atributes { get; set; }

  /// <summary>
  /// Parsing the ToString form accepts an int or a numeric string. A missing key yields null, and
  /// calling ToString on it throws.
  /// </summary>
  public int GetInt (string key) {
    return int.Parse (Atributes [key].ToString ());
  }

  public string GetName () {
    return name;
  }

  public string GetDescription () {
    return description;
  }

  public int GetStars () {
    return stars;
  }

  public bool IsUnlocked () {
    // The unboxing cast throws if "Unlocked" is absent or is not a bool, for example after
    // Atributes has been replaced by a loaded table.
    return (bool)Atributes ["Unlocked"];
  }

  public bool CheckAchievement () {
    // A false result also relocks an unlocked achievement. The controller avoids this by only
    // evaluating locked ones.
    Atributes ["Unlocked"] = evaluate.Invoke ();
    return IsUnlocked ();
  }

  public void SetEvaluateFuncAchievement (Func<bool> a) {
    this.evaluate = a;
  }

  public Texture2D GetNormalIcon () {
    return this.normalIcon;
  }

  public void Forcelock () {
    Atributes ["Unlocked"] = false;
  }

  public void ForceUnlock () {
    Atributes ["Unlocked"] = true;
  }
}
