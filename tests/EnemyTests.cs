/*
 * Plays short battles on Level1 to check enemy behaviour, the bracer's skill, the hero's death and
 * the continue-by-video offer. Most tests go through StartWithBarricade, which gives the veteran
 * one barricade card and marks the barricade and bracer tutorials as done before loading the
 * level. Timings are checked with fixed waits and with Until and a time limit. Paired waits
 * bracket moments such as the end of a death animation or the frame a throw is released. ADS_FILL
 * is set to nofill or error, or cleared, to force how the continue video ends.
 */
using System;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Enemies, the bracer's skill, death and continue.</summary>
public class EnemyTests : GameTest
{
    void StartWithBarricade()
    {
        StartVeteran();
        UserManager.instance.strategics[0].GetComponent<GachaItem>().AddCards(1);
        GameManager.instance.TutorialBarricadeDone();
        GameManager.instance.TutorialBracerDone();
        Run("click Level1", "click PlayButton", "wait 2");
    }

    [Fact]
    public void AnEnemyWalksBreaksTheBarricadeThrowsAtTheHeroAndDiesAfterItsDeathAnimation()
    {
        StartWithBarricade();
        // A touch at (1095, 470) and then the first strategic element place the barricade before
        // the wave starts.
        Run("touch 1095 470", "release", "click StrategicPanel/Element0", "click StartButton");
        EnemyController brujo = Enemies().Single();
        Animation anim = brujo.GetComponent<Animation>();
        // The enemy advances toward smaller z, so its z must fall once it walks, and one shot
        // takes its health to 20.
        float z = brujo.transform.position.z;
        Run("wait 1");
        Assert.Equal(ENEMY_STATE.MOVING, brujo.state);
        Assert.True(anim.IsPlaying("Walk"));
        Assert.True(brujo.transform.position.z < z);
        Run("wait 2");
        Shoot();
        Run("wait 1.5");
        Assert.Equal(20, brujo.GetHealth());

        // The second enemy is killed at once so that only the first is left to reach and attack
        // the barricade.
        Until(() => Enemies().Length == 2, 3, "the second enemy");
        Enemies().Single(e => e != brujo).GetDamage(100);
        Until(() => brujo.state == ENEMY_STATE.ATTACK_BARRICADE, 10, "the barricade attack");
        Assert.True(anim.IsPlaying("Attack"));
        BarricadeLogic barricade = UnityEngine.Object.FindObjectOfType<BarricadeLogic>();
        // After 2.1 seconds of attacking, the barricade's resistance is down to 60. Once it
        // breaks, Base2 remains and the enemy walks on.
        Run("wait 2.1");
        Assert.Equal(60, barricade.resistance);
        Until(() => barricade == null, 5, "the barricade to break");
        Assert.NotNull(Find("Base2"));
        Until(() => brujo.state == ENEMY_STATE.MOVING, 1, "walking on");

        // The throw comes with the enemy within z = 8. Touching the thrown object destroys it
        // before it can hurt the hero, and comparing with null uses Unity's check for destroyed
        // objects.
        Until(() => UnityEngine.Object.FindObjectOfType<ThrowableObject>() != null, 15, "the throw");
        ThrowableObject thrown = UnityEngine.Object.FindObjectOfType<ThrowableObject>();
        Assert.True(brujo.transform.position.z <= 8);
        Vector3 screen = Camera.main.WorldToScreenPoint(thrown.transform.position);
        Run($"touch {Mathf.RoundToInt(screen.x)} {Mathf.RoundToInt(screen.y)}", "release");
        Assert.True(thrown == null);
        Assert.False(Hero.IsDead());

        // Death starts at once with the Dead animation, but the object is destroyed only between
        // 0.5 and 1.2 seconds later.
        brujo.GetDamage(100);
        Assert.Equal(ENEMY_STATE.DEAD, brujo.state);
        Assert.True(anim.IsPlaying("Dead"));
        Run("wait 0.5");
        Assert.False(brujo == null);
        Run("wait 0.7");
        Assert.True(brujo == null);
    }

    [Fact]
    public void TheAsesinoStopsForItsSpecialMoveAndItsAttackAnimationStartsTheThrow()
    {
        StartWithBarricade();
        Run("click StartButton", "wait 2");
        // Killing the first wave and pressing Start again brings the wave that holds the asesino.
        foreach (EnemyController e in Enemies()) e.GetDamage(100);
        Run("wait 2");
        Run("click StartButton");
        EnemyController asesino = Enemies().Single(e => e.type == ELEMENT_TYPE.ENEMY_ASESINO);
        Animation anim = asesino.GetComponent<Animation>();
        // The special move halts the asesino before it walks on and later throws. The projectile
        // appears between 2.9 and 3.1 seconds after the throwing animation starts.
        Until(() => anim.IsPlaying("Special"), 10, "the special move");
        Assert.Equal(ENEMY_STATE.STOP, asesino.state);
        Until(() => asesino.state == ENEMY_STATE.MOVING, 2, "walking on after it");
        Until(() => asesino.state == ENEMY_STATE.THROWING_ATTACK, 10, "the throwing attack");
        Assert.True(anim.IsPlaying("Ataque_Galo"));
        Run("wait 2.9");
        Assert.Null(UnityEngine.Object.FindObjectsOfType<ThrowableObject>().FirstOrDefault(t => t.thrower == "ENEMY_ASESINO"));
        Run("wait 0.2");
        Assert.NotNull(UnityEngine.Object.FindObjectsOfType<ThrowableObject>().FirstOrDefault(t => t.thrower == "ENEMY_ASESINO"));
        // Creating another asesino from the prefab must leave the first one's Ataque_Galo clip
        // with a single event, so making an enemy adds no second copy of it.
        UnityEngine.Object.Instantiate(LevelSettings.instance.enemyPrefabs.Find(e => e.type == ELEMENT_TYPE.ENEMY_ASESINO), Vector3.zero, Quaternion.identity);
        Assert.Single(anim["Ataque_Galo"].clip.events);
    }

    [Fact]
    public void TheBracerSkillRaisesArrowDamageForItsTimeThenReloadsAndCannotBeUsedBeforeItIsReady()
    {
        StartWithBarricade();
        Run("click StartButton", "wait 3");
        // Halted enemies cannot end the battle while the skill is timed.
        foreach (EnemyController e in Enemies()) e.speed = 0;
        Run("click BracerButton");
        Assert.NotNull(Find("BracerButton/SkillActive"));
        Assert.NotNull(Find("Character/BracerParticles"));
        Assert.Equal(1, PersistentDataObject.instance.GetInt(INT_PARAMS.missionBracer));
        Shoot();
        Run("wait 1.5");
        // The selected soft leather bracer raises the arrow's 10 by 10%.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<MessageText>(), m => m.GetComponent<Text>().text == "11");
        // A second press while the skill is still active is ignored and not counted in
        // missionBracer.
        Run("wait 2", "click BracerButton");
        Assert.Equal(1, PersistentDataObject.instance.GetInt(INT_PARAMS.missionBracer));
        // 8.6 seconds after activation the skill has ended and the reload bar is about half full.
        // Ten more seconds make it usable again, and that press counts as the second use.
        Run("wait 5.1");
        Assert.Null(Find("BracerButton/SkillActive"));
        Assert.Null(Find("Character/BracerParticles"));
        Assert.InRange(Find("BracerButton/Reload").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Run("wait 10", "click BracerButton");
        Assert.Equal(2, PersistentDataObject.instance.GetInt(INT_PARAMS.missionBracer));
    }

    [Fact]
    public void WhenTheHeroIsHitTheDeathPromptShowsAndAVideoBringsHimBackInTheSameWave()
    {
        StartWithBarricade();
        Run("click StartButton");
        Until(() => Hero.IsDead(), 25, "the hero's death");
        Assert.Equal(CHARACTER_STATE.DEAD, Hero.currentState);
        // Damaging an enemy after the hero's death must log no errors on the next frame.
        Enemies().First().GetDamage(1);
        Run("frames 1");
        Assert.Empty(UnityEngine.Debug.errors);
        Image prompt = Find("Messages/GeneralMessage").GetComponent<Image>();
        // The death prompt comes first, then the video panel within four seconds.
        Assert.StartsWith("death", prompt.sprite.name);
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "missionFailed");
        Until(() => Find("VideoPanel") != null, 4, "the continue offer");
        Run("click ContinueButton");
        // A watched video revives the hero to WAIT in the same wave 0, still in its action phase.
        // The last oleada_empieza event carries -True- in its mission name.
        Until(() => !Hero.IsDead(), 1.5f, "the video");
        Assert.Equal(CHARACTER_STATE.WAIT, Hero.currentState);
        Run("wait 1.5");
        Assert.Null(Find("VideoPanel"));
        Assert.False(Hero.IsDead());
        Assert.Equal(0, LevelSettings.instance.stageInfo.currentWave);
        Assert.True(LevelSettings.instance.stageInfo.IsAction());
        Assert.Equal(1, GameManager.instance.totalVideos);
        Assert.Equal(true, DDNA.Instance.RecordedEvents.Last(e => e.Name == "oleada_empieza").Parameters["missionName"].ToString().Contains("-True-"));
    }

    [Fact]
    public void WithNoVideoAFailedVideoOrARefusedOfferTheGameOverPanelShows()
    {
        // With no ad available, Continue leads to the game over panel within six seconds.
        Environment.SetEnvironmentVariable("ADS_FILL", "nofill");
        StartWithBarricade();
        Run("click StartButton");
        Until(() => Find("VideoPanel") != null, 30, "the continue offer");
        Run("click ContinueButton");
        Until(() => Find("GameOverPanel") != null, 6, "the game over");
        Assert.True(Hero.IsDead());
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "oleada_derrota");

        // Clearing ADS_FILL restores normal videos, and refusing the offer shows game over at
        // once.
        Environment.SetEnvironmentVariable("ADS_FILL", null);
        Run("click MenuButton", "wait 2");
        Assert.NotNull(Find("Map"));
        Run("click Level1", "click PlayButton", "wait 2", "click StartButton");
        Until(() => Find("VideoPanel") != null, 30, "the continue offer");
        Run("click DeclineButton");
        Assert.NotNull(Find("GameOverPanel"));

        // An ad that ends in an error gives game over within two seconds and records
        // customADInterrupt.
        Environment.SetEnvironmentVariable("ADS_FILL", "error");
        Run("click MenuButton", "wait 2", "click Level1", "click PlayButton", "wait 2", "click StartButton");
        Until(() => Find("VideoPanel") != null, 30, "the continue offer");
        Run("click ContinueButton");
        Until(() => Find("GameOverPanel") != null, 2, "the game over after a video that ends in an error");
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "customADInterrupt");
    }
}
