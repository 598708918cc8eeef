/// <summary>
/// Tutorial steps in order. Saved as its int value, and callers compare the values, so the order
/// must not change.
/// </summary>
public enum TutorialProgressState
{
    tutorialStep1_1 = 0,
    tutorialStep1_2 = 1,
    tutorialStep1_3 = 2,
    tutorialStep2_1 = 3,
    tutorialStep2_2 = 4,
    tutorialStep2_3 = 5,
    tutorialStep3_1 = 6,
    tutorialStep3_2 = 7,
    tutorialStep3_3 = 8,
    tutorialStep4_1 = 9,
    tutorialStep4_2 = 10,
    tutorialStep4_3 = 11,
    tutorialStep4_4 = 12,
    tutorialStep5_1 = 13,
    tutorialStep5_2 = 14,
    tutorial_complete = 15
}
