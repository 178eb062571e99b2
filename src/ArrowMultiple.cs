using System.Collections;
using UnityEngine;

/// <summary>
/// An arrow that releases secondary arrows after it, one delay step apart, spread around it. They
/// come from its own pool and go back to it.
/// </summary>
public class ArrowMultiple : Arrow
{
    public ArrowMultipleSecondary secundaryArrow;
    public int secundaryTotalArrows = 4;
    public float secundaryDelayArrows = 0.2f;
    public Vector2 secundaryRangeDispersion = new Vector2(2f, 3f);

    /// <summary>How drawn the bow was when this arrow left it.</summary>
    [HideInInspector]
    public float multipleOffset;
    public FenvotiaPool.Pool<ArrowMultipleSecondary> multipleArrows;

    public override void ThrowAction()
    {
        multipleOffset = LevelSettings.instance.characterController.GetOffsetThrowArrow();
        base.ThrowAction();
        if (multipleArrows == null)
        {
            multipleArrows = new FenvotiaPool.Pool<ArrowMultipleSecondary>(secundaryArrow);
            multipleArrows.SetSize(secundaryTotalArrows);
        }
        // With 4 arrows and 0.2 s the throws happen at 0.2, 0.4, 0.6 and 0.8 s.
        float delay = secundaryDelayArrows;
        for (int i = 0; i < secundaryTotalArrows; i++)
        {
            ArrowMultipleSecondary secondary = multipleArrows.Take(true);
            Vector2 circle = Random.insideUnitCircle;
            Vector3 position = transform.position;
            // Spawn points never go below this arrow, rising 0 to 1 unit, and spread sideways
            // by up to the dispersion maximum.
            position.y += Mathf.Abs(circle.y);
            position.x += circle.x * Random.Range(secundaryRangeDispersion.x, secundaryRangeDispersion.y);
            secondary.arrowParent = this;
            secondary.transform.parent = LevelSettings.instance.characterController.arrowParent;
            secondary.transform.position = position;
            secondary.gameObject.SetActive(true);
            secondary.StartCoroutine(DelayThrowAction(delay, secondary));
            delay += secundaryDelayArrows;
        }
    }

    IEnumerator DelayThrowAction(float delay, ArrowMultipleSecondary secondary)
    {
        yield return new WaitForSeconds(delay);
        secondary.ThrowAction();
    }
}
