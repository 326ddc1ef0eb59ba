/// <summary>
/// Places a cross promotion can show in; the one defined is app launch.
/// </summary>
public enum CrossPromotionPlacementEnum
{
    APP_LAUNCH
}
