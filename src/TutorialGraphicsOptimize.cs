/// <summary>
/// The training ground's note on the graphics; the game keeps no quality setting for it to tune, so it only
/// starts hidden.
/// </summary>
public class TutorialGraphicsOptimize : TutorialMessage
{
}
