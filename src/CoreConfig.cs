/// <summary>
/// The game's core settings, held by SoundVolumeCategory.
/// </summary>
public class CoreConfig
{
}
