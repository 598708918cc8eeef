/// <summary>
/// TutorialProgressState values that bound the tutorial's seed purchases in ShopController.
/// </summary>
public enum TutorStepType
{
    start2Stage = 1,
    seedBuyed = 9
}
