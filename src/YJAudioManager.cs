/// <summary>
/// Registered by YJEngine beside the other managers; the game plays its sounds through
/// SoundManager, so nothing calls into it.
/// </summary>
public class YJAudioManager : YJManager {

}
