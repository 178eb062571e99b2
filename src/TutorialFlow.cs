using System;

/// <summary>
/// Moves the tutorial on when the player does what its step asks. TutorialManager shows each
/// step's hand and blockers; the places that see the player's action call Next with the step that
/// action ends. Steps that only point something out end with a tap on the hand.
/// </summary>
public static class TutorialFlow
{
    static readonly TutorialManager.TUTORIAL_STEPS[] handSteps =
    {
        TutorialManager.TUTORIAL_STEPS.STEP20, TutorialManager.TUTORIAL_STEPS.STEP23, TutorialManager.TUTORIAL_STEPS.STEP24,
        TutorialManager.TUTORIAL_STEPS.STEP28, TutorialManager.TUTORIAL_STEPS.STEP29, TutorialManager.TUTORIAL_STEPS.STEP31,
        TutorialManager.TUTORIAL_STEPS.STEP33
    };

    public static bool At(TutorialManager.TUTORIAL_STEPS step)
    {
        return TutorialManager.instance != null && TutorialManager.instance.currentStep == step;
    }

    /// <summary>Finishes the step when the tutorial is at it and starts the next one.</summary>
    public static void Next(TutorialManager.TUTORIAL_STEPS step)
    {
        if (!At(step))
        {
            return;
        }
        TutorialManager.instance.FinishStep();
        TutorialManager.instance.StartStep(TutorialManager.instance.currentStep);
    }

    public static void HandTapped()
    {
        TutorialManager.TUTORIAL_STEPS step = TutorialManager.instance.currentStep;
        if (Array.IndexOf(handSteps, step) >= 0)
        {
            Next(step);
        }
    }

    /// <summary>The barricade tutorial: its intro gives way at once to the hand on the strategic base.</summary>
    public static void StartBarricade()
    {
        TutorialManager tutorial = TutorialManager.instance;
        tutorial.StartBarricadeTutorial();
        tutorial.StartStepBarricade(TutorialManager.TUTORIAL_STEPS.BARRICADE_STEP0);
        tutorial.FinishStepBarricade();
        tutorial.StartStepBarricade(tutorial.currentStep);
    }

    public static void NextBarricade(TutorialManager.TUTORIAL_STEPS step)
    {
        if (!At(step))
        {
            return;
        }
        TutorialManager.instance.FinishStepBarricade();
        TutorialManager.instance.StartStepBarricade(TutorialManager.instance.currentStep);
    }
}
