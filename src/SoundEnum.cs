/// <summary>
/// The game's sounds; AudioManager plays each from the clip of the same name under Resources/Sounds.
/// </summary>
public enum SoundEnum
{
    changeScene,
    showPrompt
}
